/*
 * Holds the game's tunable values as a ScriptableObject asset, grouped under inspector headers:
 * save containers, formats and filenames, board and tutorial sizes, colors, rearrange offsets,
 * animation durations and easings, and application, input and layer settings. It has no methods,
 * so it only stores data. Other classes read it through ScriptableObjectsManager.Settings, as
 * BagPanelController does for its fade timings and AimController does for the asset bundle name.
 * Because the fields are public and serialized, the values saved in the asset take precedence over
 * the initializers, which only seed a newly created asset.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class SettingsSO : ScriptableObject
{
    public bool ShadowsHaveWindEffect;
    public bool AlwaysDisplayNbMoveInputs = false;

    // Sauvegarde des données :
    // -----------------

    public SaveGameContainer UserAppDataContainer;
    public SaveGameContainer UserStatDataContainer;
    /// <summary>
    /// Unlike the containers around it, this field is a format. The preferences container and
    /// filename are set further down with the other save settings. It has no initializer, so a new
    /// asset starts with the enum's zero value.
    /// </summary>
    public SaveGameFormat UserPreferencesFormat;
    public SaveGameContainer UserCompletionContainer;
    public SaveGameContainer LocalAchievementsResultContainer;

    // Game :
    // -----------------

    [Header("Game")]
    public int NbInventorySlotsInLevelByDefault = 3;
    /// <summary>
    /// The default of 3 leaves room for one more slot under this maximum of 4, but nothing in this
    /// class keeps the default at or below the maximum.
    /// </summary>
    public int MaxNbInventorySlots = 4;
    public Vector2 TileSize = new Vector2(180f, 180f);
    public int NbChapters = 3;

    public int BallTutorialLevelNumber = 5;
    /// <summary>
    /// The three arrow positions share the X of -107.6 and step down by 116.6 each: 0, then -116.6,
    /// then -233.2, so the bottom offset is exactly twice the middle one.
    /// </summary>
    public Vector2 TutorialArrowIfNPCOnTop = new Vector2(-107.6f, 0f);
    public Vector2 TutorialArrowIfNPCInMiddle = new Vector2(-107.6f, -116.6f);
    public Vector2 TutorialArrowIfNPCOnBottom = new Vector2(-107.6f, -233.2f);
    /// <summary>
    /// Range only limits the inspector slider; code that writes the field directly is not clamped.
    /// </summary>
    [Range(2f, 20f)]
    public float BallTutorialRestartOnWrongTargetDelay = 5f;

    // Visual :
    // -----------------

    [Header("Visual")]
    public Vector2 BadgeOffsetFromTopRight = new Vector2(-0.1f, -0.1f);
    public float BadgeScaling = 1f;
    /// <summary>
    /// BagPanelController fades the bag to this alpha instead of 1 while its actions are disabled,
    /// so the default of 0.5 shows a disabled bag at half opacity.
    /// </summary>
    [Range(0f, 1f)]
    public float BagDisabledAlpha = 0.5f;

    /// <summary>
    /// Underwater and shadow-on-water colors each come in three variants (pool, river, sea), and
    /// all six default to white until set on the asset.
    /// </summary>
    public Color UnderwaterColorPool = Color.white;
    public Color UnderwaterColorRiver = Color.white;
    public Color UnderwaterColorSea = Color.white;

    public Color ShadowOnWaterColorPool = Color.white;
    public Color ShadowOnWaterColorRiver = Color.white;
    public Color ShadowOnWaterColorSea = Color.white;

    /// <summary>
    /// The channels are written as byte values over 255: (253, 57, 46) gives a mostly red tint, and
    /// the alpha of 50/255 is about 0.196, so the highlight is largely transparent.
    /// </summary>
    public Color HighlightSelectableTileColor = new Color(253f / 255f, 57f / 255f, 46f / 255f, 50f / 255f);

    /// <summary>
    /// 1920/1080 evaluates to about 1.778, the 16:9 ratio.
    /// </summary>
    public float MaximumScreenRatioBeforeScaling = 1920f / 1080f;
    public Vector2 LargeScreenUIPanelsOffset = new Vector2(40f, 0f);
    public float LargeScreenVignetteIntensity = .002f;

    // Rearrange
    // -----------------

    [Header("Rearrange settings")]
    [Range(0f, 1f)]
    public float RearrangeOffsetForward = .6f;
    [Range(-1f, 1f)]
    public float RearrangeOffsetBackward = -.2f;
    [Range(0f, 1f)]
    public float RearrangeOffsetSplitTile = .42f;
    /// <summary>
    /// The scale offsets grow in size with the count: -0.05 for 2, -0.1 for 3 and -0.2 for 4.
    /// </summary>
    [Range(-1f, 1f)]
    public float RearrangeOffsetScaleFor2 = -.05f;
    [Range(-1f, 1f)]
    public float RearrangeOffsetScaleFor3 = -.1f;
    [Range(-1f, 1f)]
    public float RearrangeOffsetScaleFor4 = -.2f;
    [Range(0f, 1f)]
    [Tooltip("At which moment the sorting order will change compared to the total duration (ex : .3f mean .3f x MoveDuration)")]
    public float SortingOrderChangeTimingComparedToDuration = 0.3f;

    // Animations :
    // -----------------

    [Header("Animations settings")]
    [Range(0f, 2f)]
    public float SkipPlayerTurnDuration = 0.2f;
    [Range(1f, 6f)]
    public float ChangePoolCameraMovementDuration = 4f;
    /// <summary>
    /// Ease comes from DOTween, which is why the file imports DG.Tweening.
    /// </summary>
    public Ease CameraMovementEasing = Ease.OutCubic;
    public Ease CameraZoomEasing = Ease.OutCubic;
    [Range(0f, .5f)]
    public float GameZoneShakeForce = 0.15f;
    [Range(0f, 3f)]
    public float AnimationThrowMolusDuration = 1f;
    [Range(0f, 1f)]
    public float AnimationThrowMolusFadeDuration = 0.2f;
    [Range(0f, 10f)]
    public float AnimationThrowMolusOnNothingDuration = 3f;
    [Range(0f, 2.5f)]
    public float AnimationThrowOutOFPoolDuration = 1.1f;
    [Range(0f, 1f)]
    public float AnimationBounceBackMoveDuration = 0.15f;
    [Range(0f, 1f)]
    public float AnimationBounceBackScaleDuration = 0.2f;
    [Range(0f, 2f)]
    public float AddMolusButtonStartupDuration = 0.2f;
    [Range(0f, 2f)]
    public float HighlightMolusButtonLoopDuration = 0.4f;
    [Range(1f, 2f)]
    public float MolusImageScaleWhenHighlighted = 1.5f;
    [Range(0f, 2f)]
    public float BackgroundImageScaleWhenHighlighted = 0.4f;
    [Range(0f, 2f)]
    public float AnimationPickupFloatingObjectDuration = 1.6f;
    [Range(0f, 2f)]
    public float AnimationMovingMolusEncounterCharacterDuration = 1f;
    [Range(1f, 10f)]
    public float GameMainPanelStayOpenDuration = 5f;
    /// <summary>
    /// BagPanelController.Show fades in over this duration and Hide fades out over
    /// BagFadeOutDuration, so by default the bag appears over 2.5 s and disappears in 0.3 s.
    /// </summary>
    [Range(0f, 5f)]
    public float BagFadeInDuration = 2.5f;
    [Range(0f, 2f)]
    public float BagFadeOutDuration = .3f;
    [Range(0f, 30f)]
    public float BagItemBackgroundHalfTurnRotationDuration = 15f;
    public Vector2 PanelsOffsetWhenDisplayingBothInfoAndObjectives = new Vector2(180f, 0f);

    // Application :
    // -----------------

    [Header("Application")]
    public string AssetBundleName = "gamebundle";
    public string DefaultAssetBundleVariantName = "hd";
    public int MaximumSDWidthIncluded = 1280;

    /// <summary>
    /// ForceHD is the default, so a new asset does not choose the variant automatically unless this
    /// is changed.
    /// </summary>
    public AssetBundleVariantSettingEnum VariantSelection = AssetBundleVariantSettingEnum.ForceHD;

    /// <summary>
    /// Two separate thresholds for the rating prompt: 10 levels won in total and 5 won since the
    /// last update.
    /// </summary>
    public int NbLevelsWonToAskForRating = 10;
    public int NbLevelsWonSinceLastUpdateToAskForRating = 5;

    [Range(1f, 5f)]
    public float TimeScaleWhenPlayingWaitingActions = 4f;

    [Range(0f, 0.2f)]
    public float MinimumMoveDistanceToSlide = 0.1f;
    [Range(0.1f, 2f)]
    public float MaximumDurationToSlide = 1.0f;
    /// <summary>
    /// The slide threshold of 0.33 is about eight times the 0.04 click limit, which leaves a wide
    /// gap between a click and a slide.
    /// </summary>
    [Range(0f, 0.5f)]
    public float LevelSelectPctOfWidthToSlide = 0.33f;
    [Range(0f, 0.1f)]
    public float LevelSelectMaxPctOfWidthToClick = 0.04f;
    [Range(0f, 1f)]
    public float ControllerMoveThreshold = 0.6f;

    /// <summary>
    /// These layer and tag names are stored as literal strings, and nothing in this class checks
    /// them against the project's layers or tags.
    /// </summary>
    public string HiddenLayerName = "Hidden";
    public string SwimmerSortingLayer = "1. Items";
    public string OverSwimmerSortingLayer = "3. Over Items";
    public string OverallSortingLayer = "5. Overall";

    public string GlobalControllersTag = "Global Controllers";
    public string ShadowTag = "Shadow";

    [Tooltip("Every X minutes we will try to increase settings quality level")]
    public int NbOfMinutesBeforeTryingToIncreaseSettingsQualityLevel = 15;
    [Tooltip("Autosettings is going to try X times to increase quality level before forgiving")]
    public int AutosettingsMaxNbCheckes = 5;


    /// <summary>
    /// Each save kind pairs a format with a filename-or-key string. The extension in the string and
    /// the format field are independent values, and nothing here keeps them consistent.
    /// </summary>
    public SaveGameFormat UserAppDataFormat = SaveGameFormat.Binary;
    public string UserAppDataFilenameOrKey = "UserAppData.bin";

    public SaveGameFormat UserStatDataConsolidatedFormat = SaveGameFormat.Binary;
    public string UserStatDataConsolidatedFilenameOrKey = "UserStatDataConsolidated.bin";
    public SaveGameFormat UserStatDataFormat = SaveGameFormat.Binary;
    public string UserStatDataFilenameOrKey = "UserStatData.bin";
    /// <summary>
    /// Only stat data and completion have a cloud flag; the other save kinds have no such setting
    /// here.
    /// </summary>
    public bool UserStatDataSaveToCloudIfPossible = true;

    /// <summary>
    /// Preferences default to PlayerPrefs with a .json-suffixed name, while the other kinds default
    /// to Binary with .bin names.
    /// </summary>
    public SaveGameContainer UserPreferencesContainer = SaveGameContainer.PlayerPrefs;
    public string UserPreferencesFilenameOrKey = "UserPreferences.json";

    public SaveGameFormat UserCompletionFormat = SaveGameFormat.Binary;
    public string UserCompletionFilenameOrKey = "UserCompletion.bin";
    public bool UserCompletionSaveToCloudIfPossible = true;

    public SaveGameFormat LocalAchievementsResultFormat = SaveGameFormat.Binary;
    public string LocalAchievementsResultFilenameOrKey = "LocalAchievementsResult.bin";
}
