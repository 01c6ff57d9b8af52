/*
 * Extension methods that read or replace the alpha channel or the whole color of SpriteRenderer,
 * Text, TextMesh, Image and RawImage, plus a hex formatter for Color. Each component exposes its
 * color as a struct property, so every setter copies the value, edits the copy and assigns it
 * back.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ColorExtensionMethods
{
    public static string ToHex(this Color color)
    {
        // The implicit Color32 conversion turns each 0 to 1 channel into a byte, and the result
        // leaves out alpha, so opaque or transparent red (1, 0, 0) both give "#FF0000" as two
        // uppercase digits per channel.
        Color32 color32 = color;
        return "#" + color32.r.ToString("X2") + color32.g.ToString("X2") + color32.b.ToString("X2");
    }

    #region SpriteRenderer extensions

    public static float GetAlpha(this SpriteRenderer t)
    {
        return t.color.a;
    }

    /// <summary>Replaces the 'a' value from RGBA color with given value.</summary>
    public static void SetAlpha(this SpriteRenderer t, float alpha)
    {
        // The getter returns a copy of the struct, so changing its alpha alone would not reach the
        // renderer until the copy is assigned back below.
        Color tempColor = t.color;
        tempColor.a = alpha;
        t.color = tempColor;
    }

    /// <summary>Replaces the RGBA color with given color and alpha.</summary>
    public static void SetColor(this SpriteRenderer t, Color color, float alpha)
    {
        // The color parameter is a copy, so the caller's value is untouched, and the given alpha
        // always overrides whatever alpha the color already had.
        color.a = alpha;
        t.color = color;
    }

    #endregion

    #region Text extensions

    public static float GetAlpha(this Text t)
    {
        return t.color.a;
    }

    public static void SetAlpha(this Text t, float alpha)
    {
        Color tempColor = t.color;
        tempColor.a = alpha;
        t.color = tempColor;
    }

    public static float GetAlpha(this TextMesh t)
    {
        return t.color.a;
    }

    public static void SetAlpha(this TextMesh t, float alpha)
    {
        Color tempColor = t.color;
        tempColor.a = alpha;
        t.color = tempColor;
    }

    public static void SetColor(this TextMesh t, Color color, float alpha)
    {
        color.a = alpha;
        t.color = color;
    }

    public static void SetColor(this Text t, Color color, float alpha)
    {
        color.a = alpha;
        t.color = color;
    }

    #endregion

    #region Image extensions

    public static float GetAlpha(this Image t)
    {
        return t.color.a;
    }

    public static void SetAlpha(this Image t, float alpha)
    {
        Color tempColor = t.color;
        tempColor.a = alpha;
        t.color = tempColor;
    }

    public static void SetColor(this Image t, Color color, float alpha)
    {
        color.a = alpha;
        t.color = color;
    }

    #endregion

    #region RawImage extensions

    public static float GetAlpha(this RawImage t)
    {
        return t.color.a;
    }

    public static void SetAlpha(this RawImage t, float alpha)
    {
        Color tempColor = t.color;
        tempColor.a = alpha;
        t.color = tempColor;
    }

    public static void SetColor(this RawImage t, Color color, float alpha)
    {
        color.a = alpha;
        t.color = color;
    }

    #endregion
}
