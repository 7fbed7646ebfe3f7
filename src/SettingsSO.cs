/*
 * Tuning values of the game: camera, animations, hints, ads, save file names.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Adds an entry to the Create menu for this asset. The instance in use is the one held in
/// ScriptableObjectsManager.Settings. The initializers below only set the values a new or reset
/// asset starts with; the values saved in the asset replace them.
/// </summary>
[CreateAssetMenu(fileName = "SettingsSO", menuName = "Settings SO")]
public class SettingsSO : ScriptableObject
{
    /// <summary>
    /// An int level that defaults to 3 and a float that defaults to 0.5. RateGamePanelUIController
    /// reads neither of them; it only opens the store page and hides.
    /// </summary>
    [SerializeField] private int _askForRatingLevel = 3;
    [SerializeField] private float _askForRatingXPPct = 0.5f;
    /// <summary>
    /// Defaults to 0.1 on both axes. Vector2 is a struct, so its getter hands out a copy.
    /// </summary>
    [SerializeField] private Vector2 _cameraBoardMarginPct = new Vector2(0.1f, 0.1f);
    /// <summary>
    /// This and the other Ease fields hold DOTween easing values for SetEase. Each defaults to
    /// OutQuad.
    /// </summary>
    [SerializeField] private Ease _cameraMovementEasing = Ease.OutQuad;
    [SerializeField] private float _cameraOutOfBoundsPanResist = 0.5f;
    [SerializeField] private float _cameraPanSpeed = 0.5f;
    [SerializeField] private float _cameraPanTweenDuration = 0.5f;
    [SerializeField] private Ease _cameraZoomEasing = Ease.OutQuad;
    /// <summary>
    /// By default the maximum (2) is above the minimum (0.5).
    /// </summary>
    [SerializeField] private float _cameraZoomMax = 2f;
    [SerializeField] private float _cameraZoomMin = 0.5f;
    /// <summary>
    /// Mouse and touch have separate zoom speeds, both 0.5 by default.
    /// </summary>
    [SerializeField] private float _cameraZoomSpeedMouse = 0.5f;
    [SerializeField] private float _cameraZoomSpeedTouch = 0.5f;
    [SerializeField] private float _cameraZoomTweenDuration = 0.5f;
    /// <summary>
    /// AnimationCurve.Linear makes two keys, (0, 0.5) and (10, 1.5). Evaluate(4) therefore gives
    /// 0.9, and with the default wrap modes a time past 10 gives 1.5.
    /// </summary>
    [SerializeField] private AnimationCurve _coinAnimationDurationEndGame = AnimationCurve.Linear(0f, 0.5f, 10f, 1.5f);
    [SerializeField] private float _coinPopMoveYOffsetEndGame = 0.5f;
    /// <summary>
    /// Every Color field here defaults to white, so an asset that never sets them uses white
    /// throughout.
    /// </summary>
    [SerializeField] private Color _color_BoosterItem_BG_Disabled = Color.white;
    [SerializeField] private Color _color_DarkText = Color.white;
    [SerializeField] private Color _color_DarkText_Disabled = Color.white;
    [SerializeField] private Color _color_XPGauge = Color.white;
    [SerializeField] private Color _color_XPGauge_Max = Color.white;
    /// <summary>
    /// Defaults to true.
    /// </summary>
    [SerializeField] private bool _doubleClickToResetCamera = true;
    [SerializeField] private float _falseUnicAnimationDuration = 0.5f;
    [SerializeField] private float _falseUnicAnimationEndScale = 1f;
    [SerializeField] private Ease _falseUnicAnimationOutlineColorEasing = Ease.OutQuad;
    [SerializeField] private Color _falseUnicAnimationOutlineEndColor = Color.white;
    [SerializeField] private Color _falseUnicAnimationOutlineStartColor = Color.white;
    [SerializeField] private float _hintAnimationDuration = 0.5f;
    [SerializeField] private float _hintMaxAlpha = 1f;
    [SerializeField] private float _hintMaxOffsetInUnit = 0.5f;
    [SerializeField] private float _hintMinAlpha = 1f;
    [SerializeField] private float _hintMinOffsetInUnit = 0.5f;
    /// <summary>
    /// The double-click thresholds on distance and on time both default to 0.5.
    /// </summary>
    [SerializeField] private float _maxDistanceBetweenClicksForDoubleClick = 0.5f;
    [SerializeField] private float _maxDurationBetweenClicksForDoubleClick = 0.5f;
    /// <summary>
    /// Three int settings for the skipper stock notification, the chest notification and the number
    /// of rewarded video ads. Their defaults are 3, 0 and 1.
    /// </summary>
    [SerializeField] private int _maxNbSkippersToTriggerSkipperStockNotification = 3;
    [SerializeField] private int _minNbMinutesToTriggerOpenChestNotification = 0;
    [SerializeField] private int _maxNumberOfRewardedVideoAdsWatchPerGame = 1;
    /// <summary>
    /// Defaults to 99. PreviewBoosterPanelUIController shows each booster stock as plain ToString
    /// text.
    /// </summary>
    [SerializeField] private int _maximumNbBoostersAllowed = 99;
    [SerializeField] private float _minDistanceForPanning = 0.5f;
    [SerializeField] private float _minDistanceForZooming = 0.5f;
    /// <summary>
    /// These three thresholds default to 0.9, 0.7 and 0.5, descending from Awesome to Welldone.
    /// They are written as fractions of one, not as numbers out of 100.
    /// </summary>
    [SerializeField] private float _minScorePercentForAwesomeRankTitle = 0.9f;
    [SerializeField] private float _minScorePercentForPrettyGoodRankTitle = 0.7f;
    [SerializeField] private float _minScorePercentForWelldoneRankTitle = 0.5f;
    /// <summary>
    /// Defaults to 4.
    /// </summary>
    [SerializeField] private int _nbDoublonLeftToTriggerUnicRush = 4;
    /// <summary>
    /// The only float among these counts; it defaults to 10.
    /// </summary>
    [SerializeField] private float _nbSecondsOfferedWhenAskingFriend = 10f;
    /// <summary>
    /// The two skipper consumption counts default to 1, and the stock increase to 7.
    /// </summary>
    [SerializeField] private int _nbSkipperConsumedDefault = 1;
    [SerializeField] private int _nbSkipperConsumedUnlimitedFlip = 1;
    [SerializeField] private int _nbSkipperStockIncrease_2 = 7;
    /// <summary>
    /// SavedDeck creates this many deck items and writes DeckItems[0], so a value of 0 makes that
    /// constructor throw. PatternPanelUIController searches only the first NbSlotInDeck slots when
    /// forcing a pack into an empty one.
    /// </summary>
    [SerializeField] private int _nbSlotInDeck = 6;
    /// <summary>
    /// These names are for saved objects kept as files, one of the two containers in
    /// SaveGameContainer. Each defaults to a .dat name.
    /// </summary>
    [SerializeField] private string _savedChestDateTimesFileName = "SavedChestDateTimes.dat";
    [SerializeField] private string _savedDailiesFileName = "SavedDailies.dat";
    [SerializeField] private string _savedDeckFileName = "SavedDeck.dat";
    [SerializeField] private string _savedGameCompletionFileName = "SavedGameCompletion.dat";
    [SerializeField] private string _savedGameModeDateTimesFileName = "SavedGameModeDateTimes.dat";
    [SerializeField] private string _savedSkipperStockDateTimesFileName = "SavedSkipperStockDateTimes.dat";
    /// <summary>
    /// DOTween easing for the setup camera, next to the pan duration, the zoom duration and the
    /// initial zoom value (1 by default).
    /// </summary>
    [SerializeField] private Ease _setupGameCameraEasing = Ease.OutQuad;
    [SerializeField] private float _setupGameCameraPanDuration = 0.5f;
    [SerializeField] private float _setupGameCameraZoomDuration = 0.5f;
    [SerializeField] private float _setupGameCameraZoomInitialPercent = 1f;
    /// <summary>
    /// Shape flash and select values: durations default to 0.5, and the alpha and scale values
    /// default to 1.
    /// </summary>
    [SerializeField] private float _shapeNegativeFlashDuration = 0.5f;
    [SerializeField] private float _shapePositiveFlashDuration = 0.5f;
    [SerializeField] private float _shapeSelectFlashDuration = 0.5f;
    [SerializeField] private float _shapeSelectFlashLoopDelay = 0.5f;
    [SerializeField] private float _shapeSelectFlashLoopDuration = 0.5f;
    [SerializeField] private float _shapeSelectFlashLoopMaxAlpha = 1f;
    [SerializeField] private float _shapeSelectScale = 1f;
    [SerializeField] private float _shapeSelectScaleDuration = 0.5f;
    /// <summary>
    /// Both lists start empty. Their getters return the list stored on the asset itself, not a
    /// copy.
    /// </summary>
    [SerializeField] private List<int> _showBannerAdOnAndroidEveryXGamesInLevel = new List<int>();
    [SerializeField] private List<int> _showInterstitialAdOnAndroidEveryXGamesInLevel = new List<int>();
    /// <summary>
    /// The starter hint settings come in two sets, the plain one and the Last one. In each set, the
    /// min and max offsets start equal at 0.5.
    /// </summary>
    [SerializeField] private float _starterHintAlpha = 1f;
    [SerializeField] private float _starterHintAnimationDuration = 0.5f;
    [SerializeField] private Color _starterHintColor = Color.white;
    [SerializeField] private float _starterHintLastAlpha = 1f;
    [SerializeField] private float _starterHintLastAnimationDuration = 0.5f;
    [SerializeField] private Color _starterHintLastColor = Color.white;
    [SerializeField] private float _starterHintLastMaxOffsetInUnit = 0.5f;
    [SerializeField] private float _starterHintLastMinOffsetInUnit = 0.5f;
    [SerializeField] private float _starterHintMaxOffsetInUnit = 0.5f;
    [SerializeField] private float _starterHintMaxWidth = 0.5f;
    [SerializeField] private float _starterHintMinOffsetInUnit = 0.5f;
    [SerializeField] private float _starterHintMinWidth = 0.5f;
    [SerializeField] private float _starterHintStartWidth = 0.5f;
    /// <summary>
    /// Defaults to 60.
    /// </summary>
    [SerializeField] private int _targetFPS = 60;
    [SerializeField] private float _temporaryBackToDoublonAnimationDuration = 0.5f;
    [SerializeField] private float _temporaryBackToDoublonAnimationEndScale = 1f;
    [SerializeField] private Ease _temporaryBackToDoublonAnimationOutlineColorEasing = Ease.OutQuad;
    [SerializeField] private Color _temporaryBackToDoublonAnimationOutlineEndColor = Color.white;
    [SerializeField] private Color _temporaryBackToDoublonAnimationOutlineStartColor = Color.white;
    [SerializeField] private float _temporaryBackToDoublonAnimationStartScale = 1f;
    /// <summary>
    /// The x100 names are kept as they stand. All four values default to 0.5.
    /// </summary>
    [SerializeField] private float _triangleOffsetInwardx100 = 0.5f;
    [SerializeField] private float _triangleOffsetOutwardx100 = 0.5f;
    [SerializeField] private float _trianglePatchworkCombinationOdd = 0.5f;
    [SerializeField] private float _triangleSelectionOffsetOutwardx100 = 0.5f;
    [SerializeField] private float _trueUnicSpoiledAnimationDuration = 0.5f;
    [SerializeField] private float _trueUnicSpoiledAnimationEndScale = 1f;
    [SerializeField] private Color _trueUnicSpoiledAnimationOutlineEndColor = Color.white;
    [SerializeField] private Color _trueUnicSpoiledAnimationOutlineStartColor = Color.white;
    [SerializeField] private float _tutorialDotPositionAlpha = 1f;
    [SerializeField] private float _tutorialDotTouchAlpha = 1f;
    /// <summary>
    /// Defaults to 1.
    /// </summary>
    [SerializeField] private float _uIPatternPreviewTilingMultiplicator = 1f;
    [SerializeField] private float _unicFoundAnimationDuration = 0.5f;
    [SerializeField] private float _unicFoundAnimationEndScale = 1f;
    [SerializeField] private float _unicShowFlashLoopDuration = 0.5f;
    [SerializeField] private float _unicShowFlashLoopMaxAlpha = 1f;
    [SerializeField] private Ease _unicShowOutlineColorEasing = Ease.OutQuad;
    [SerializeField] private Color _unicShowOutlineEndColor = Color.white;
    [SerializeField] private float _unicShowOutlineFlashDuration = 0.5f;
    [SerializeField] private Color _unicShowOutlineFlashEndColor = Color.white;
    [SerializeField] private Color _unicShowOutlineFlashStartColor = Color.white;
    [SerializeField] private Color _unicShowOutlineStartColor = Color.white;
    [SerializeField] private float _unicShowScale = 1f;
    [SerializeField] private float _unicShowScaleDuration = 0.5f;
    /// <summary>
    /// The PlayerPrefs key for user preferences, the other container in SaveGameContainer. A value
    /// saved under an earlier key stays under that key and is not read under a new one.
    /// </summary>
    [SerializeField] private string _userPreferencesPlayerPrefsKey = "UserPreferences";
    [SerializeField] private float _xPAnimationDurationEndGame = 0.5f;

    /// <summary>
    /// The properties have getters only, so these values change only by editing the asset.
    /// </summary>
    public int AskForRatingLevel { get { return _askForRatingLevel; } }
    public float AskForRatingXPPct { get { return _askForRatingXPPct; } }
    public Vector2 CameraBoardMarginPct { get { return _cameraBoardMarginPct; } }
    public Ease CameraMovementEasing { get { return _cameraMovementEasing; } }
    public float CameraOutOfBoundsPanResist { get { return _cameraOutOfBoundsPanResist; } }
    public float CameraPanSpeed { get { return _cameraPanSpeed; } }
    public float CameraPanTweenDuration { get { return _cameraPanTweenDuration; } }
    public Ease CameraZoomEasing { get { return _cameraZoomEasing; } }
    public float CameraZoomMax { get { return _cameraZoomMax; } }
    public float CameraZoomMin { get { return _cameraZoomMin; } }
    public float CameraZoomSpeedMouse { get { return _cameraZoomSpeedMouse; } }
    public float CameraZoomSpeedTouch { get { return _cameraZoomSpeedTouch; } }
    public float CameraZoomTweenDuration { get { return _cameraZoomTweenDuration; } }
    /// <summary>
    /// AnimationCurve is a class, so this getter returns the asset's own curve instance.
    /// </summary>
    public AnimationCurve CoinAnimationDurationEndGame { get { return _coinAnimationDurationEndGame; } }
    public float CoinPopMoveYOffsetEndGame { get { return _coinPopMoveYOffsetEndGame; } }
    public Color Color_BoosterItem_BG_Disabled { get { return _color_BoosterItem_BG_Disabled; } }
    public Color Color_DarkText { get { return _color_DarkText; } }
    public Color Color_DarkText_Disabled { get { return _color_DarkText_Disabled; } }
    public Color Color_XPGauge { get { return _color_XPGauge; } }
    public Color Color_XPGauge_Max { get { return _color_XPGauge_Max; } }
    public bool DoubleClickToResetCamera { get { return _doubleClickToResetCamera; } }
    public float FalseUnicAnimationDuration { get { return _falseUnicAnimationDuration; } }
    public float FalseUnicAnimationEndScale { get { return _falseUnicAnimationEndScale; } }
    public Ease FalseUnicAnimationOutlineColorEasing { get { return _falseUnicAnimationOutlineColorEasing; } }
    public Color FalseUnicAnimationOutlineEndColor { get { return _falseUnicAnimationOutlineEndColor; } }
    public Color FalseUnicAnimationOutlineStartColor { get { return _falseUnicAnimationOutlineStartColor; } }
    public float HintAnimationDuration { get { return _hintAnimationDuration; } }
    /// <summary>
    /// HintMaxAlpha and HintMinAlpha both default to 1, and the two hint offsets both default to
    /// 0.5, so each pair starts with equal values.
    /// </summary>
    public float HintMaxAlpha { get { return _hintMaxAlpha; } }
    public float HintMaxOffsetInUnit { get { return _hintMaxOffsetInUnit; } }
    public float HintMinAlpha { get { return _hintMinAlpha; } }
    public float HintMinOffsetInUnit { get { return _hintMinOffsetInUnit; } }
    public float MaxDistanceBetweenClicksForDoubleClick { get { return _maxDistanceBetweenClicksForDoubleClick; } }
    public float MaxDurationBetweenClicksForDoubleClick { get { return _maxDurationBetweenClicksForDoubleClick; } }
    public int MaxNbSkippersToTriggerSkipperStockNotification { get { return _maxNbSkippersToTriggerSkipperStockNotification; } }
    public int MinNbMinutesToTriggerOpenChestNotification { get { return _minNbMinutesToTriggerOpenChestNotification; } }
    public int MaxNumberOfRewardedVideoAdsWatchPerGame { get { return _maxNumberOfRewardedVideoAdsWatchPerGame; } }
    public int MaximumNbBoostersAllowed { get { return _maximumNbBoostersAllowed; } }
    public float MinDistanceForPanning { get { return _minDistanceForPanning; } }
    public float MinDistanceForZooming { get { return _minDistanceForZooming; } }
    public float MinScorePercentForAwesomeRankTitle { get { return _minScorePercentForAwesomeRankTitle; } }
    public float MinScorePercentForPrettyGoodRankTitle { get { return _minScorePercentForPrettyGoodRankTitle; } }
    public float MinScorePercentForWelldoneRankTitle { get { return _minScorePercentForWelldoneRankTitle; } }
    public int NbDoublonLeftToTriggerUnicRush { get { return _nbDoublonLeftToTriggerUnicRush; } }
    public float NbSecondsOfferedWhenAskingFriend { get { return _nbSecondsOfferedWhenAskingFriend; } }
    public int NbSkipperConsumedDefault { get { return _nbSkipperConsumedDefault; } }
    public int NbSkipperConsumedUnlimitedFlip { get { return _nbSkipperConsumedUnlimitedFlip; } }
    public int NbSkipperStockIncrease_2 { get { return _nbSkipperStockIncrease_2; } }
    /// <summary>
    /// Read by SavedDeck's constructor and by PatternPanelUIController's search for an empty slot.
    /// </summary>
    public int NbSlotInDeck { get { return _nbSlotInDeck; } }
    public string SavedChestDateTimesFileName { get { return _savedChestDateTimesFileName; } }
    public string SavedDailiesFileName { get { return _savedDailiesFileName; } }
    public string SavedDeckFileName { get { return _savedDeckFileName; } }
    public string SavedGameCompletionFileName { get { return _savedGameCompletionFileName; } }
    public string SavedGameModeDateTimesFileName { get { return _savedGameModeDateTimesFileName; } }
    public string SavedSkipperStockDateTimesFileName { get { return _savedSkipperStockDateTimesFileName; } }
    public Ease SetupGameCameraEasing { get { return _setupGameCameraEasing; } }
    public float SetupGameCameraPanDuration { get { return _setupGameCameraPanDuration; } }
    public float SetupGameCameraZoomDuration { get { return _setupGameCameraZoomDuration; } }
    public float SetupGameCameraZoomInitialPercent { get { return _setupGameCameraZoomInitialPercent; } }
    public float ShapeNegativeFlashDuration { get { return _shapeNegativeFlashDuration; } }
    public float ShapePositiveFlashDuration { get { return _shapePositiveFlashDuration; } }
    public float ShapeSelectFlashDuration { get { return _shapeSelectFlashDuration; } }
    public float ShapeSelectFlashLoopDelay { get { return _shapeSelectFlashLoopDelay; } }
    public float ShapeSelectFlashLoopDuration { get { return _shapeSelectFlashLoopDuration; } }
    public float ShapeSelectFlashLoopMaxAlpha { get { return _shapeSelectFlashLoopMaxAlpha; } }
    public float ShapeSelectScale { get { return _shapeSelectScale; } }
    public float ShapeSelectScaleDuration { get { return _shapeSelectScaleDuration; } }
    /// <summary>
    /// Each of these two getters returns the asset's own list.
    /// </summary>
    public List<int> ShowBannerAdOnAndroidEveryXGamesInLevel { get { return _showBannerAdOnAndroidEveryXGamesInLevel; } }
    public List<int> ShowInterstitialAdOnAndroidEveryXGamesInLevel { get { return _showInterstitialAdOnAndroidEveryXGamesInLevel; } }
    public float StarterHintAlpha { get { return _starterHintAlpha; } }
    public float StarterHintAnimationDuration { get { return _starterHintAnimationDuration; } }
    public Color StarterHintColor { get { return _starterHintColor; } }
    public float StarterHintLastAlpha { get { return _starterHintLastAlpha; } }
    public float StarterHintLastAnimationDuration { get { return _starterHintLastAnimationDuration; } }
    public Color StarterHintLastColor { get { return _starterHintLastColor; } }
    public float StarterHintLastMaxOffsetInUnit { get { return _starterHintLastMaxOffsetInUnit; } }
    public float StarterHintLastMinOffsetInUnit { get { return _starterHintLastMinOffsetInUnit; } }
    public float StarterHintMaxOffsetInUnit { get { return _starterHintMaxOffsetInUnit; } }
    public float StarterHintMaxWidth { get { return _starterHintMaxWidth; } }
    public float StarterHintMinOffsetInUnit { get { return _starterHintMinOffsetInUnit; } }
    public float StarterHintMinWidth { get { return _starterHintMinWidth; } }
    public float StarterHintStartWidth { get { return _starterHintStartWidth; } }
    public int TargetFPS { get { return _targetFPS; } }
    public float TemporaryBackToDoublonAnimationDuration { get { return _temporaryBackToDoublonAnimationDuration; } }
    public float TemporaryBackToDoublonAnimationEndScale { get { return _temporaryBackToDoublonAnimationEndScale; } }
    public Ease TemporaryBackToDoublonAnimationOutlineColorEasing { get { return _temporaryBackToDoublonAnimationOutlineColorEasing; } }
    public Color TemporaryBackToDoublonAnimationOutlineEndColor { get { return _temporaryBackToDoublonAnimationOutlineEndColor; } }
    public Color TemporaryBackToDoublonAnimationOutlineStartColor { get { return _temporaryBackToDoublonAnimationOutlineStartColor; } }
    public float TemporaryBackToDoublonAnimationStartScale { get { return _temporaryBackToDoublonAnimationStartScale; } }
    public float TriangleOffsetInwardx100 { get { return _triangleOffsetInwardx100; } }
    public float TriangleOffsetOutwardx100 { get { return _triangleOffsetOutwardx100; } }
    public float TrianglePatchworkCombinationOdd { get { return _trianglePatchworkCombinationOdd; } }
    public float TriangleSelectionOffsetOutwardx100 { get { return _triangleSelectionOffsetOutwardx100; } }
    public float TrueUnicSpoiledAnimationDuration { get { return _trueUnicSpoiledAnimationDuration; } }
    public float TrueUnicSpoiledAnimationEndScale { get { return _trueUnicSpoiledAnimationEndScale; } }
    public Color TrueUnicSpoiledAnimationOutlineEndColor { get { return _trueUnicSpoiledAnimationOutlineEndColor; } }
    public Color TrueUnicSpoiledAnimationOutlineStartColor { get { return _trueUnicSpoiledAnimationOutlineStartColor; } }
    public float TutorialDotPositionAlpha { get { return _tutorialDotPositionAlpha; } }
    public float TutorialDotTouchAlpha { get { return _tutorialDotTouchAlpha; } }
    public float UIPatternPreviewTilingMultiplicator { get { return _uIPatternPreviewTilingMultiplicator; } }
    public float UnicFoundAnimationDuration { get { return _unicFoundAnimationDuration; } }
    public float UnicFoundAnimationEndScale { get { return _unicFoundAnimationEndScale; } }
    public float UnicShowFlashLoopDuration { get { return _unicShowFlashLoopDuration; } }
    public float UnicShowFlashLoopMaxAlpha { get { return _unicShowFlashLoopMaxAlpha; } }
    public Ease UnicShowOutlineColorEasing { get { return _unicShowOutlineColorEasing; } }
    public Color UnicShowOutlineEndColor { get { return _unicShowOutlineEndColor; } }
    public float UnicShowOutlineFlashDuration { get { return _unicShowOutlineFlashDuration; } }
    public Color UnicShowOutlineFlashEndColor { get { return _unicShowOutlineFlashEndColor; } }
    public Color UnicShowOutlineFlashStartColor { get { return _unicShowOutlineFlashStartColor; } }
    public Color UnicShowOutlineStartColor { get { return _unicShowOutlineStartColor; } }
    public float UnicShowScale { get { return _unicShowScale; } }
    public float UnicShowScaleDuration { get { return _unicShowScaleDuration; } }
    /// <summary>
    /// Defaults to "UserPreferences".
    /// </summary>
    public string UserPreferencesPlayerPrefsKey { get { return _userPreferencesPlayerPrefsKey; } }
    public float XPAnimationDurationEndGame { get { return _xPAnimationDurationEndGame; } }
}
