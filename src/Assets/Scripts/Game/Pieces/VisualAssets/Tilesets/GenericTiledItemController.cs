/*
 * InstanciateAndSetup runs a fixed order: the prefab is built first, because a
 * TiledItemControllerSetup on it may change the item's size before anything is placed; then this
 * object is reparented and reset, the sprite loaded, the prefab placed and the subclass's
 * components set. During a turn, callers write the forecast properties and read them back through
 * GetForseenOccupiedTiles, and ResetForecast clears them. Highlighting runs a looping fade on the
 * sprite renderer that StopHighlight ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// Puts a TiledItem on the board: its prefab is instantiated under this object (at the layer's origin),
// placed on its tiles, facing its direction, and its forecast is kept here when it moves.
public abstract class GenericTiledItemController<T> : MonoBehaviour where T : TiledItem
{
    #region Fields
    /// <summary>
    /// Serialized, though hidden, so that Instantiate copies the reference into clones; it gives
    /// the layer transforms.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected GameView _gameView;

    /// <summary>
    /// Serialized for the same reason; in a clone, Instantiate points it at the clone's own copy of
    /// the prefab, since the prefab lies inside the cloned hierarchy.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected GameObject _itemGameObject;

    /// <summary>
    /// Guards StartHighlight and StopHighlight so that repeated calls neither restart the fade nor
    /// reset the alpha; it isn't serialized, so a clone starts unhighlighted.
    /// </summary>
    protected bool _isHighlighted;
    #endregion

    #region Properties
    /// <summary>
    /// Set by InstanciateAndSetup, or by InstanciateCloneOnLayer on a clone; the coordinate,
    /// direction and tile members read through it, so it must be set first.
    /// </summary>
    public T Item { get; protected set; }

    // The instantiated prefab, moved on the layer
    public Transform GlobalTransform
    {
        get { return _itemGameObject.transform; }
    }

    // What faces the direction
    public virtual Transform SpritesTransform
    {
        get { return GlobalTransform; }
    }

    public SpriteRenderer SpriteRenderer
    {
        // Looked up on every read: the first SpriteRenderer found on SpritesTransform or its
        // children, or null when there is none.
        get { return SpritesTransform.GetComponentInChildren<SpriteRenderer>(); }
    }

    public WaterShadesController WaterShadesController
    {
        get { return _itemGameObject.SafeGetComponent<WaterShadesController>(false); }
    }

    public TileCoordinates CurrentCoordinates
    {
        get { return Item.Coordinates; }
    }

    public DirectionEnum CurrentDirection
    {
        get { return Item.Direction; }
    }

    /// <summary>
    /// The forecast of the next move, set by UpdateForseenCoordinatesAndDirection; null coordinates
    /// mean there is no forecast.
    /// </summary>
    public TileCoordinates ForseenCoordinates { get; private set; }
    public DirectionEnum ForseenDirection { get; private set; }
    public bool WillCompleteMove { get; set; }
    /// <summary>
    /// Anything but None makes GetForseenOccupiedTiles report the current tiles instead of the
    /// forecast ones.
    /// </summary>
    public BounceBackTypeEnum ForseenBounceBackFromFrontalCrash { get; set; }
    #endregion

    #region Unity Methods
    /// <summary>
    /// Stops any tween still driving the prefab's transforms or sprites once this object goes.
    /// </summary>
    protected virtual void OnDestroy()
    {
        KillItemTweens();
    }
    #endregion

    #region Setup
    public void InstanciateAndSetup(T item, GameView gameView)
    {
        Item = item;
        _gameView = gameView;

        // The prefab comes first so that its TiledItemControllerSetup can set Item.Width and
        // Height before the prefab is placed on its tiles.
        InstanciateItemGameObject();
        SetupParentLayer();
        // Reset after reparenting, so this object sits at the layer's origin whatever its parent
        // was; the prefab's own local position then carries the tile placement.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        SetupSpriteRenderer();
        PlaceItemGameObject();
        SetupComponents();
    }

    /// <summary>
    /// Subclasses may override this to put the item on another layer.
    /// </summary>
    protected virtual void SetupParentLayer()
    {
        transform.SetParent(_gameView.GetLayerTransform(PoolLayerEnum.Pool));
    }

    protected virtual void SetupSpriteRenderer()
    {
        SpriteRenderer spriteRenderer = SpriteRenderer;
        if (spriteRenderer != null)
        {
            // An empty SpriteName keeps the prefab's own sprite, and the sorting order is set
            // either way.
            if (!string.IsNullOrEmpty(Item.SpriteName))
            {
                spriteRenderer.sprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(Item.SpriteName);
            }
            spriteRenderer.sortingOrder = Item.SortingOrder;
        }
    }

    protected abstract void SetupComponents(bool preserveExistingValues = false);

    protected void InstanciateItemGameObject()
    {
        // With false, the prefab keeps its local position, rotation and scale under this object
        // rather than its world ones.
        _itemGameObject = Instantiate(Item.Entity.Prefab, transform, false);
        _itemGameObject.name = Item.Entity.Prefab.name;
        name = _itemGameObject.name;

        // The prefab's size wins (equipment, boards)
        TiledItemControllerSetup setup = _itemGameObject.SafeGetComponent<TiledItemControllerSetup>(false);
        if (setup != null)
        {
            Item.Width = setup.Width;
            Item.Height = setup.Height;
        }
    }

    protected void PlaceItemGameObject()
    {
        float scaleFactor = AssetBundlesManager.ScaleFactor;
        GlobalTransform.localPosition = Item.GetPositionFromTiledItem();
        // A flipped item is mirrored by a negative x scale: for example, a ScaleFactor of 2 gives
        // (-2, 2, 1), and (2, 2, 1) unflipped.
        GlobalTransform.localScale = new Vector3(Item.IsFlipped ? -scaleFactor : scaleFactor, scaleFactor, 1f);
        // The rotation goes on SpritesTransform, which subclasses may point at a child so that
        // only the sprites turn.
        SpritesTransform.localRotation = GameDataHelper.GetDefaultRotationFromDirection(Item.Direction);
    }

    // Independent copy of this controller and its prefab (behaviours' serialized state included) with a copy of the item;
    // clones on the CheckPoint layer are inactive
    protected K InstanciateCloneOnLayer<K>(T item, PoolLayerEnum layer) where K : GenericTiledItemController<T>
    {
        // Copies this whole object, controller and prefab together, under the target layer.
        GameObject cloneGameObject = Instantiate(gameObject, _gameView.GetLayerTransform(layer), false);
        cloneGameObject.name = name;
        cloneGameObject.SetActive(layer != PoolLayerEnum.CheckPoint);

        K clone = cloneGameObject.GetComponent<K>();
        // Item is a property and isn't serialized, so Instantiate leaves it unset on the copy; the
        // copy takes the item passed in.
        clone.Item = item;
        return clone;
    }

    /// <summary>
    /// Kills the tweens on every transform and sprite renderer under the prefab; does nothing
    /// before the prefab exists or once it is destroyed.
    /// </summary>
    protected void KillItemTweens()
    {
        if (_itemGameObject != null)
        {
            foreach (Transform child in _itemGameObject.GetComponentsInChildren<Transform>())
            {
                child.DOKill();
            }
            foreach (SpriteRenderer spriteRenderer in _itemGameObject.GetComponentsInChildren<SpriteRenderer>())
            {
                spriteRenderer.DOKill();
            }
        }
    }
    #endregion

    #region Tiles
    public List<TileCoordinates> GetCurrentOccupiedTiles()
    {
        return Item.GetOccupiedTiles();
    }

    /// <summary>
    /// Uses the item's Width and Height with any coordinates and direction to test, such as a
    /// forecast.
    /// </summary>
    public List<TileCoordinates> GetOccupiedTilesAtCoordAndDirection(TileCoordinates someCoordinates, DirectionEnum someDirection)
    {
        return GameDataHelper.GetOccupiedTilesAtCoordAndDirection(Item.Width, Item.Height, someCoordinates, someDirection);
    }
    #endregion

    #region Forecast
    public void UpdateForseenCoordinatesAndDirection(TileCoordinates forseenCoordinates, DirectionEnum forseenDirection)
    {
        ForseenCoordinates = forseenCoordinates;
        ForseenDirection = forseenDirection;
    }

    // Where it will be: the forecast, unless it bounces back or stays put
    public List<TileCoordinates> GetForseenOccupiedTiles()
    {
        // For example, a forecast of (3,4) facing Right with no bounce back gives the tiles at
        // (3,4) facing Right; any bounce back, or no forecast, gives the current tiles.
        if (ForseenCoordinates != null && ForseenBounceBackFromFrontalCrash == BounceBackTypeEnum.None)
        {
            return GetOccupiedTilesAtCoordAndDirection(ForseenCoordinates, ForseenDirection);
        }
        return GetCurrentOccupiedTiles();
    }

    /// <summary>
    /// Clears all four forecast members, so that GetForseenOccupiedTiles falls back to the current
    /// tiles.
    /// </summary>
    protected void ResetForecast()
    {
        ForseenCoordinates = null;
        ForseenDirection = DirectionEnum.None;
        ForseenBounceBackFromFrontalCrash = BounceBackTypeEnum.None;
        WillCompleteMove = false;
    }
    #endregion

    #region Highlight
    /// <summary>
    /// Fades the alpha to 0.5 over 0.4 s and back again, endlessly (loops -1, Yoyo); any earlier
    /// tween on the renderer is killed first.
    /// </summary>
    public virtual void StartHighlight()
    {
        if (!_isHighlighted)
        {
            _isHighlighted = true;
            SpriteRenderer.DOKill();
            SpriteRenderer.DOFade(0.5f, 0.4f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public virtual void StopHighlight()
    {
        if (_isHighlighted)
        {
            _isHighlighted = false;
            SpriteRenderer.DOKill();
            // Back to full opacity, since the killed tween may have stopped anywhere in the fade.
            SpriteRenderer.SetAlpha(1f);
        }
    }
    #endregion
}
