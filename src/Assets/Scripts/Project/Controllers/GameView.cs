/*
 * Drives the scene side of play: it clears and fills the five layer objects, moves and zooms the
 * main camera, switches water and environment effects, shows the tutorial arrow and spawns items,
 * effects and tile highlights. GameManager supplies level data, pools and the hero, and
 * SoundManager is resolved lazily through GlobalControllers. Camera methods share _isMovingCamera,
 * which makes non-forced moves and zooms do nothing while one is running, and a saved position and
 * zoom that DoWaitMoveCameraBackToSavedSettings returns to. The tile-selection methods share the
 * area, the targetable list and the cursor, so StartHighlightSelectableTilesArea must run before
 * AttemptMoveTargetableTileSelection or DoWaitStopHighlightArea.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Rewired;
using UnityEngine.UI;

/// <summary>
/// Only one per GameObject, because Awake takes GameManager and ShadowController from this same
/// GameObject.
/// </summary>
[DisallowMultipleComponent]
public class GameView : MonoBehaviour {

#region Unity interface Variables
    [Header("Objects")]
    public GameObject GameZone;
    public GameObject Background;

    /// <summary>
    /// ResetCurrentLevel empties each of these layers, and GetLayerTransform maps each
    /// PoolLayerEnum value to one of them.
    /// </summary>
    [Header("Pool Layers")]
    public GameObject WaterLayer;
    public GameObject LevelLayer;
    public GameObject PoolLayer;
    public GameObject SelectableTilesLayer;
    public GameObject CheckPointLayer;

    [Header("External")]
    public GameObject GlobalControllers;

    [Header("Prefabs and sprites")]
    public GameObject SelectableTilePrefab;
    public Sprite SelectedSprite;
    public GameObject SpriteOverallPrefab;
    public Sprite BagIsFullSprite;
#endregion

#region Member variables
    // private access
    private GameManager _gameManager = null;
    private SoundManager _soundManager = null;
    private ShadowController _shadowController = null;

    /// <summary>
    /// Set when DoWaitMoveCamera starts and cleared by its position tween's OnComplete; while it is
    /// true, moves and zooms that are not forced are skipped.
    /// </summary>
    private bool _isMovingCamera = false;
    /// <summary>
    /// Target of DoWaitMoveCameraBackToSavedSettings, together with _savedCameraZoom; written by
    /// DoWaitEnterCurrentPool, by DoWaitZoomCameraTo before it zooms, and when a move with
    /// saveOnComplete finishes.
    /// </summary>
    private Vector3 _savedCameraPosition;
    private float _savedCameraZoom;

    private GameObject _tutorialArrow;

    /// <summary>
    /// The whole highlighted area, hero tiles included, so the cursor may sit on hero tiles even
    /// though they are not targetable; it is the caller's list, so DoWaitStopHighlightArea's Clear
    /// also empties that list.
    /// </summary>
    private List<TileCoordinates> _selectableTilesArea;
    /// <summary>
    /// The cursor sprite; when it is null, AttemptMoveTargetableTileSelection treats the selection
    /// as inactive.
    /// </summary>
    private GameObject _selectableTileSelection;
#endregion // Member variables

#region Public accessors
    /// <summary>
    /// The area tiles that the hero does not occupy; StartHighlightSelectableTilesArea rebuilds it
    /// and DoWaitStopHighlightArea clears it.
    /// </summary>
    public List<TileCoordinates> TargetableTiles { get; private set; }
    /// <summary>
    /// The cursor's current tile; it is null when there is no highlight or no initial selection.
    /// </summary>
    public TileCoordinates SelectableTileSelectionCoords { get; private set; }

    /// <summary>
    /// Resolved on first use and then cached, so the tag lookup and the component fetch run only
    /// once.
    /// </summary>
    public SoundManager SoundManager {
        get {
            if (_soundManager == null) {
                if (GlobalControllers == null) {
                    GlobalControllers = GameObject.FindGameObjectWithTag(ScriptableObjectsManager.Settings.GlobalControllersTag);
                }
                _soundManager = GlobalControllers.SafeGetComponent<SoundManager>();
            }
            return _soundManager;
        }
    }
#endregion // Public accessors

#region Monobehaviour
    void Awake() {
        _gameManager = gameObject.SafeGetComponent<GameManager>();
        _shadowController = gameObject.SafeGetComponent<ShadowController>();

        SettingsManager settingsManager = GlobalControllers.SafeGetComponent<SettingsManager>();
        if (settingsManager != null) {
            settingsManager.SetGameView(this);
        }
    }
#endregion // Monobehaviour

#region View update methods
    /// <summary>
    /// Does nothing while there is no level or no pools; otherwise it empties every layer and snaps
    /// the camera, with no tween, to the level's initial position and zoom.
    /// </summary>
    public void ResetCurrentLevel() {
        if (_gameManager.Level == null || _gameManager.Level.Pools == null) {
            return;
        }

        LevelLayer.DestroyChildren();
        WaterLayer.DestroyChildren();
        PoolLayer.DestroyChildren();
        SelectableTilesLayer.DestroyChildren();
        CheckPointLayer.DestroyChildren();

        InitCamera(_gameManager.Level.CameraInitialPos, _gameManager.Level.CameraInitialZoomLevel);
    }

    /// <summary>
    /// Waits for as long as a pool-change camera pan takes, so the old pool's water effects stay on
    /// while the camera leaves, and only then turns them off.
    /// </summary>
    public IEnumerator DoWaitExitPool(int poolId) {
        yield return new WaitForSeconds(ScriptableObjectsManager.Settings.ChangePoolCameraMovementDuration);
        SetWaterEffectsEnablement(false, _gameManager.GetWaterControllersFromPool(poolId));
    }

    /// <summary>
    /// Saves the target before moving, so a return to saved settings during the pan still aims at
    /// this pool. The move is forced and saves on completion, and user preferences are applied
    /// while the pan is running.
    /// </summary>
    public IEnumerator DoWaitEnterCurrentPool(Vector2 cameraPos, float cameraZoomLevel) {
        _savedCameraPosition = cameraPos;
        _savedCameraZoom = cameraZoomLevel;

        // A started Coroutine is a YieldInstruction, so yielding it later waits for the move to
        // end while the effect toggles below run at once.
        YieldInstruction moveCamera = StartCoroutine(DoWaitMoveCamera(cameraPos, cameraZoomLevel, ScriptableObjectsManager.Settings.ChangePoolCameraMovementDuration, true, true));

        SetCurrentPoolWaterEffectsEnablement(UserDataManager.UserPreferences.AreWaterEffectsEnabled);
        SetEnvironementEffectsEnablement(UserDataManager.UserPreferences.AreEnvironementEffectsEnabled);

        yield return moveCamera;
    }

    /// <summary>
    /// A null list means there is nothing to toggle.
    /// </summary>
    private void SetWaterEffectsEnablement(bool isEnabled, List<WaterController> waterControllers) {
        if (waterControllers != null) {
            foreach (WaterController waterController in waterControllers) {
                waterController.SetWaterEffectsEnablement(isEnabled);
            }
        }
    }

    public void SetCurrentPoolWaterEffectsEnablement(bool isEnabled) {
        SetWaterEffectsEnablement(isEnabled, _gameManager.GetWaterControllersFromPool(_gameManager.CurrentPoolId));
    }

    /// <summary>
    /// Visits only the direct children of PoolLayer. Each WindEffect is enabled or disabled, and
    /// the first child, when it carries the shadow tag, is activated or deactivated as a whole
    /// GameObject because it has no component to switch off.
    /// </summary>
    public void SetEnvironementEffectsEnablement(bool isEnabled) {
        // WindEffect
        foreach (Transform poolOverallGO in PoolLayer.transform) {
            WindEffect windEffect = poolOverallGO.gameObject.SafeGetComponent<WindEffect>(false);
            if (windEffect != null) {
                windEffect.enabled = isEnabled;
            }
            if (poolOverallGO.childCount > 0) {
                // shadow as it has no MonoBehaviour attached
                GameObject shadowGO = poolOverallGO.GetChild(0).gameObject;
                if (shadowGO != null && shadowGO.tag == ScriptableObjectsManager.Settings.ShadowTag) {
                    shadowGO.SetActive(isEnabled);
                }
            }
        }
    }
#endregion // View update methods

#region Camera methods
    /// <summary>
    /// An orthographic size is half the view height. With zoom 5 on a 1920x1080 screen, the view is
    /// 10 high and about 17.78 wide, so a background sprite of 8.89 by 5 units gets a scale of
    /// about (2, 2). The background is stretched to fill the view, and its aspect ratio is not
    /// kept.
    /// </summary>
    private void InitCamera(Vector2 cameraPos, float cameraZoomLevel) {
        Camera.main.transform.position = cameraPos;
        Camera.main.orthographicSize = cameraZoomLevel;

        SpriteRenderer backgroundSprite = Background.SafeGetComponent<SpriteRenderer>();
        if (backgroundSprite != null && backgroundSprite.sprite != null) {
            float camHeight = cameraZoomLevel * 2f;
            float camWidth = camHeight / Screen.height * Screen.width;
            Background.transform.localScale = new Vector3(camWidth / backgroundSprite.sprite.bounds.size.x, camHeight / backgroundSprite.sprite.bounds.size.y, 1);
        }
    }

    /// <summary>
    /// A non-forced call while a move is running returns at once and does nothing. DOKill on both
    /// the transform and the camera stops earlier tweens so they cannot fight this one. Both tweens
    /// last the same duration, and the coroutine waits for both.
    /// </summary>
    private IEnumerator DoWaitMoveCamera(Vector2 cameraPos, float cameraZoomLevel, float duration = 4f, bool saveOnComplete = false, bool forceMove = false) {
        if (forceMove || _isMovingCamera == false) {
            _isMovingCamera = true;

            Camera.main.transform.DOKill();
            Camera.main.DOKill();

            // A killed tween does not run OnComplete, so after an interrupted move the flag stays
            // true until the move that replaced it completes.
            Tween moveTween = Camera.main.transform.DOMove(cameraPos, duration).SetEase(ScriptableObjectsManager.Settings.CameraMovementEasing).OnComplete(() => {
                _isMovingCamera = false;
                if (saveOnComplete) {
                    _savedCameraPosition = Camera.main.transform.position;
                    _savedCameraZoom = Camera.main.orthographicSize;
                }
            });
            Tween sizeTween = Camera.main.DOOrthoSize(cameraZoomLevel, duration).SetEase(ScriptableObjectsManager.Settings.CameraZoomEasing);

            yield return moveTween.WaitForCompletion();
            yield return sizeTween.WaitForCompletion();
        }
    }

    /// <summary>
    /// Moves posLerpPercent of the way toward pos and scales the size by zoomPercent. From (0,0) at
    /// size 10 toward (10,5) with the defaults, the target is (2,1) at size 8.5. The pre-zoom state
    /// is saved first so the zoom can be undone.
    /// </summary>
    public IEnumerator DoWaitZoomCameraTo(Vector2 pos, float posLerpPercent = 0.2f, float zoomPercent = 0.85f, float duration = 6f, bool forceMove = false) {
        if (forceMove || _isMovingCamera == false) {
            _savedCameraPosition = Camera.main.transform.position;
            Vector2 newPos = Vector2.Lerp(_savedCameraPosition, pos, posLerpPercent);
            _savedCameraZoom = Camera.main.orthographicSize;
            float newOrthoSize = _savedCameraZoom * zoomPercent;

            yield return StartCoroutine(DoWaitMoveCamera(newPos, newOrthoSize, duration, false, forceMove));
        }
        // A skipped zoom still yields, which costs the caller one frame.
        yield return true;
    }

    /// <summary>
    /// Always forced, so it interrupts any move in progress.
    /// </summary>
    public IEnumerator DoWaitMoveCameraBackToSavedSettings(float duration = 2f) {
        yield return StartCoroutine(DoWaitMoveCamera(_savedCameraPosition, _savedCameraZoom, duration, false, true));
    }
#endregion // Camera methods

#region Tutorial UX
    /// <summary>
    /// After a one-second delay, creates the arrow as a child of the hero's transform so it follows
    /// the hero, and fades its sprite in over one second from fully transparent.
    /// </summary>
    public IEnumerator DoDisplayMoveTutorialArrow () {
        yield return new WaitForSeconds(1);
        _tutorialArrow = GameObject.Instantiate(ScriptableObjectsManager.PrefabLibrary.TutorialArrow);
        _tutorialArrow.transform.SetParent(_gameManager.HeroController.GlobalTransform);
        SpriteRenderer sr = _tutorialArrow.SafeGetComponent<SpriteRenderer>();
        if (sr != null) {
            sr.SetAlpha(0);
            sr.DOFade(1, 1);
        }
    }

    /// <summary>
    /// For a sprite arrow, the running fade-in is killed so it cannot override the fade-out, and
    /// the arrow is deactivated after 1.5 s, not destroyed. Otherwise a child UI Image fades out in
    /// 0.2 s and stays active.
    /// </summary>
    public void HideMoveTutorialArrow(){
        if (_tutorialArrow != null) {
            SpriteRenderer sr = _tutorialArrow.SafeGetComponent<SpriteRenderer>(false);
            if (sr != null) {
                sr.DOKill();
                sr.DOFade(0, 1.5f).OnComplete(() => _tutorialArrow.SetActive(false));
            } else {
                Image image = _tutorialArrow.GetComponentInChildren<Image>();
                if (image != null) {
                    image.DOKill();
                    image.DOFade(0, 0.2f);
                }
            }
        }
    }
#endregion // Tutorial UX

#region Setup Points
    /// <summary>
    /// Returns null for any other value, and SetParent(null) would then place an item at the scene
    /// root.
    /// </summary>
    public Transform GetLayerTransform(PoolLayerEnum layer) {
        switch (layer) {
            case PoolLayerEnum.Water:
                return WaterLayer.transform;
            case PoolLayerEnum.Level:
                return LevelLayer.transform;
            case PoolLayerEnum.Pool:
                return PoolLayer.transform;
            case PoolLayerEnum.SelectableTiles:
                return SelectableTilesLayer.transform;
            case PoolLayerEnum.CheckPoint:
                return CheckPointLayer.transform;
            default:
                return null;
        }
    }

    /// <summary>
    /// Creates an empty GameObject, adds the controller type T and leaves instantiation and
    /// placement to the controller's InstanciateAndSetup, which is given this view.
    /// </summary>
    public T SetupControlledItem<T, K>(K tiledItem) where T : GenericTiledItemController<K> where K : TiledItem {
        GameObject go = new GameObject();            
        T controller = go.AddComponent<T>();
        controller.InstanciateAndSetup(tiledItem, this);
        return controller;
    }

    public void SetupUncontrolledItem<T>(T item, PoolLayerEnum layer) where T : BaseItem {
        GameObject itemPrefab = item.Entity.Prefab;
        GameObject go = GameObject.Instantiate(itemPrefab);
        // Keeps the prefab's name instead of the name Instantiate gives the copy.
        go.name = itemPrefab.name;

        SetupUncontrolledItemGameObject(go, item, layer);
    }

    public AbstractBasePopVisualBehaviour SetupPopableUncontrolledItem<T>(T item, PoolLayerEnum layer) where T : BaseItem {
        GameObject itemPrefab = item.Entity.Prefab;
        GameObject go = GameObject.Instantiate(itemPrefab);
        go.name = itemPrefab.name;

        SetupUncontrolledItemGameObject(go, item, layer);

        // The pop behaviour is looked up on the root object only.
        AbstractBasePopVisualBehaviour popVisualBehaviour = go.SafeGetComponent<AbstractBasePopVisualBehaviour>();
        return popVisualBehaviour;
    }

    /// <summary>
    /// Parents the object into its layer, sets its sprite from the asset bundle by name and sets
    /// its sorting order, then places it. A tiled item is positioned locally from its tile, flipped
    /// by a negative x scale and rotated by its direction. Anything else is treated as a FreeItem
    /// with a world position, scale, z rotation and renderer flips. Last, x and y are multiplied by
    /// the bundle scale factor: a flipped tiled item (-1,1) with factor 0.5 ends at (-0.5,0.5), and
    /// z is left unchanged.
    /// </summary>
    private void SetupUncontrolledItemGameObject<T>(GameObject go, T item, PoolLayerEnum layer)  where T : BaseItem {
        go.transform.SetParent(GetLayerTransform(layer));
        Sprite itemSprite = AssetBundlesManager.Get(ScriptableObjectsManager.Settings.AssetBundleName).LoadAsset<Sprite>(item.SpriteName);
        // The prefab root is expected to carry a SpriteRenderer, because the next lines use it
        // without a null check.
        SpriteRenderer spriteRenderer = go.SafeGetComponent<SpriteRenderer>(false);
        spriteRenderer.sprite = itemSprite;
        spriteRenderer.sortingOrder = item.SortingOrder;

        SpriteShadow spriteShadow = go.SafeGetComponent<SpriteShadow>(false);
        if (spriteShadow != null) {
            spriteShadow.Setup(_shadowController, false);
        }

        if (item is TiledItem) {
            TiledItem tiledItem = item as TiledItem;
            // POSITION
            go.transform.localPosition = GameDataHelper.GetPositionFromTiledItem(tiledItem);

            // SCALE
            go.transform.localScale = new Vector3(tiledItem.IsFlipped ? -1 : 1, 1);

            // ROTATION
            go.transform.rotation = GameDataHelper.GetDefaultRotationFromDirection(tiledItem.Direction);
        }
        else {
            FreeItem freeItem = item as FreeItem;
            // POSITION
            go.transform.position = freeItem.Position;

            // SCALE
            go.transform.localScale = freeItem.Scale;

            // ROTATION
            go.transform.localRotation = Quaternion.Euler(0, 0, freeItem.RotationAngle);
            spriteRenderer.flipX = freeItem.IsFlippedX;
            spriteRenderer.flipY = freeItem.IsFlippedY;
        }

        // Asset Bundle Scale
        Vector3 finalScale = go.transform.localScale;
        finalScale = new Vector3(finalScale.x * AssetBundlesManager.ScaleFactor, finalScale.y * AssetBundlesManager.ScaleFactor, finalScale.z);
        go.transform.localScale = finalScale;
    }

    public PoolObjectController EmitPoolObject(PoolObject poolObject) {
        PoolObjectController poolObjectController = SetupControlledItem<PoolObjectController, PoolObject>(poolObject);
        // Registers the controller under the current pool so GameManager tracks it; that pool's
        // list must already exist.
        _gameManager.FloatingObjectControllers[_gameManager.CurrentPoolId].Add(poolObjectController);

        return poolObjectController;
    }
#endregion // Setup Points

#region Gameplay Animation & SFX
    public bool GetInfo_IsHero(CharacterBaseController characterToCompare) {
        return characterToCompare == _gameManager.HeroController;
    }

    public TileCoordinates GetInfo_HeroCoordinates() {
        return _gameManager.HeroController.Item.Coordinates;
    }

    /// <summary>
    /// Kills any running shake so calls restart it, shakes for 0.5 s on x and y, then tweens
    /// GameZone back to the world origin in 0.1 s, so it is meant to rest at the origin. Each
    /// joystick with motors gets motor 0 at level 0.25 for 0.15 s. The coroutine yields one frame
    /// and does not wait for the shake.
    /// </summary>
    public IEnumerator DoAnimationShakeGameZone() {
        if (GameZone != null) {
            float gameZoneShakeForce = ScriptableObjectsManager.Settings.GameZoneShakeForce;
            if (gameZoneShakeForce > 0) {
                GameZone.transform.DOKill();
                GameZone.transform.DOShakePosition(0.5f, new Vector3(gameZoneShakeForce, gameZoneShakeForce, 0f)).OnComplete(() => {
                    GameZone.transform.DOMove(Vector3.zero, 0.1f);
                });
            }

            Player player = ReInput.players.GetPlayer(0);
            if (player != null && player.controllers != null) {
                // Set vibration on all Joysticks
                foreach (Joystick j in player.controllers.Joysticks) {
                    if (!j.supportsVibration) continue;
                    // get the vibration motor count to see if it supports vibration
                    if (j.vibrationMotorCount > 0) {
                        j.SetVibration(0, 0.25f, 0.15f);
                    }
                }
            }
        }
        else {
            DebugHelper.LogWarning("GameZone is null in GameView ShakeGameZone");
        }

        yield return null;
    }

    /// <summary>
    /// Spawns whichever of the drown and fight particle prefabs exist at the item's tile, each with
    /// a random whole-degree z rotation from 0 to 359. Sounds and shake start without being
    /// awaited.
    /// </summary>
    public IEnumerator DoAnimationDrown(TiledItem item) {
        Vector3 pos = GameDataHelper.GetPositionFromTiledItem(item);

        if (ScriptableObjectsManager.PrefabLibrary.DrownParticleSystem != null) {
            GameObject go = GameObject.Instantiate(ScriptableObjectsManager.PrefabLibrary.DrownParticleSystem);
            // Passing false keeps the prefab's local transform; the world position is set after
            // parenting.
            go.transform.SetParent(PoolLayer.transform, false);
            go.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
            go.transform.position = pos;
        }

        if (ScriptableObjectsManager.PrefabLibrary.FightParticleSystem != null) {
            GameObject go = GameObject.Instantiate(ScriptableObjectsManager.PrefabLibrary.FightParticleSystem);
            go.transform.SetParent(PoolLayer.transform, false);
            go.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
            go.transform.position = pos;
        }

        StartCoroutine(PlayDrownSounds());

        StartCoroutine(DoAnimationShakeGameZone());

        yield return null;
    }

    private IEnumerator PlayDrownSounds() {
        SoundManager.PlayShoutDrownSound();
        // The bubble sound follows the shout 0.4 s later.
        yield return new WaitForSeconds(0.4f);
        SoundManager.PlayBubbleSound();
    }

    /// <summary>
    /// Spawns a warning sprite at the given position that fades out over one second and is then
    /// destroyed, while it grows from 0.3 to twice the bundle scale factor with an elastic ease;
    /// the float DOScale overload also scales z.
    /// </summary>
    public void DisplayBagIsFullWarning(Vector3 position) {
        GameObject sprite = Instantiate(SpriteOverallPrefab);
        sprite.transform.position = position;
        SpriteRenderer rend = sprite.GetComponent<SpriteRenderer>();
        rend.sprite = BagIsFullSprite;
        rend.DOFade(0f, 1f).OnComplete(() => Destroy(sprite));
        sprite.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
        sprite.transform.DOScale(2f * AssetBundlesManager.ScaleFactor, 1f).SetEase(Ease.OutElastic);

        SoundManager.PlayErrorSound(1.75f);
    }
#endregion // Gameplay Animation & SFX

#region Gameplay action methods
    /// <summary>
    /// Destroys the previous highlight, cursor included, because the cursor lives on the same
    /// layer. It spawns one tile for each area tile that the hero does not occupy; a null area
    /// leaves TargetableTiles empty. The cursor is created only when initialSelectionCoords is not
    /// null, and it pops from scale 0.5 to 1.
    /// </summary>
    public void StartHighlightSelectableTilesArea(List<TileCoordinates> heroOccupiedTiles, List<TileCoordinates> area, TileCoordinates initialSelectionCoords) {  
        SelectableTilesLayer.DestroyChildren();
        _selectableTilesArea = area;
        TargetableTiles = new List<TileCoordinates>();
        if (_selectableTilesArea != null) {
            foreach (TileCoordinates tile in area) {
                // If the tile isn't occupied by the hero, then it is targetable
                if (!heroOccupiedTiles.Contains(tile)) {
                    GameObject selectableTileGO = Instantiate(SelectableTilePrefab);
                    selectableTileGO.transform.SetParent(SelectableTilesLayer.transform);
                    SelectableTileController controller = selectableTileGO.SafeGetComponent<SelectableTileController>();
                    controller.Setup(tile);
                    TargetableTiles.Add(tile);
                }
            }
        }
        SelectableTileSelectionCoords = initialSelectionCoords;
        _selectableTileSelection = null;
        if (SelectableTileSelectionCoords != null) {
            _selectableTileSelection = GameObject.Instantiate(SpriteOverallPrefab);
            _selectableTileSelection.transform.SetParent(GetLayerTransform(PoolLayerEnum.SelectableTiles));
            Vector3 pos = GameDataHelper.GetPositionFromTileCoordinates(SelectableTileSelectionCoords);
            _selectableTileSelection.transform.position = pos;
            SpriteRenderer rend = _selectableTileSelection.GetComponent<SpriteRenderer>();
            rend.sprite = SelectedSprite;
            rend.DOFade(1f, 0.3f);
            _selectableTileSelection.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            _selectableTileSelection.transform.DOScale(1f, 0.3f).SetEase(Ease.OutElastic);
        }
    }

    /// <summary>
    /// Starts the shrink of the cursor without waiting for it, starts every tile's hide coroutine
    /// at the same time and then waits for them in turn, so the total wait is about that of the
    /// slowest hide. After that it destroys the layer and resets all selection state.
    /// </summary>
    public IEnumerator DoWaitStopHighlightArea() {
        if (_selectableTileSelection != null) {
            _selectableTileSelection.transform.DOScale(0f, 0.2f);
        }

        List<YieldInstruction> coroutinesToWait = new List<YieldInstruction>();

        // Hide selectable tiles
        foreach (Transform child in SelectableTilesLayer.transform) {
            GameObject childGO = child.gameObject;

            SelectableTileController controller = childGO.SafeGetComponent<SelectableTileController>(false);
            if (controller != null) {
                coroutinesToWait.Add(StartCoroutine(controller.DOWaitHide()));
            }
        }

        foreach (YieldInstruction coroutine in coroutinesToWait) {
            yield return coroutine;
        }

        SelectableTilesLayer.DestroyChildren();
        _selectableTileSelection = null;
        SelectableTileSelectionCoords = null;
        if (_selectableTilesArea != null) {
            _selectableTilesArea.Clear();
        }
        TargetableTiles.Clear();
    }

    /// <summary>
    /// Works on a copy, so a rejected move leaves SelectableTileSelectionCoords unchanged. For
    /// example, Right from (3,2) tries (4,2); it is accepted only if that tile is in the full area
    /// and its world position projects strictly inside the screen. Any other direction value,
    /// including the diagonals, leaves the copy unchanged.
    /// </summary>
    public bool AttemptMoveTargetableTileSelection(DirectionEnum direction) {
        bool didSucceed = false;
        if (_selectableTileSelection != null) {
            // Get copy of target coordinates
            TileCoordinates newCoordinates = SelectableTileSelectionCoords.Copy();

            // Update it
            switch (direction) {
                case DirectionEnum.Right:
                    // x grows to the right and y grows upward.
                    newCoordinates.x++;
                    break;
                case DirectionEnum.Left:
                    newCoordinates.x--;
                    break;
                case DirectionEnum.Up:
                    newCoordinates.y++;
                    break;
                case DirectionEnum.Down:
                    newCoordinates.y--;
                    break;
            }

            // If those coordinates are in the list
            if (_selectableTilesArea.Contains(newCoordinates)) {
                // if new position is in the screen
                Vector3 pos = GameDataHelper.GetPositionFromTileCoordinates(newCoordinates);
                Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
                // A tile whose centre lies on the screen's edge or beyond it is rejected.
                if (screenPos.x > 0f && screenPos.y > 0f && screenPos.x < Screen.width && screenPos.y < Screen.height) {
                    // Move target accordingly
                    // Assign new coordinates
                    _selectableTileSelection.transform.DOMove(pos, 0.1f);
                    SelectableTileSelectionCoords = newCoordinates;
                    didSucceed = true;
                }
            }
        }
        return didSucceed;
    }
#endregion

}
