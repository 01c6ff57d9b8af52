/*
 * Shows a highlight on a selectable tile: Setup fades it in to the settings' highlight alpha,
 * moves it to the tile's position and scales it up from zero, and DOWaitHide fades it out as a
 * coroutine. Setup relies on Awake having already cached the sprite renderer.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class SelectableTileController : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;

    private void Awake()
    {
        _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

    }

    // == Properties == //

    public TileCoordinates Coord { get; private set; }

    // == Methods == //

    public void Setup(TileCoordinates coord)
    {

        _spriteRenderer.SetAlpha(0.0f);
        _spriteRenderer.DOFade(ScriptableObjectsManager.Settings.HighlightSelectableTileColor.a, 0.2f);
        Coord = coord;

        transform.position = GameDataHelper.GetPositionFromTileCoordinates(Coord);
        transform.localScale = Vector3.zero;

        transform.DOScale(AssetBundlesManager.ScaleFactor, 0.14f);

        var collider = gameObject.SafeGetComponent<BoxCollider>(true);

        if(collider != null)
        {
            // Dividing by the scale factor cancels the transform's final scale, so the collider
            // keeps its authored world size once the scale tween ends.
            collider.size /= AssetBundlesManager.ScaleFactor;
        }
    }

    public IEnumerator DOWaitHide()
    {
        var fadeTween = _spriteRenderer.DOFade(0.0f, 0.2f);

        yield return fadeTween.WaitForCompletion();
    }
}
