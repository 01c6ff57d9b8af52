/*
 * Static helpers with no shared state: percent text, linear mapping between ranges, the rendered
 * width of a UI Text summed from glyph advances, the device identifier and a random sign.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class DataHelper
{
    public static string FormatPercent(float percent, bool addPercentSign = true, string format = "0.0")
    {
        // The input is a fraction, so 0.125 with the default "0.0" format becomes "12.5" and then
        // "12.5 %"; the current culture picks the decimal separator.
        string result = (percent * 100f).ToString(format);
        if (addPercentSign)
        {
            result += " %";
        }

        return result;
    }

    public static float Map(float value, float leftMin, float leftMax, float rightMin, float rightMax)
    {
        // Figure out how 'wide' each range is
        float leftSpan = leftMax - leftMin;
        // Example: 5 in 0..10 mapped to 100..200 gives 100 + 5 * 100 / 10 = 150. Values outside
        // the left range extrapolate, and equal left bounds make the float division yield infinity
        // or NaN.
        float rightSpan = rightMax - rightMin;

        // Convert the value from the left range into the right range.
        return rightMin + (value - leftMin) * rightSpan / leftSpan;
    }

    // returns the width of text in pixels
    public static float GetSizeOfText(Text textField)
    {
        float totalLength = 0; 

        Font _font = textField.font;
        CharacterInfo characterInfo;

        string s = textField.text;
        // Glyphs must be in the font texture at this size before GetCharacterInfo can report their
        // advance.
        _font.RequestCharactersInTexture(s, textField.fontSize);
        foreach (char c in s)
        {
            _font.GetCharacterInfo(c, out characterInfo, textField.fontSize);
            totalLength += characterInfo.advance;
        }
        return totalLength;
    }

    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static int RandomSign
    {
        // Integer Range(0, 2) yields 0 or 1, which maps to -1 or 1.
        get { return UnityEngine.Random.Range(0, 2) * 2 - 1; }
    }
}
