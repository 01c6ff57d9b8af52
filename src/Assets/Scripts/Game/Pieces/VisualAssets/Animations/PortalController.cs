/*
 * Shows a portal tile. It loads the portal's sprite and its "_Under" companion from the settings'
 * asset bundle, and reads the arrow and its dimmed alpha from the item's PortalControllerSetup.
 * The arrow starts at that alpha with its Animator off. StartHighlight and StopHighlight share the
 * _isHighlighted flag and fade the arrow between that alpha and full opacity, turning its
 * animation on and off. The last three methods derive a tile and directions from the portal's
 * Direction.
 */
using DG.Tweening;
using UnityEngine;


public class PortalController : GenericTiledItemController<Portal>
{
    private GameObject _arrow;
    private float _arrowAlphaWhenDisabled;
    private Animator _animator;

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void SetupParentLayer()
    {
        transform.SetParent(_gameView.GetLayerTransform(PoolLayerEnum.Level));
    }

    protected override void SetupSpriteRenderer()
    {
        var sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(Item.SpriteName);
        var under = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(Item.SpriteName + "_Under");

        var components = _itemGameObject.GetComponentsInChildren<SpriteRenderer>();
        // Relies on hierarchy order: index 1 gets the main sprite and sorting order, and index 2
        // gets the "_Under" sprite, so fewer than three SpriteRenderers throws an index error.
        components[1].sprite = sprite;
        components[1].sortingOrder = Item.SortingOrder;
        components[2].sprite = under;
    }

    protected override void SetupComponents(bool preserveExistingValues = false)
    {
        var setup = _itemGameObject.SafeGetComponent<PortalControllerSetup>(false);

        _arrow = setup.Arrow;
        _arrowAlphaWhenDisabled = setup.ArrowAlphaWhenDisabled;

        _animator = _arrow.GetComponent<Animator>();
        _animator.enabled = false;

        var renderer = _arrow.GetComponent<SpriteRenderer>();
        renderer.SetAlpha(_arrowAlphaWhenDisabled);
    }

    public PortalController() : base()
    {

    }

    // == Methods == //

    public override void StartHighlight()
    {
        if (!_isHighlighted)
        {
            _isHighlighted = true;

            var renderer = _arrow.SafeGetComponent<SpriteRenderer>(true);

            if (renderer != null)
            {
                // Killing tweens first cancels a running StopHighlight fade, so its completion
                // callback cannot disable the animator after highlighting restarts.
                renderer.DOKill();
                renderer.SetAlpha(_arrowAlphaWhenDisabled);

                _animator.enabled = true;

                renderer.DOFade(1.0f, 0.5f);
            }
        }
    }

    public override void StopHighlight()
    {
        if (_isHighlighted)
        {
            var renderer = _arrow.SafeGetComponent<SpriteRenderer>(true);

            if (renderer != null)
            {
                renderer.DOKill();
                renderer.DOFade(_arrowAlphaWhenDisabled, 0.3f).OnComplete(() =>
                {
                    _animator.enabled = false;
                });
            }

            // The flag clears at once, but the animator stays on until the fade-out completes.
            _isHighlighted = false;
        }
    }

    public TileCoordinates GetWaterTile()
    {
        switch (Item.Direction)
        {
            // Only Down and Left step to a neighbour: a Down portal at (3,5) gives (3,6). Any
            // other direction returns a copy of the portal's own tile.
            case DirectionEnum.Down: return new TileCoordinates(Item.Coordinates.x, Item.Coordinates.y + 1);
            case DirectionEnum.Left: return new TileCoordinates(Item.Coordinates.x + 1, Item.Coordinates.y);
            default: return Item.Coordinates.Copy();
        }
    }

    public DirectionEnum GetArrivalDirection()
    {
        return GameDataHelper.TransformDirection(Item.Direction, DirectionComparisonEnum.Reverse);
    }

    public DirectionEnum GetEscapingDirection()
    {
        return Item.Direction;
    }
}
