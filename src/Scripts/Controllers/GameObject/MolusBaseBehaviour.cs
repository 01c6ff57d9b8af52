/*
 * Holds the designer-set rules of a Molus item on a Unity GameObject, checks them when the object
 * starts, works out which tiles it can target, and plays its throw and apply sequences as
 * coroutines. Position, direction and sprite are read through the PoolObjectController, which must
 * be assigned through its property before they are used. Awake looks up the effect component, and
 * the check run from Start depends on that lookup. A throw first runs DoWaitAnimationThrow and
 * then starts DoWaitReceiveMolus on every target NPC in parallel, waiting for all of them. The
 * check, the targeting, the throw animation and the equipment change are virtual, and the two
 * subclasses here replace only the throw animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Only one of these components can be placed on a GameObject, so each Molus object carries a
/// single set of these settings.
/// </summary>
[DisallowMultipleComponent]
public class MolusBaseBehaviour : MonoBehaviour
{
  /// <summary>
  /// ActivationTrigger is checked together with the other settings in CheckRulesConsistency:
  /// OnEncounterAnyCharacter requires the mode None, and only ByPlayerManualActivation allows
  /// NumberOfActivation to be above 1.
  /// </summary>
  [Header("Molus Base Properties")]
  public MolusActivationTriggerEnum ActivationTrigger;
  /// <summary>
  /// ChangeEquipmentPrefab requires NewHeroPrefab, and every other mode requires an effect
  /// component. ThrowOnTargets is the only mode that needs a nonzero Radius, and every other mode
  /// needs Radius 0.
  /// </summary>
  public HeroSpecificMolusActivationModeEnum HeroSpecificActivationMode;
#pragma warning disable 649

  /// ThrowOnTargets Parameters
  /// <summary>
  /// Type of area, relative to Molus facing direction 
  /// </summary>
  [Header("Throw On Targets Properties")]
  public TargettableAreaShapeEnum TargettableAreaShape;

  /// <summary>
  /// Whether the targettable area must restrict itself to the half of the Shape facing the direction of the Hero performing the throw
  /// </summary>
  public bool Target180DegreesOnly;

  /// <summary>
  /// Distance from Molus with whom Area will start. 1 is directly next to Molus, 2 is one tile in between the Molus and the Area, etc.
  /// </summary>
  public ushort Radius;

  /// ChangeEquipment Parameters
  [Header("Change Equipment Properties")]
  public GameObject NewHeroPrefab;
#pragma warning restore 649

  /// <summary>
  /// Must be at least 1, and can be above 1 only with a ByPlayerManualActivation trigger; otherwise
  /// Start throws.
  /// </summary>
  [Header("Manual Activation Properties")]
  public ushort NumberOfActivation = 1;

  /// Common to all Molus
  [HideInInspector, SerializeField]
  protected PoolObjectController _poolObjectController;
  /// <summary>
  /// Filled in Awake from a component on the same GameObject. It can stay null only when the mode
  /// is ChangeEquipmentPrefab, and the check in Start enforces this.
  /// </summary>
  protected AbstractMolusEffectBaseBehaviour _molusEffectBehaviour;
  /// <summary>
  /// MolusSprite, MolusCoordinates and MolusDirection all read through _poolObjectController, so
  /// none of them can be read while that controller is unset.
  /// </summary>
  public Sprite MolusSprite
  {
    get
    {
      return _poolObjectController.MolusSprite;
    }
  }

  /// <summary>
  /// The tile of the Molus itself. It is the targeting origin when the trigger is not manual, and
  /// it becomes the hero's new tile in DoWaitChangeEquipment.
  /// </summary>
  public TileCoordinates MolusCoordinates
  {
    get
    {
      return _poolObjectController.Item.Coordinates;
    }
  }

  public DirectionEnum MolusDirection
  {
    get
    {
      return _poolObjectController.Item.Direction;
    }
  }

  /// <summary>
  /// Any code can assign the controller, but only this class and its subclasses can read it back.
  /// </summary>
  public PoolObjectController PoolObjectController
  {
    protected get
    {
      return _poolObjectController;
    }
    set
    {
      _poolObjectController = value;
    }
  }

  public AbstractMolusEffectBaseBehaviour MolusEffectBehaviour
  {
    get
    {
      return _molusEffectBehaviour;
    }
  }

  /// <summary>
  /// Awake runs before Start, so CheckRulesConsistency sees the result of this lookup.
  /// </summary>
  void Awake()
  {
    _molusEffectBehaviour = gameObject.SafeGetComponent<AbstractMolusEffectBaseBehaviour>(false);
  }

  /// <summary>
  /// Clears both cached references on destruction. The method is virtual so that subclasses can add
  /// their own cleanup.
  /// </summary>
  protected virtual void OnDestroy()
  {
    _poolObjectController = null;
    _molusEffectBehaviour = null;
  }

  /// <summary>
  /// The check runs here rather than in Awake so that the effect component lookup has already
  /// happened. If a rule is violated, the exception ends Start.
  /// </summary>
  void Start()
  {
    CheckRulesConsistency();
  }

  /// <summary>
  /// Throws on the first rule that is violated and names the GameObject. Example: with trigger
  /// OnEncounterAnyCharacter, mode None, an effect component present and NumberOfActivation 2, the
  /// first three checks pass and the activation-count check under the trigger test throws.
  /// </summary>
  protected virtual void CheckRulesConsistency()
  {
    if (HeroSpecificActivationMode == HeroSpecificMolusActivationModeEnum.ChangeEquipmentPrefab)
    {
      if (NewHeroPrefab == null)
      {
        throw new Exception("RULE CONSISTENCY VIOLATION : A Molus having its HeroSpecificMolusActivationMode set to ChangeEquipmentPrefab must have a NewEquipmentPrefab. Incriminated : " + this.gameObject.name);
      }
    }
    else if (_molusEffectBehaviour == null)
    {
      throw new Exception("RULE CONSISTENCY VIOLATION : A Molus must have a MolusEffectBehaviour component, unless its HeroSpecificMolusActivationMode is set to ChangeEquipmentPrefab. Incriminated : " + this.gameObject.name);
    }

    if (ActivationTrigger == MolusActivationTriggerEnum.OnEncounterAnyCharacter && HeroSpecificActivationMode != HeroSpecificMolusActivationModeEnum.None)
    {
      throw new Exception("RULE CONSISTENCY VIOLATION : A molus having its ActivationTrigger set to OnEncounterAnyCharacter cannot have a HeroSpecificMolusActivationMode (must be set to None). Incriminated : " + this.gameObject.name);
    }

    if (NumberOfActivation < 1)
    {
      throw new Exception("RULE CONSISTENCY VIOLATION : The Number of Activation of a Molus cannot be less than 1. Incriminated : " + this.gameObject.name);
    }

    if (NumberOfActivation > 1 && ActivationTrigger != MolusActivationTriggerEnum.ByPlayerManualActivation)
    {
      throw new Exception("RULE CONSISTENCY VIOLATION : The Number of Activation of a Molus cannot be superior to 1 if its ActivationTrigger is not set to ByPlayerManualActivation. Incriminated : " + this.gameObject.name);
    }

    // Radius is tied to ThrowOnTargets in both directions: zero is rejected for that mode, and any
    // nonzero value is rejected for every other mode.
    if (Radius == 0)
    {
      if (HeroSpecificActivationMode == HeroSpecificMolusActivationModeEnum.ThrowOnTargets)
      {
        throw new Exception("RULE CONSISTENCY VIOLATION : The Radius of a Throwable Molus cannot be less than 1. Incriminated : " + this.gameObject.name);
      }
    }
    else
    {
      if (HeroSpecificActivationMode != HeroSpecificMolusActivationModeEnum.ThrowOnTargets)
      {
        throw new Exception("RULE CONSISTENCY VIOLATION : The Radius of a Molus must be left to 0 if its ActivationMode is not set to ThrowOnTargets. Incriminated : " + this.gameObject.name);
      }
    }
  }

  /// <summary>
  /// Starts DoWaitReceiveMolus on every target before waiting on any of them, so the receptions run
  /// side by side and the wait lasts as long as the slowest one rather than the sum. A null list
  /// behaves like an empty one.
  /// </summary>
  public IEnumerator DoWaitApplyMolusOnTargets(List<NPCController> targets, bool targetsAreMoving, GameView gameView)
  {
    List<YieldInstruction> coroutinesToWait = new List<YieldInstruction>();

    foreach (NPCController npcController in targets ?? new List<NPCController>())
    {
      coroutinesToWait.Add(StartCoroutine(npcController.DoWaitReceiveMolus(this, targetsAreMoving)));
    }

    // Waiting on each coroutine in list order is enough, because all of them are already running.
    foreach (YieldInstruction coroutine in coroutinesToWait)
    {
      yield return coroutine;
    }

    // Adds one frame after the last reception before the caller continues.
    yield return null;
  }

  public bool CanBeActivated()
  {
    return true;
  }

  /// <summary>
  /// Plays the throw from the hero's tile to targetTile. The Molus is applied to the targets only
  /// once the animation's pre-impact wait ends, while the trail is still fading.
  /// </summary>
  public IEnumerator DoWaitThrowAndApplyMolusOnTargets(TileCoordinates targetTile, List<NPCController> targets, bool targetsAreMoving, GameView gameView)
  {
    // A null or empty target list counts as an empty tile. In DoWaitAnimationThrow that means no
    // zoom, no hit sound and no shake, and the water sound plays instead.
    bool isTileEmpty = (targets == null || targets.Count == 0);
    yield return StartCoroutine(DoWaitAnimationThrow(gameView.GetInfo_HeroCoordinates(), targetTile, isTileEmpty, gameView));

    yield return StartCoroutine(DoWaitApplyMolusOnTargets(targets, targetsAreMoving, gameView));
  }

  /// <summary>
  /// Always passes an empty tile, so only the trail and the water sound play, and nothing is
  /// applied to any target.
  /// </summary>
  public IEnumerator DoWaitThrowMolusOnPoolObject(TileCoordinates targetTile, GameView gameView)
  {
    yield return StartCoroutine(DoWaitAnimationThrow(gameView.GetInfo_HeroCoordinates(), targetTile, true, gameView));
  }

  /// <summary>
  /// Leaves the decision to the NPC and passes this Molus to it.
  /// </summary>
  public virtual bool CanTarget(NPCController pcc)
  {
    return pcc.CanApplyMolusEffectOfMolus(this);
  }

  /// <summary>
  /// Returns the union of the shape around each origin tile, without duplicates. The origin picked
  /// as the single throw source is reported through sourceSingleCoordinates.
  /// </summary>
  public virtual List<TileCoordinates> GetTargetableArea(List<TileCoordinates> heroOccupiedTileCoordinates, DirectionEnum heroDirection, out TileCoordinates sourceSingleCoordinates)
  {
    // Manual activation aims from the hero's tiles and facing. Any other trigger aims from the
    // Molus's own single tile and direction.
    DirectionEnum directionEnumToUse = ActivationTrigger == MolusActivationTriggerEnum.ByPlayerManualActivation ? heroDirection : MolusDirection;
    List<TileCoordinates> occupiedTilesToUse = ActivationTrigger == MolusActivationTriggerEnum.ByPlayerManualActivation ? heroOccupiedTileCoordinates : new List<TileCoordinates>() { MolusCoordinates };

    // Defaults to the first tile, so the origin list must have at least one entry or this indexing
    // throws.
    sourceSingleCoordinates = occupiedTilesToUse[0];

    // Only a manual activation with several hero tiles reaches this, and only the first two tiles
    // are compared. Example: a hero on (3,5) and (3,6) facing Up gives (3,6), the tile further
    // along the facing; facing Down keeps (3,5).
    if (occupiedTilesToUse.Count > 1)
    {
      switch (heroDirection)
      {
        case DirectionEnum.Up:
          if (occupiedTilesToUse[1].y > occupiedTilesToUse[0].y)
          {
            sourceSingleCoordinates = occupiedTilesToUse[1];
          }
          break;
        case DirectionEnum.Down:
          if (occupiedTilesToUse[1].y < occupiedTilesToUse[0].y)
          {
            sourceSingleCoordinates = occupiedTilesToUse[1];
          }
          break;
        case DirectionEnum.Left:
          if (occupiedTilesToUse[1].x < occupiedTilesToUse[0].x)
          {
            sourceSingleCoordinates = occupiedTilesToUse[1];
          }
          break;
        case DirectionEnum.Right:
          if (occupiedTilesToUse[1].x > occupiedTilesToUse[0].x)
          {
            sourceSingleCoordinates = occupiedTilesToUse[1];
          }
          break;
      }
    }

    List<TileCoordinates> targetableArea = new List<TileCoordinates>();
    foreach (TileCoordinates heroCoordinates in occupiedTilesToUse)
    {
      List<TileCoordinates> shapeArea;
      // Radius is passed unchanged to each shape helper. Cross joins the horizontal and vertical
      // lines, and any shape value not listed here throws.
      switch (TargettableAreaShape)
      {
        case TargettableAreaShapeEnum.Circle:
          shapeArea = GameDataHelper.GetCircleCoordsAround(heroCoordinates, Radius);
          break;
        case TargettableAreaShapeEnum.Square:
          shapeArea = GameDataHelper.GetSquareCoordsAround(heroCoordinates, Radius);
          break;
        case TargettableAreaShapeEnum.Cross:
          shapeArea = GameDataHelper.GetHorizontalCoordsAround(heroCoordinates, Radius);
          shapeArea.AddRange(GameDataHelper.GetVerticalCoordsAround(heroCoordinates, Radius));
          break;
        // DirectionLine runs along the facing axis and SideLine runs across it. For example,
        // facing Up gives a vertical DirectionLine and a horizontal SideLine.
        case TargettableAreaShapeEnum.DirectionLine:
          if (GameDataHelper.IsHorizontal(directionEnumToUse))
          {
            shapeArea = GameDataHelper.GetHorizontalCoordsAround(heroCoordinates, Radius);
          }
          else
          {
            shapeArea = GameDataHelper.GetVerticalCoordsAround(heroCoordinates, Radius);
          }
          break;
        case TargettableAreaShapeEnum.SideLine:
          if (GameDataHelper.IsVertical(directionEnumToUse))
          {
            shapeArea = GameDataHelper.GetHorizontalCoordsAround(heroCoordinates, Radius);
          }
          else
          {
            shapeArea = GameDataHelper.GetVerticalCoordsAround(heroCoordinates, Radius);
          }
          break;
        default:
          throw new Exception("Invalid Call of GetTargetableArea on a MolusBehaviour (" + this.gameObject.name + ") with an invalid TargettableAreaShape :" + TargettableAreaShape);
      }

      // Removes tiles behind the origin along the facing direction. Tiles level with the origin
      // stay because the comparisons are strict. Example: facing Up from y = 5, a tile at y = 4 is
      // removed and a tile at y = 5 is kept.
      if (Target180DegreesOnly)
      {
        switch (directionEnumToUse)
        {
          case DirectionEnum.Up:
            shapeArea.RemoveAll((TileCoordinates coords) => { return coords.y < heroCoordinates.y; });
            break;
          case DirectionEnum.Down:
            shapeArea.RemoveAll((TileCoordinates coords) => { return coords.y > heroCoordinates.y; });
            break;
          case DirectionEnum.Right:
            shapeArea.RemoveAll((TileCoordinates coords) => { return coords.x < heroCoordinates.x; });
            break;
          case DirectionEnum.Left:
            shapeArea.RemoveAll((TileCoordinates coords) => { return coords.x > heroCoordinates.x; });
            break;
        }
      }

      // Shapes from different origin tiles can overlap, so Contains filters out repeats using
      // TileCoordinates equality. The result keeps the order in which tiles were first seen.
      foreach (TileCoordinates targetableTile in shapeArea)
      {
        if (!targetableArea.Contains(targetableTile))
        {
          targetableArea.Add(targetableTile);
        }
      }
    }

    return targetableArea;
  }

  /// <summary>
  /// Default throw animation.
  /// Can be overriden (each Molus throw animation is different)
  /// </summary>
  /// <returns>The animation within a Coroutine</returns>
  protected virtual IEnumerator DoWaitAnimationThrow(TileCoordinates sourceCoordinates, TileCoordinates targetCoordinates, bool isTileEmpty, GameView gameView)
  {
    /// Start Trail
    GameObject spriteGO = GameObject.Instantiate(ScriptableObjectsManager.PrefabLibrary.ThrowableDefaultTrail);
    spriteGO.name = this._poolObjectController.name + " trail";
    SpriteRenderer spriteRenderer = spriteGO.GetComponentInChildren<SpriteRenderer>();
    spriteRenderer.sprite = _poolObjectController.MolusSprite;
    spriteGO.transform.localScale = new Vector3(0.5f * AssetBundlesManager.ScaleFactor, 0.5f, 1);

    Vector3 sourcePosition = GameDataHelper.GetPositionFromTileCoordinates(sourceCoordinates);
    spriteGO.transform.position = sourcePosition;
    gameView.SoundManager.PlayThrowSound();

    Vector3 targetPosition = GameDataHelper.GetPositionFromTileCoordinates(targetCoordinates);
    float totalDuration = ScriptableObjectsManager.Settings.AnimationThrowMolusDuration;
    float fadeDuration = ScriptableObjectsManager.Settings.AnimationThrowMolusFadeDuration;
    // The coroutine resumes at this point, before the trail has finished, so the impact effects
    // below play while the trail is fading out.
    float durationBeforeImpact = totalDuration - fadeDuration;

    // The camera zooms toward the target only when something is hit, and the zoom takes
    // fadeDuration.
    if (!isTileEmpty)
    {
      StartCoroutine(gameView.DoWaitZoomCameraTo(targetPosition, 0.3f, 0.9f, fadeDuration, false));
    }

    (spriteRenderer.DOFade(1, fadeDuration)).SetEase(Ease.InCubic);

    spriteGO.transform.DOMove(targetPosition, totalDuration);

    // None of these tweens are awaited. With totalDuration 1 and fadeDuration 0.2, scaled by
    // ScaleFactor: the sprite fades in over 0 to 0.2 and moves over 0 to 1. It scales to 1.1 over
    // 0 to 0.5, to 0.7 over 0.5 to 0.8, to 1 over 0.8 to 0.9 and to 0.5 over 0.9 to 1, and it
    // fades out over 0.8 to 1.
    spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * 1.1f, totalDuration / 2f); // Grow early to indicate the impact
    (spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor * 0.7f, totalDuration / 2f - fadeDuration)).SetDelay(totalDuration / 2f);
    (spriteGO.transform.DOScale(AssetBundlesManager.ScaleFactor, fadeDuration / 2f)).SetDelay(durationBeforeImpact); // Grow early to indicate the impact
    (spriteGO.transform.DOScale(0.5f * AssetBundlesManager.ScaleFactor, fadeDuration / 2f)).SetDelay(durationBeforeImpact + fadeDuration / 2f); // Shrink during fade
    (spriteRenderer.DOFade(0, fadeDuration)).SetDelay(durationBeforeImpact).SetEase(Ease.OutCubic)
      .
      OnComplete(() =>
      {
        // Destroying the trail when the fade-out completes removes it without the coroutine
        // waiting for it.
        GameObject.Destroy(spriteGO);
      })/* Destruction after fade*/
      ;
    /// End Trail

    yield return new WaitForSeconds(durationBeforeImpact);

    // At durationBeforeImpact, a hit plays the hit sound, starts the shake and starts the camera
    // move back with 2 as its argument, without waiting for either.
    if (!isTileEmpty)
    {
      gameView.SoundManager.PlayNPCHitSound(1f);
      StartCoroutine(gameView.DoAnimationShakeGameZone());
      StartCoroutine(gameView.DoWaitMoveCameraBackToSavedSettings(2f));
    }
    else
    {
      gameView.SoundManager.PlayThrowOnWaterSound();
    }
  }

  /// <summary>
  /// Replaces the hero with NewHeroPrefab, placed on the Molus's tile and facing the Molus's
  /// direction, then yields one frame.
  /// </summary>
  public virtual IEnumerator DoWaitChangeEquipment(HeroController target, GameView gameView)
  {
    target.UpdatePrefabAtNewCoordinatesAndDirection(NewHeroPrefab, MolusCoordinates, MolusDirection);
    yield return null;
  }
}
