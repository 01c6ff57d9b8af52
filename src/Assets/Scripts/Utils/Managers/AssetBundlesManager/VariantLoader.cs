/*
 * Swaps the sprites on a GameObject and its descendants for same-named sprites from the configured
 * asset bundle whenever the active bundle variant is not the default one, and rescales the
 * transforms whose sprites were swapped. Awake does all the work once. It first handles the
 * object's own SpriteRenderer, MultipleSpritesController and UI Image, then every such component
 * returned by GetComponentsInChildren. A shared list of already-scaled transforms stops any
 * transform being scaled twice. UI Images get new sprites but are never scaled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Change scale and/or replace sprites (when loaded from asset bundle) of a GameObject depending on the current variant
/// </summary>
[DisallowMultipleComponent]
public class VariantLoader : MonoBehaviour
{
    // --------------------------------------------------------------
    // CLASS FIELDS

    public bool ScaleChildren = true;

    /// <summary>
    /// Serialized so that a copy instantiated from an object that has already applied keeps the
    /// flag set and does not swap or scale a second time.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    private bool _hasApplied = false;

    // --------------------------------------------------------------

    #region UNITY METHODS

    private void Awake()
    {
        if (_hasApplied) return;
        // Without loaded settings there is no shadow tag or default variant to compare against, so
        // the method exits and leaves _hasApplied false.
        if (ScriptableObjectsManager.Settings == null) return;

        // For a transform not yet scaled and not tagged as a shadow, multiplies x and y of the
        // local scale by AssetBundlesManager.ScaleFactor and keeps z. It then divides the x and y
        // local positions of its direct children by the same factor so they keep their offsets:
        // with factor 2, a child at (1, 1) moves to (0.5, 0.5) under a parent now twice as large.
        System.Action<List<Transform>, Transform> scaleTransform = (List<Transform> appliedTransforms, Transform t) =>
        {
            if (!appliedTransforms.Contains(t) && t.tag != ScriptableObjectsManager.Settings.ShadowTag)  // We don't change scale of a shadow
            {
                float scaleRatio = AssetBundlesManager.ScaleFactor ;
                Vector3 localScale = t.localScale;
                t.localScale = new Vector3((localScale.x * scaleRatio), (localScale.y * scaleRatio), localScale.z);
                appliedTransforms.Add(t);

                // As we have applied the scale ratio to the parent, we need to divide by the same value all second level children (other grand children 
                // are already taking into account parent y factor)
                for (int i = 0; i < t.childCount; i++)
                {
                    Transform child = t.GetChild(i);

                    Vector3 childLocalPos = child.localPosition;
                    childLocalPos.x /= AssetBundlesManager.ScaleFactor;
                    childLocalPos.y /= AssetBundlesManager.ScaleFactor;
                    child.localPosition = childLocalPos;
                }
            }
        };

        // We keep track of transforms we have already scale, so that we do not scale anything twice 
        List<Transform> trackedTransforms = new List<Transform>();

        // If we are not using the default version of AssetBundles, we try to apply sprites
        // and scale from the asset bundle
        if (AssetBundlesManager.GetVariant() != ScriptableObjectsManager.Settings.DefaultAssetBundleVariantName)
        {
            // Sprite controller(s)
            SpriteRenderer spriteRenderer = gameObject.SafeGetComponent<SpriteRenderer>();
            // The transform is only scaled when a replacement sprite was found, so an object with
            // no variant sprite keeps its size.
            if (spriteRenderer != null && spriteRenderer.sprite != null)
            {
                Sprite newSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(spriteRenderer.sprite.name);
                if (newSprite != null)
                {
                    spriteRenderer.sprite = newSprite;
                    scaleTransform(trackedTransforms, spriteRenderer.transform); 
                }
                else
                {
                    DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + spriteRenderer.sprite.name);
                }
            }

            MultipleSpritesController multipleSpritesController = gameObject.SafeGetComponent<MultipleSpritesController>();
            if (multipleSpritesController != null)
            {
                MultipleSpriteData[] multipleSpritesData = multipleSpritesController.Data;
                for (int i = 0; i < multipleSpritesData.Length; i++)
                {
                    MultipleSpriteData spriteData = multipleSpritesData[i];
                    if (spriteData.Sprite != null)
                    {
                        Sprite newSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(spriteData.Sprite.name);
                        if (newSprite != null)
                        {
                            // Written through the array element rather than the local spriteData,
                            // so the change sticks whether MultipleSpriteData is a class or a
                            // struct.
                            multipleSpritesController.Data[i].Sprite = newSprite;
                        }
                        else
                        {
                            DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + spriteData.Sprite.name);
                        }
                    }
                }
                // Unlike the SpriteRenderer case, the controller's transform is scaled even if
                // none of its sprites had a variant.
                scaleTransform(trackedTransforms, multipleSpritesController.transform); 
            }

            UnityEngine.UI.Image image = gameObject.SafeGetComponent<UnityEngine.UI.Image>();
            if (image != null && image.sprite != null)
            {
                Sprite newSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(image.sprite.name);
                if (newSprite != null)
                {
                    image.sprite = newSprite; 
                }
                else
                {
                    DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + image.sprite.name);
                }
            }

            // Check children
            // SpriteRenderer
            SpriteRenderer[] spriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();
            // GetComponentsInChildren also returns components on this GameObject itself, and with
            // no argument skips inactive descendants. The object's own components are therefore
            // met again here, and the tracked list keeps their transforms from being scaled a
            // second time.
            foreach (SpriteRenderer renderer in spriteRenderers)
            {
                if (renderer.sprite != null)
                {
                    Sprite newSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(renderer.sprite.name);
                    if (newSprite != null)
                    {
                        renderer.sprite = newSprite;
                        // When ScaleChildren is false, descendants still get their sprites, but
                        // only transforms scaled in the first pass change size.
                        if (ScaleChildren) scaleTransform(trackedTransforms, renderer.transform); 
                    }
                    else
                    {
                        DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + renderer.sprite.name);
                    }
                }
            }

            // Other sprites' controllers
            MultipleSpritesController[] multipleSpritesControllers = gameObject.GetComponentsInChildren<MultipleSpritesController>();
            foreach (MultipleSpritesController controller in multipleSpritesControllers)
            {
                MultipleSpriteData[] multipleSpritesData = controller.Data;
                for (int i = 0; i < multipleSpritesData.Length; i++)
                {
                    MultipleSpriteData spriteData = multipleSpritesData[i];
                    if (spriteData.Sprite != null)
                    {
                        Sprite newSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(spriteData.Sprite.name);
                        if (newSprite != null)
                        {
                            controller.Data[i].Sprite = newSprite;
                        }
                        else
                        {
                            DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + spriteData.Sprite.name);
                        }
                    }
                }

                if (ScaleChildren) scaleTransform(trackedTransforms, controller.transform); 
            }
            // Images anywhere below get new sprites but, as with the object's own Image, no
            // scaling.
            UnityEngine.UI.Image[] images = gameObject.GetComponentsInChildren<UnityEngine.UI.Image>();
            foreach (UnityEngine.UI.Image img in images)
            {
                if (img.sprite != null)
                {
                    Sprite newSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(img.sprite.name);
                    if (newSprite != null)
                    {
                        img.sprite = newSprite;
                    }
                    else
                    {
                        DebugHelper.LogWarning("No " + AssetBundlesManager.GetVariant() + " variant for sprite " + img.sprite.name);
                    }
                }
            }
        }

        // Set even when the default variant is active and nothing changed, so the serialized flag
        // also marks untouched objects as done.
        _hasApplied = true;
    }

    #endregion
}
