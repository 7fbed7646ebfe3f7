/*
 * Runs one round of the shape-matching game, from building the board to paying out rewards.
 * InitGame resets per-round state, builds the patchwork through the picker and waits for the view
 * before the UI offers a mode. The chosen mode starts DoWaitStartGame, which sets up the timers,
 * boosters and starter hints. After that the UI calls the AttemptInput methods, which change
 * ShapeController states and then check whether the count of doublons left has fallen to the unic
 * rush threshold or whether the board is done. Each found, skipped or spoiled unic runs
 * DoGenerateNewTrueUnic, which promotes the next doublon and re-times the mode.
 * DoHasReachedEndOfGame runs once per controller and turns the final shape states and the counters
 * into XP, coins, wood, gold and gifts.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

/// <summary>
/// Needs GameUIController and GameViewController on the same GameObject, and a scene object named
/// "Global Controllers" that carries a SoundManager. Awake resolves all of them by name or
/// component.
/// </summary>
public class GameController : MonoBehaviour {
    
	#region Constants

    private const int MAX_NB_DOUBLON_LEFT_BEFORE_COUNTDOWN = 6;

    #endregion
    
    #region Variables

    /** Setups **/
    
    //Controllers
	private GameObject _globalControllers;
    /// <summary>
    /// UI side of the game. It gives the timers, the booster counters and ContinueCounter, and
    /// receives every OnGameController callback.
    /// </summary>
    private GameUIController _gameUI;
	private GameViewController _gameView;
	private SoundManager _soundManager;
	
	//AnimCurve
	[SerializeField] private AnimationCurve _timerCurve;
	[SerializeField] private List<AnimationCurve> _normalTimerCurves;
    [SerializeField] private List<AnimationCurve> _unlimitedFlipTimerCurves;
    
    /// <summary>
    /// Set in the inspector. It picks the active patchwork implementation in InitGame.
    /// </summary>
    [SerializeField] private PatchworkPickerController _patchworkPicker;
    /// <summary>
    /// Stays null until InitGame runs, so NumberOfDoublonOrTemporaryFalseLeft and
    /// CurrentUnicIsTheLast throw if they are read before then.
    /// </summary>
    private IPatchworkController _patchworkController = null;
    
    /** Game Everyday Variables **/

    private bool _normalIsHard = false;
    
    /** Game Special Variables **/

    private int NbAvailableFlip;

    /// <summary>
    /// Copied from UserDataManager.NbFilledDeckItem when the round loads. Below 3 it selects the
    /// soft unic rush timer table, and it is passed to the Normal timer lookup.
    /// </summary>
    private int _nbDeckItems;
    /// <summary>
    /// -1 means unlimited starter hints (UnlimitedFlip from tutorial step 2 on). A positive value
    /// is the number of hints left. Matched pairs, false unics, new unics in UnlimitedFlip and each
    /// shown hint each lower it, but only while it is above -1, so -1 never changes.
    /// </summary>
    private int _starterHintCounter;

    /// <summary>
    /// Set once by DoHasReachedUnicRush and cleared by LoadCurrentGame. While it is true, wrong
    /// unic picks spoil shapes instead of creating false unics, and the Normal timers are no longer
    /// rebuilt.
    /// </summary>
    public bool HasReachedUnicRushMode { get; private set; }

    /// <summary>
    /// Starts at the number of doublons left when the rush begins and counts down each time the
    /// hidden rush timer ends. It indexes the UnicRush timer tables.
    /// </summary>
    public int CurrentUnicRushIndex { get; private set; }

    public int UnicRushFoundCounter { get; private set; }
    public int UnicRushMissedCounter { get; private set; }
    /// <summary>
    /// Number of rush slots already lost when the rush started, because errors had pushed the
    /// doublons left below the trigger threshold.
    /// </summary>
    public int UnicRushShrinkedByErrorCounter { get; private set; }

    /// <summary>
    /// Incremented for every promoted unic. In UnlimitedFlip it is multiplied by NbFlipPerUnic to
    /// give how many doublons should be flipped on the board.
    /// </summary>
    public int NbUnicFoundSkipOrSpoiled { get; private set; }
    
    /// <summary>
    /// True for UnlimitedFlip, for UnlimitedTime false, and for Normal it comes from whether the
    /// current deck will trigger a rush. When false, the round can end as soon as shapes run out.
    /// </summary>
    public bool UnicRushExistsInCurrentGame { get; private set; }
    
    /// <summary>
    /// Carries time between consecutive Normal unic timers: a bonus is stored when a unic is found,
    /// and the malus is cleared on skip or unic bomb.
    /// </summary>
    private TimeMolusController _timeMolusController;

    #endregion

    #region Getter

    public GameModeEnum CurrentGameMode { get; private set; }

    /// <summary>
    /// Counts the doublons still on the board plus any temporary false unics. Every rush-threshold
    /// check and every timer lookup uses this number.
    /// </summary>
    public int NumberOfDoublonOrTemporaryFalseLeft { 
        get { return _patchworkController.GetNumberOfDoublonOrTemporaryFalseLeft(); }
    }

    public bool CurrentUnicIsTheLast {
        // The current unic is the last one when no further doublon can be promoted to replace it.
        get { return _patchworkController.GetNextAvailableDoublonShape() == null; }
    }
    #endregion
    
    #region MonobehaviourMethods

	/// <summary>
	/// Resolves dependencies before any Start or coroutine runs. If "Global Controllers" is
	/// missing, Find returns null and the GetComponent call throws.
	/// </summary>
	private void Awake() {
		_globalControllers = GameObject.Find("Global Controllers");
		_soundManager = _globalControllers.GetComponent<SoundManager>();
		_gameUI = GetComponent<GameUIController>();
		_gameView = GetComponent<GameViewController>();
	}


	private void Start() {
	}
    
    #endregion
    
    #region Setup

    /// <summary>
    /// Resets the per-round state. The new TimeMolusController drops any bonus or malus left from
    /// an earlier round.
    /// </summary>
    public void LoadCurrentGame() {
        HasReachedUnicRushMode = false;

        _timeMolusController = new TimeMolusController();
        
        _nbDeckItems = UserDataManager.NbFilledDeckItem;

        _normalIsHard = false;
    }

    /// <summary>
    /// Setup must run before GenerateNewPatchwork, and its returned size lets the view fit the
    /// camera to the board. Only after the view has finished does the UI begin mode selection, and
    /// that coroutine is not awaited.
    /// </summary>
    public IEnumerator InitGame() {
        
        LoadCurrentGame();
		
        _patchworkController = _patchworkPicker.SetActivePatchworkController(PatchworkTypeEnum.RegularTriangles);
        
		bool isMultitheme = false;
        // Players who have not yet learned the unic rush get a starter-friendly board.
        bool isStarterFriendly = !UserDataManager.GameCompletion.Tuto.HasLearnedAboutUnicRush;
        
        Vector2 patchworkSize = _patchworkController.Setup(isMultitheme, isStarterFriendly);

        _patchworkController.GenerateNewPatchwork();
		
		_soundManager.PlayMusic();
        
        yield return StartCoroutine(_gameView.DoWaitInitGame(patchworkSize));
        
        StartCoroutine(_gameUI.DoOnGameControllerReadyToChooseMode());

	}

    /// <summary>
    /// Runs once the player has chosen a mode. The order matters: timers and boosters must exist
    /// before the UI's game-start coroutine, and the starter hint budget is worked out after it,
    /// from the board as it stands then.
    /// </summary>
    private IEnumerator DoWaitStartGame(GameModeEnum gameMode)
    {
        CurrentGameMode = gameMode;
        
        AnalyticsManager.LogComparableEvent("game_mode", gameMode.ToString());
        
        // The intro flash runs alongside the setup below and is not waited on.
        StartCoroutine(DoWaitAnimationGameStart());

        if (CurrentGameMode == GameModeEnum.Normal)
        {
            _normalIsHard = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.HasReachedHardMode;

            UnicRushExistsInCurrentGame = UserDataManager.GameCompletion.LevelCollection.WillCurrentDeckTriggerUnishRush;

            // At tutorial step 0 no Normal timer is set at all. The dual timer's total is the
            // current plus the next unic duration, and it starts with the full current duration
            // and no bonus.
            if (UserDataManager.GameCompletion.Tuto.Step > 0)
            {
                float nextUnicTimerDuration;

                float currentUnicTimerDuration = CalculateNormalTimerDuration(out nextUnicTimerDuration);

                yield return  StartCoroutine(_gameUI.DoWaitSetupDualTimer(currentUnicTimerDuration + nextUnicTimerDuration, nextUnicTimerDuration, currentUnicTimerDuration, 0));
            }
        }
        else
        {
            _normalIsHard = false;

            if (CurrentGameMode == GameModeEnum.UnlimitedFlip)
            {
                UnicRushExistsInCurrentGame = true;
                _gameUI.SetupNoSplitTimer(CalculateUnlimitedFlipTimerDuration());
            }
            else
            {
                UnicRushExistsInCurrentGame = false;
            }
        }

        // The camera framing leaves room for the timer panel, the bottom panel and the ad banner.
        _gameView.AdjustCameraForPanels(_gameUI.TimerPanelWidth, _gameUI.BottomPanelHeight, _gameUI.AdBannerHeightInPixels);
		
		// From tutorial step 2 on, boosters are shown in every mode except UnlimitedTime. Starter
		// flips come from NbStarterFlips indexed by NbFilledDeckItem - 1, so that count must be at
		// least 1. UnlimitedFlip passes -1 flips.
		if (UserDataManager.GameCompletion.Tuto.Step > 1) 
			_gameUI.SetupBoostAndFlip(CurrentGameMode != GameModeEnum.UnlimitedTime, CurrentGameMode != GameModeEnum.UnlimitedFlip ? ScriptableObjectsManager.GameConfig.NbStarterFlips[UserDataManager.NbFilledDeckItem - 1] : -1);
        
        // Temporary flips are only active in hard Normal games. The wait and spoil durations come
        // from config either way.
        var addTemporaryFlip = _normalIsHard; 
        _gameUI.SetupTemporaryFlip(addTemporaryFlip,ScriptableObjectsManager.GameConfig.TemporaryFlip_WaitDuration, ScriptableObjectsManager.GameConfig.TemporaryFlip_SpoilDuration);

        yield return StartCoroutine(_gameUI.DoOnGameControllerStartGame());
        
        // Tutorial steps 0 and 1 get 3 and 2 starter hints. Later steps get doublons left minus
        // the rush trigger (0 without a rush) minus the configured cutoff. For example, 12 - 4 - 5
        // gives 3 hints, and a result of 0 or below gives none.
        if (UserDataManager.GameCompletion.Tuto.Step == 0) { _starterHintCounter = 3; }
        else if (UserDataManager.GameCompletion.Tuto.Step == 1) { _starterHintCounter = 2; }
        else
        {
            int nerfedStarterHintUntilNbDuplo = ScriptableObjectsManager.GameConfig.StarterHintUntilNbDoublonLeft[UserDataManager.NbFilledDeckItem - 1];
            int actualNbDuplo = _patchworkController.GetNumberOfDoublonOrTemporaryFalseLeft();
            int nbToTriggerUnicRush = UnicRushExistsInCurrentGame ? ScriptableObjectsManager.Settings.NbDoublonLeftToTriggerUnicRush : 0;
            _starterHintCounter = Mathf.Max(actualNbDuplo - nbToTriggerUnicRush - nerfedStarterHintUntilNbDuplo, 0);

            if (CurrentGameMode == GameModeEnum.UnlimitedFlip) _starterHintCounter = -1;
        }

        // The first starter hint is shown straight away, and this call also uses up one unit of a
        // limited budget.
        DisplayStarterHintIfAny();
    }

    /// <summary>
    /// Spreads a total of 0.6 seconds over all shapes, flashing each one with a sound. With 30
    /// shapes each step waits 0.02 seconds. With no shapes the loop body never runs.
    /// </summary>
    public IEnumerator DoWaitAnimationGameStart()
    {
        List<ShapeController> shapeControllers = _patchworkController.GetShapeControllers();

        int nbShapes = shapeControllers.Count;
        float singleShapeDuration = .6f / nbShapes;
        
        for (int i = 0; i < nbShapes; i++)
        {
            shapeControllers[i].PositiveFlash(-1, 1, 0);
            _soundManager.PlayShapeApparitionSound();
            yield return  new WaitForSeconds(singleShapeDuration);

        }
    }

    #endregion

    #region Internal

    /// <summary>
    /// Shows a starter hint while the budget is unlimited (-1) or positive, then lowers a limited
    /// budget. With the last unit (counter 1) the hint is asked to move to the unic, and the hint
    /// center's precision depends on the mode.
    /// </summary>
    public void DisplayStarterHintIfAny()
    {
        if (_starterHintCounter == -1 || _starterHintCounter > 0)
        {
            var move2UnicIfLast = false;
            if (_starterHintCounter == 1) move2UnicIfLast = true;
            
            float precision = CurrentGameMode == GameModeEnum.UnlimitedFlip ? ScriptableObjectsManager.GameConfig.StarterHintCenter_Precision_InUnit_UnlimitedFlip : ScriptableObjectsManager.GameConfig.StarterHintCenter_Precision_InUnit_Normal;
            
            _patchworkController.DisplayStarterHint(precision, move2UnicIfLast);

            if(_starterHintCounter > -1) _starterHintCounter--;
        }
    }

    /// <summary>
    /// Reads the current and next unic durations from config, based on deck size and doublons left,
    /// then scales both in hard mode. For example, 10 s and 5 s with a 0.8 multiplier become 8 s
    /// and 4 s.
    /// </summary>
    private float CalculateNormalTimerDuration(out float nextUnicTimerDuration)
    {
        int nbDuplosLeftInBoard = _patchworkController.GetNumberOfDoublonOrTemporaryFalseLeft();
        
        float currentUnicTimerDuration = ScriptableObjectsManager.GameConfig.GetNormalTimer(_nbDeckItems, nbDuplosLeftInBoard, out nextUnicTimerDuration);

        if (_normalIsHard)
        { 
            currentUnicTimerDuration *= ScriptableObjectsManager.GameConfig.HardModeTimerMultiplier;
            nextUnicTimerDuration *= ScriptableObjectsManager.GameConfig.HardModeTimerMultiplier;
        }

        return currentUnicTimerDuration;
    }

    /// <summary>
    /// The UnlimitedFlip timer depends on the deck level's NbFlipPerUnic and on the doublons left,
    /// and it is worked out again for every new unic.
    /// </summary>
    private float CalculateUnlimitedFlipTimerDuration()
    {
        int nbFlipPerUnic = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.NbFlipPerUnic;
        int nbDuplosLeftInBoard = _patchworkController.GetNumberOfDoublonOrTemporaryFalseLeft();

        float timer = ScriptableObjectsManager.GameConfig.GetUnlimitedFlipCurveTimer(nbFlipPerUnic, nbDuplosLeftInBoard);
        
        DebugHelper.Log($"TIMER {timer}s, nbDoublon Left {nbDuplosLeftInBoard}");
        
        return timer;
    }

    /// <summary>
    /// When a rush is part of the game, an empty board alone does not end it until the rush has
    /// been reached.
    /// </summary>
    private bool CheckIfHasJustFoundAllShapes()
    {
        return (!UnicRushExistsInCurrentGame || HasReachedUnicRushMode) && _patchworkController.HasNoMoreShapeLeft();
    }

    /// <summary>
    /// Returns true only on the transition: a rush must exist, must not yet be active, and the
    /// doublons left must be at or below the trigger. Once DoHasReachedUnicRush sets the flag,
    /// later checks return false.
    /// </summary>
    private bool CheckIfHasJustReachedUnicRush()
    {
        var result = false;

        if (UnicRushExistsInCurrentGame &&
            !HasReachedUnicRushMode &&
            _patchworkController.GetNumberOfDoublonOrTemporaryFalseLeft() <= ScriptableObjectsManager.Settings.NbDoublonLeftToTriggerUnicRush)
        {
            result = true;
        }
        
        return result;
    }

    /// <summary>
    /// Three paths. Inside the rush a find only counts. A normal find stores the Normal dual-timer
    /// time left as a bonus and plays the UI bonus sequence. A forced find (unic bomb) clears the
    /// stored malus instead and gives no bonus.
    /// </summary>
    private IEnumerator DoHasFoundTrueUnic(ShapeController unicShapeController, bool forceClearTimeMolus = false)
    {
        YieldInstruction timerBonusInstruction = null;

        if (HasReachedUnicRushMode)
        {
            UnicRushFoundCounter++;
        }
        else if(forceClearTimeMolus == false)
        {
            if (CurrentGameMode == GameModeEnum.Normal)
            {
                _timeMolusController.StoreTimeBonus(_gameUI.TimeLeftBeforeDualTime);
            }
            timerBonusInstruction = StartCoroutine(_gameUI.DoOnGameControllerHasFoundTrueUnicOutOfUnicRush());
        }
        else
        {
            if(CurrentGameMode == GameModeEnum.Normal) _timeMolusController.ClearPreviousMalus();
        }

        // The found animation starts before the bonus is awaited, so the two overlap and the wait
        // lasts as long as the longer one. Only then is the next unic generated, and that
        // coroutine is not awaited.
        YieldInstruction unicFoundAnimationInstruction = StartCoroutine(DoWaitAnimationTrueUnicFound(unicShapeController));

        if (timerBonusInstruction != null)
        {
            yield return timerBonusInstruction;
        }
        
        yield return unicFoundAnimationInstruction;
        
        StartCoroutine(DoGenerateNewTrueUnic());
    }

    /// <summary>
    /// Only the found animation is awaited. The flip coroutine and the sound run alongside it, and
    /// one more frame passes before returning.
    /// </summary>
    private IEnumerator DoWaitAnimationTrueUnicFound(ShapeController unicShapeController)
    {
        StartCoroutine(unicShapeController.FlipTrueUnicFound());

        _soundManager.PlayTrueUnicSound();
        
        yield return StartCoroutine(unicShapeController.DoFoundUnicAnimation());

        yield return null;
    }
    
    /// <summary>
    /// Clears every hint and any temporary false unic, then promotes the next doublon to true unic.
    /// If none is left, control goes to the end-of-game path. Otherwise the mode decides what
    /// follows: a flip rebalance in UnlimitedFlip, a rush trigger, or a new timer.
    /// </summary>
    private IEnumerator DoGenerateNewTrueUnic()
    {
        _patchworkController.RemoveHint();
        // The flag passed is whether the starter hint budget is at or below 1.
        _patchworkController.RemoveStarterHint(_starterHintCounter <= 1);
        _patchworkController.ClearAnyTemporaryFalseUnic();

        var newUnicController = _patchworkController.GetNextAvailableDoublonShape();
        
        if (newUnicController != null)
        {
            // Counts every replacement unic, including those that follow a skip or a spoil, which
            // the UnlimitedFlip flip target depends on.
            NbUnicFoundSkipOrSpoiled++;
            
            newUnicController.SetAsTrueUnic();
            
            yield return StartCoroutine(DoWaitAnimationGenerateNewTrueUnic(newUnicController));

            // UnlimitedFlip keeps the flipped doublons at NbFlipPerUnic times the unics so far.
            // With 2 per unic at the third unic the target is 6: 5 flipped gives 1 more random
            // pair, 8 flipped unflips random pairs until 6. Inside the rush nothing further
            // happens here.
            if (CurrentGameMode == GameModeEnum.UnlimitedFlip)
            {
                if (!HasReachedUnicRushMode)
                {
                    int nbFlipPerUnic = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.NbFlipPerUnic;
                    int nbDoublonFlippedDesired = nbFlipPerUnic * NbUnicFoundSkipOrSpoiled;

                    if (_starterHintCounter > -1) _starterHintCounter--;

                    var flippedDoublonShapes = _patchworkController.GetFlippedDoublonShapes();

                    // Incorrectly flipped doublons count toward the target but are not in the list
                    // of shapes that can be unflipped.
                    var nbDoublonFlippedInBoard = flippedDoublonShapes.Count + _patchworkController.GetNumberOfIncorrectFlippedDoublon();

                    if (nbDoublonFlippedInBoard < nbDoublonFlippedDesired) //Il faut en flipper plus
                    {
                        var newFlippedDoublons = _patchworkController.GetXRandomDoublonShapes(nbDoublonFlippedDesired - nbDoublonFlippedInBoard);

                        foreach (ShapeController shapeController in newFlippedDoublons)
                        {
                            StartCoroutine(shapeController.DoFlipDoublon());
                            StartCoroutine(shapeController.Doublon.DoFlipDoublon());
                            
                            // Flipping lowers the doublons left, so the loop stops as soon as a
                            // pair brings the count down to the rush trigger.
                            if(CheckIfHasJustReachedUnicRush()) break;
                        }
                    }
                    else if(nbDoublonFlippedInBoard > nbDoublonFlippedDesired) //Il faut check en unflipper
                    {
                        // Each unflipped shape is removed from the list so it cannot be chosen
                        // twice. The loop also stops if the list empties first, which leaves only
                        // incorrect flips above the target.
                        while (nbDoublonFlippedInBoard > nbDoublonFlippedDesired && flippedDoublonShapes.Count > 0)
                        {
                            var unFlippedShape = flippedDoublonShapes[UnityEngine.Random.Range(0, flippedDoublonShapes.Count)];
                            StartCoroutine(unFlippedShape.DoUnFlipDoublon());
                            StartCoroutine(unFlippedShape.Doublon.DoUnFlipDoublon());

                            flippedDoublonShapes.Remove(unFlippedShape);
                            
                            nbDoublonFlippedInBoard--;
                        }
                    }

                    // Either the rebalance reached the rush threshold, or a new no-split timer is
                    // set from the reduced doublon count before the hint and the UI are updated.
                    if (CheckIfHasJustReachedUnicRush())
                    {
                        DebugHelper.Log("--- this trigger Unic Rush");
                        StartCoroutine(DoHasReachedUnicRush());
                    }
                    else
                    {
                        _gameUI.SetupNoSplitTimer(CalculateUnlimitedFlipTimerDuration());
                        DisplayStarterHintIfAny();
                        _gameUI.OnGameControllerHasGeneratedANewTrueUnic(12f, 8f);
                    }
                }
            }
            else if(CheckIfHasJustReachedUnicRush())
            {
                DebugHelper.Log("--- this trigger Unic Rush");
                StartCoroutine(DoHasReachedUnicRush());
            }
            else if (!HasReachedUnicRushMode)
            {
                if (CurrentGameMode == GameModeEnum.Normal)
                {
                    // Tutorial step 0 has no Normal timer, so it only pauses briefly.
                    if (UserDataManager.GameCompletion.Tuto.Step > 0) //Not for the first starter game
                    {
                        float nextUnicTimerDuration;

                        float currentUnicTimerDuration = CalculateNormalTimerDuration(out nextUnicTimerDuration);

                        float timeLeftFromPrevious = currentUnicTimerDuration;

                        float timeBonus = 0;

                        // A negative stored malus shortens the new timer's starting time, with 0
                        // as the floor, and RetrieveTimeBonus receives the shortfall. For example,
                        // current 10 s and malus -3 start at 7 s with a shortfall of 3. With malus
                        // -15 the timer starts at 0 and the shortfall is 10.
                        if (_timeMolusController.PreviousMalus < 0)
                        {
                            //On assigne le temps restant du précédent timer au nouveau, le cas échéant, en fonction du malus

                            timeLeftFromPrevious = Mathf.Max(currentUnicTimerDuration + _timeMolusController.PreviousMalus, 0);

                            timeBonus = _timeMolusController.RetrieveTimeBonus(currentUnicTimerDuration - timeLeftFromPrevious);
                        }
                        
                        yield return StartCoroutine(_gameUI.DoWaitSetupDualTimer(currentUnicTimerDuration + nextUnicTimerDuration, nextUnicTimerDuration, timeLeftFromPrevious, timeBonus));
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.3f);
                    }
                }
                else if (CurrentGameMode == GameModeEnum.UnlimitedTime)
                {
                    yield return new WaitForSeconds(0.3f);
                }
                
                // The hint and the UI notice come after the timer is set up, so the new unic
                // appears with its timer already running.
                DisplayStarterHintIfAny();
                
                _gameUI.OnGameControllerHasGeneratedANewTrueUnic(12f, 8f);
            }
        }
        else
        {
            // No doublon is left to promote. The game ends outside the rush, or inside it once
            // every shape is resolved. Otherwise nothing happens here and the rush timer keeps
            // running.
            DebugHelper.Log("WE CANNOT GENERATE A NEW UNIC");

            if ((!HasReachedUnicRushMode || CheckIfHasJustFoundAllShapes())) 
            {
                DebugHelper.Log("--- has just found all Shapes");
                // Input stops before the end sequence so that no selection can change shape states
                // while rewards are counted.
                _gameUI.StopListeningToUserInput();
                StartCoroutine(DoHasReachedEndOfGame());
            }
        }
    }

    /// <summary>
    /// Flips the new unic's pair so that it produces the unic, and has the UI deactivate that pair
    /// without a notice.
    /// </summary>
    private IEnumerator DoWaitAnimationGenerateNewTrueUnic(ShapeController unicShapeController)
    {
        unicShapeController.Doublon.FlipToGenerateTrueUnic();
        _gameUI.OnGameControllerSilentlyDeactivatingShape(unicShapeController.Doublon);
        yield return null;
    }
    
    /// <summary>
    /// The end of the game can be requested from several paths: time over, the last unic, or the
    /// last false unic. This flag makes any later request exit at once.
    /// </summary>
    private bool _tempHasAlreadyReachedEndOfGame = false;
    
    /// <summary>
    /// Plays the end animation, then builds the rewards from the final shape states and counters,
    /// commits them through UserDataManager and hands the results to the UI. Normal games and token
    /// modes (UnlimitedTime, UnlimitedFlip) use separate coin rules and transactions.
    /// </summary>
    private IEnumerator DoHasReachedEndOfGame()
    {
        if(_tempHasAlreadyReachedEndOfGame) yield  break;
        _tempHasAlreadyReachedEndOfGame = true;
		
        DebugHelper.Log("------------------END OF THE GAME-------------------");
        
        if (UnicRushExistsInCurrentGame) _soundManager.FadeOutUnicRushPadSound(ScriptableObjectsManager.Audio.UnicRushPadFadeOutDuration);

        // The reveal can spoil the last unic and increase UnicRushMissedCounter, so it must finish
        // before any counting below.
        yield return StartCoroutine(DoWaitAnimationHasReachedEndOfGame());
        
        DebugHelper.Log($"NB UNICRUSH FOUND : {UnicRushFoundCounter}. SHRINKED By ERROR : {UnicRushShrinkedByErrorCounter}. MISSED : {UnicRushMissedCounter}");

        // The tutorial step for the rush is marked learned the first time the player finds at
        // least one unic during a rush.
        if (UserDataManager.GameCompletion.Tuto.HasLearnedAboutUnicRush == false && UnicRushFoundCounter > 0)
        {
            AnalyticsManager.LogTutorialCompleteEvent("unic_rush");

            UserDataManager.GameCompletion.Tuto.HasLearnedAboutUnicRush = true;
        }

        //CALCULATE XP/COIN GAIN
        
        List<ShapeController> shapeControllers = _patchworkController.GetShapeControllers();
        
        // baseXP stays at -1 when no XP branch runs, and that -1 is what the UI receives for a
        // Normal deck that grants nothing.
        var newGifts = new List<IGift>();

        var hasMadeAPerfect = false;

        float baseXP = -1;
        float trueXP = 0;
        float boosterPartXP = 0f;
        float totalCoinGain = 0;

        // Full XP for the deck is one BaseXPPerDeckItem for each filled deck item.
        int fullBaseXP = UserDataManager.NbFilledDeckItem * ScriptableObjectsManager.GameConfig.BaseXPPerDeckItem;

        // XP is computed for decks that grant XP, for platinium decks, and for every token mode.
        if (UserDataManager.GameCompletion.LevelCollection.WillCurrentDeckGrantXP
            || UserDataManager.GameCompletion.LevelCollection.IsCurrentDeckPlatinium
            || CurrentGameMode != GameModeEnum.Normal)
        {
            
            int nbPatternLockedByProgress = UserDataManager.GameCompletion.LevelCollection.NbPatternLockedByProgressInCurrentDeck;
            
            // Locked patterns remove a fraction of an item's XP. For example, 4 items at 100, with
            // 5 patterns per item and 3 locked, give 400 - 3*100/5 = 340. The float cast keeps the
            // division from being an integer division.
            baseXP = fullBaseXP - (float) nbPatternLockedByProgress * ScriptableObjectsManager.GameConfig.BaseXPPerDeckItem / ScriptableObjectsManager.GameConfig.NbPatternPerDeckItem;

            trueXP = baseXP;
            
            // Shapes spoiled inside the rush are also counted as spoiled true unics. Subtracting
            // UnicRushMissedCounter leaves only the ordinary spoils for the first penalty, and the
            // rush misses get their own rate.
            int trueUnicSpoiledCounter = shapeControllers.Count(e => e.Uniqueness == UniquenessEnum.FlippedTrueUnicSpoiled);

            if (trueUnicSpoiledCounter < UnicRushMissedCounter)
            {
                DebugHelper.Log("---------------------------ERROR-------------------------------");
                DebugHelper.Log("ERROR: How comes nbTrueUnicSpoiled < UnicRushMissedCounter ????");
                DebugHelper.Log("-----------------------END-OF-ERROR----------------------------");
            }

            trueXP -= (trueUnicSpoiledCounter - UnicRushMissedCounter) * ScriptableObjectsManager.GameConfig.XPNerf_SpoiledTrueUnic;
            trueXP -= UnicRushMissedCounter * ScriptableObjectsManager.GameConfig.XPNerf_UnicRushSpoiledTrueUnic;
            trueXP -= shapeControllers.Count(e => e.Uniqueness == UniquenessEnum.FlippedFalseUnicSpoiled) * ScriptableObjectsManager.GameConfig.XPNerf_SpoiledFalseUnic;
            trueXP -= shapeControllers.Count(e => e.Uniqueness == UniquenessEnum.FlippedTrueUnicSkipped) * ScriptableObjectsManager.GameConfig.XPNerf_Skip;
            trueXP -= _gameUI.ContinueCounter * ScriptableObjectsManager.GameConfig.XPNerf_Continue;

            // All penalties together can never push XP below zero.
            trueXP = Math.Max(trueXP, 0);

            // Only Normal games take booster use out of XP. That part is capped at the XP left and
            // is not lost, because it turns into coins at its own rate.
            if (CurrentGameMode == GameModeEnum.Normal)
            {
                if (trueXP > 0)
                {
                    boosterPartXP += _gameUI.TimeFreezeCounter * ScriptableObjectsManager.GameConfig.BoosterXPNerf_TimeFreeze;
                    boosterPartXP += _gameUI.HintCounter * ScriptableObjectsManager.GameConfig.BoosterXPNerf_Hint;
                    boosterPartXP += _gameUI.UnicBombCounter * ScriptableObjectsManager.GameConfig.BoosterXPNerf_UnicBomb;
                    boosterPartXP += _gameUI.FlipBunchCounter * ScriptableObjectsManager.GameConfig.BoosterXPNerf_FlipBunch;

                    if (boosterPartXP > trueXP) boosterPartXP = trueXP;

                    trueXP -= boosterPartXP;
                }
                else
                {
                    trueXP = 0;
                }

                // Both rates are scaled by baseXP over fullBaseXP, and coins are XP divided by the
                // rate. For example, rate 10 with 340 of 400 gives 8.5, so 170 XP gives 20 coins.
                var xpToCoinRatio = ScriptableObjectsManager.GameConfig.LevelConfigs[UserDataManager.NbFilledDeckItem - 1].XPToCoinRate * baseXP / fullBaseXP;
                var boosterXPToCoinRatio = ScriptableObjectsManager.GameConfig.LevelConfigs[UserDataManager.NbFilledDeckItem - 1].BoosterXPToCoinRate * baseXP / fullBaseXP;
                
                var coinsFromTrueXP = trueXP / xpToCoinRatio;
                var coinsFromBoosterXP = boosterPartXP / boosterXPToCoinRatio;

                totalCoinGain = coinsFromTrueXP + coinsFromBoosterXP;

                // A perfect needs XP exactly equal to baseXP, meaning no penalty and no booster.
                // It then multiplies coins and XP.
                if (trueXP == baseXP)
                {
                    hasMadeAPerfect = true;
                    totalCoinGain *= ScriptableObjectsManager.GameConfig.XPPerfect_CoinGainMultiplicator;
                    trueXP *= ScriptableObjectsManager.GameConfig.XPPerfect_XPGainMultiplicator;
                }

                // The level-complete check uses the XP after the perfect multiplier.
                if (UserDataManager.GameCompletion.LevelCollection.WillAdditionnalXPInCurrentDeckCompleteLevel(trueXP))
                {
                    // Zero-based level index, used for the gift table, the slot check and
                    // analytics.
                    var nbDeckItem = UserDataManager.NbFilledDeckItem - 1;

                    var levelCompleteGiftParts = new List<IGiftPart>();

                    var completionGifts = ScriptableObjectsManager.GameConfig.GetLevelCompleteGifts(nbDeckItem);

                    // Only booster and game-mode-token payouts become gift parts. Any other payout
                    // type is skipped by the switch.
                    foreach (var completionGift in completionGifts)
                    {
                        switch (completionGift.PayoutType)
                        {
                            case VirtualMoneyPayoutType.Booster_TimeFreeze:
                                levelCompleteGiftParts.Add(new BoosterGiftPart(BoosterTypeEnum.TimeFreeze, completionGift.Quantity));
                                break;
                            case VirtualMoneyPayoutType.Booster_Hint:
                                levelCompleteGiftParts.Add(new BoosterGiftPart(BoosterTypeEnum.Hint, completionGift.Quantity));
                                break;
                            case VirtualMoneyPayoutType.Booster_UnicBomb:
                                levelCompleteGiftParts.Add(new BoosterGiftPart(BoosterTypeEnum.UnicBomb, completionGift.Quantity));
                                break;
                            case VirtualMoneyPayoutType.Booster_FlipBunch:
                                levelCompleteGiftParts.Add(new BoosterGiftPart(BoosterTypeEnum.FlipBunch, completionGift.Quantity));
                                break;
                            case VirtualMoneyPayoutType.GameModeToken_UnlimitedTime:
                                levelCompleteGiftParts.Add(new GameModeTokenGiftPart(GameModeTokenEnum.UnlimitedTime, completionGift.Quantity));
                                break;
                            case VirtualMoneyPayoutType.GameModeToken_UnlimitedFlip:
                                levelCompleteGiftParts.Add(new GameModeTokenGiftPart(GameModeTokenEnum.UnlimitedFlip, completionGift.Quantity));
                                break;
                        }
                    }
                    
                    // A slot counts as unlocked when the unlocked slot index is at or below this
                    // level index, except at index 11.
                    var hasUnlockedNewSlot = UserDataManager.GameCompletion.UnlockedDeckSlotIndex <= nbDeckItem && nbDeckItem != 11;
                    
                    newGifts.Add(new LevelCompletedGift(nbDeckItem, hasUnlockedNewSlot, levelCompleteGiftParts));
                    
                    AnalyticsManager.LogLevelUpEvent(nbDeckItem);
                }

            }
        }
        
        // Gold counts the unics found, reduced by a default amount after tutorial step 5, with 0
        // as the floor. Wood counts flipped shapes minus spoiled false unics, also with 0 as the
        // floor.
        int nbGold = shapeControllers.Count(e => e.Uniqueness == UniquenessEnum.FlippedTrueUnicFound);
        
        if (UserDataManager.GameCompletion.Tuto.Step > 5) nbGold = Math.Max(nbGold - ScriptableObjectsManager.GameConfig.DefaultNbGoldSubstracted, 0);
        
        int nbWood = shapeControllers.Count(e => e.Uniqueness == UniquenessEnum.Flipped);
        nbWood = Math.Max(nbWood - shapeControllers.Count(e => e.Uniqueness == UniquenessEnum.FlippedFalseUnicSpoiled), 0);
        
        if (hasMadeAPerfect)
        {
            // The perfect multipliers are cast to int before use, so a 1.5 multiplier acts as 1.
            nbGold *= (int) ScriptableObjectsManager.GameConfig.XPPerfect_GoldGainMultiplicator;
            nbWood *= (int) ScriptableObjectsManager.GameConfig.XPPerfect_WoodGainMultiplicator;
        }
        
        // A money gift is only made when something was earned. The token roll is inside it, so a
        // round that earns nothing gets no token chance.
        if (nbWood > 0 || nbGold > 0)
        {
            var virtualMoneyGiftParts = new List<IGiftPart>();
            
            if(nbWood > 0) virtualMoneyGiftParts.Add(new VirtualMoneyGiftPart(VirtualMoneyTypeEnum.Wood, nbWood, false));
            if(nbGold > 0) virtualMoneyGiftParts.Add(new VirtualMoneyGiftPart(VirtualMoneyTypeEnum.Gold, nbGold, false));
            
            // Random.value is in [0, 1], so an odd of 0.2 gives a 20% chance. An XP-granting deck
            // uses the nerfed odd once the daily count reaches its cap, and another deck gets no
            // roll past its own cap.
            if (CurrentGameMode == GameModeEnum.Normal && UserDataManager.GameCompletion.Tuto.HasLearnedAboutCrazyFlip)
            {
                var addUnlimitedFlipToken = false;
                if (UserDataManager.GameCompletion.LevelCollection.WillCurrentDeckGrantXP)
                {
                    if (UserDataManager.Dailies.UnlimitedFlipTokenGiftCounter < ScriptableObjectsManager.GameConfig.MaxDailyUnlimitedFlipTokenGift_BeforeNerf)
                    {
                        if (UnityEngine.Random.value < ScriptableObjectsManager.GameConfig.UnlimitedFlipTokenGiftOdd) addUnlimitedFlipToken = true;
                    }
                    else
                    {
                        if (UnityEngine.Random.value < ScriptableObjectsManager.GameConfig.UnlimitedFlipTokenGiftOdd_Nerfed) addUnlimitedFlipToken = true;                        
                    }
                }
                else
                {
                    if (UserDataManager.Dailies.UnlimitedFlipTokenGiftCounter < ScriptableObjectsManager.GameConfig.MaxDailyUnlimitedFlipTokenGift_IfNoXPGranted)
                    {
                        if (UnityEngine.Random.value < ScriptableObjectsManager.GameConfig.UnlimitedFlipTokenGiftOdd) addUnlimitedFlipToken = true;
                    }
                }

                if (addUnlimitedFlipToken)
                {
                    virtualMoneyGiftParts.Add(new GameModeTokenGiftPart(GameModeTokenEnum.UnlimitedFlip, 1));
                    
                    UserDataManager.Dailies.UnlimitedFlipTokenGiftCounter++;
                }
            }
            newGifts.Add(new DefaultGift(virtualMoneyGiftParts));   
        }

        if (CurrentGameMode == GameModeEnum.Normal)
        {
            // Shard gifts are only for Normal games at tutorial step 1 or after step 4. Steps 2
            // and 3 have their own fixed gifts below.
            if (UserDataManager.GameCompletion.Tuto.Step > 4 || UserDataManager.GameCompletion.Tuto.Step == 1)
            {
                var willHaveShardGift = false;
            
                //EMERGENCY CASE
                if (UserDataManager.OwnedPackCount + UserDataManager.GameCompletion.CollectedPackCounter <= UserDataManager.GameCompletion.UnlockedDeckSlotIndex)
                {
                    DebugHelper.Log("EMERGENCY : Try to complete a Collecting pack !!");
                    willHaveShardGift = true;
                    
                    List<CollectedShard> collectedShards = UserDataManager.GameCompletion.GetNextAvailableGiftShardsInMostAdvancedPack(1);

                    if (collectedShards.Count > 0)
                    {
                        newGifts.Add(new PatternPackShardGift(collectedShards[0]));
                    }
                    else
                    {
                        if (UserDataManager.GameCompletion.MysteriousPackCounter > 0) newGifts.Add(new PatternPackShardGift());
                    }
                }
                else
                {
                    // The odds are a percentage, fixed at 5 once the deck level has gained all its
                    // XP. The 100-entry list draws true with that chance, and a value above 100
                    // would make Enumerable.Repeat throw on a negative count.
                    int shardGiftOdds = 0;
                
                    if (UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.HasGainAllXP) shardGiftOdds = 5;
                    else shardGiftOdds = ScriptableObjectsManager.GameConfig.LevelConfigs[UserDataManager.NbFilledDeckItem - 1].ShardGiftOdds;

                    var shardGiftOddList = new List<bool>();
                    shardGiftOddList.AddRange(Enumerable.Repeat(true, shardGiftOdds));
                    shardGiftOddList.AddRange(Enumerable.Repeat(false, 100 - shardGiftOdds));

                    willHaveShardGift = shardGiftOddList[UnityEngine.Random.Range(0, shardGiftOddList.Count)];

                    if (willHaveShardGift)
                    {
                        DebugHelper.Log($"We DO give a Shard. Odds({shardGiftOdds})");
                    
                        // Packs with the most shards collected come first. Weights from
                        // ShardGiftOdds_OrderedCollecting are given by rank, and the last one is
                        // reused for the rest, so weights [50,30,20] over 4 packs become
                        // 50,30,20,20.
                        List<CollectingPatternPack> collectingPatternPacks = UserDataManager.GameCompletion.ShardCollection.CollectingPatternPacks.OrderByDescending(e => e.CollectedShardIndexes.Count).ToList();

                        if (collectingPatternPacks.Count > 0)
                        {
                            var shardGiftPackOddList = new List<string>();

                            var giftOddsBaseArray = ScriptableObjectsManager.GameConfig.ShardGiftOdds_OrderedCollecting;
                            
                            int i = 0;
                            foreach (var collectingPatternPack in collectingPatternPacks)
                            {
                                shardGiftPackOddList.AddRange(Enumerable.Repeat(collectingPatternPack.PatternPackID, giftOddsBaseArray[i]));

                                if(i < giftOddsBaseArray.Count - 1) i++;
                            }

                            // Adds a weighted chance of starting a new pack, but only below the
                            // level's MaxCollecting and while mysterious packs remain. The draw
                            // below needs at least one positive weight, since indexing an empty
                            // list throws.
                            if (collectingPatternPacks.Count < ScriptableObjectsManager.GameConfig.LevelConfigs[UserDataManager.NbFilledDeckItem - 1].MaxCollecting && UserDataManager.GameCompletion.MysteriousPackCounter > 0)
                            {
                                var newCollectingWeight = ScriptableObjectsManager.GameConfig.ShardGiftOdd_NewCollecting;
                                shardGiftPackOddList.AddRange(Enumerable.Repeat(String.Empty, newCollectingWeight));
                            }

                            var observedPackID = shardGiftPackOddList[UnityEngine.Random.Range(0, shardGiftPackOddList.Count)];

                            // Drawing String.Empty selects the parameterless PatternPackShardGift,
                            // and a pack ID selects that pack's next shard.
                            if (observedPackID != String.Empty)
                            {
                                CollectedShard collectedShard = UserDataManager.GameCompletion.GetNextAvailableGiftShardInPack(observedPackID);

                                if (collectedShard != null)
                                {
                                    newGifts.Add(new PatternPackShardGift(collectedShard));
                                }
                                else
                                {
                                    DebugHelper.Log("ERROR: this case should NEVER happen, a pack still in ShardCollection.CollectingPatternPacks has no more available Shard ?!");
                                }
                            }
                            else
                            {
                                newGifts.Add(new PatternPackShardGift());
                            }
                        }
                        else
                        {
                            if(UserDataManager.GameCompletion.MysteriousPackCounter > 0) newGifts.Add(new PatternPackShardGift());
                        }
                    }
                    else
                    {
                        DebugHelper.Log($"We do NOT give a Shard. Odds({shardGiftOdds})");
                    }
                }
            }
            else if (UserDataManager.GameCompletion.Tuto.Step == 2 || UserDataManager.GameCompletion.Tuto.Step == 3)
            {
                // Tutorial steps 2 and 3 give two shards from the most advanced pack, and step 3
                // adds a pattern pack token.
                var collectedShards = UserDataManager.GameCompletion.GetNextAvailableGiftShardsInMostAdvancedPack(2);
        
                foreach (CollectedShard collectedShard in collectedShards)
                {
                    newGifts.Add(new PatternPackShardGift(collectedShard));
                }
                
                if (UserDataManager.GameCompletion.Tuto.Step == 3)      //Have the pattern pack token event
                {
                    newGifts.Add(new DefaultGift(new List<IGiftPart> {new PatternPackTokenGiftPart()}));
                }
            }   
        }
        
        //PROCESS
        float currentDeckLevelPreviousGainInCoins = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.GainInCoins;

        if (CurrentGameMode == GameModeEnum.Normal)
        {
            // Platinium is only checked when the deck does not grant XP, and neither case gives a
            // reward-free end.
            EndOfGameModeEnum endOfGameMode = UserDataManager.GameCompletion.LevelCollection.WillCurrentDeckGrantXP ? EndOfGameModeEnum.GameFinishedWithReward : UserDataManager.GameCompletion.LevelCollection.IsCurrentDeckPlatinium ? EndOfGameModeEnum.GameFinishedWithPlatiniumReward : EndOfGameModeEnum.GameFinishedWithoutReward;
            
            var xpGain4Vic = trueXP;
            // Before tutorial step 5 the transaction receives a fixed 101 XP instead of trueXP.
            // The UI still shows trueXP.
            if (UserDataManager.GameCompletion.Tuto.Step < 5) xpGain4Vic = 101f;
            
            var transacCoinGainResult = UserDataManager.GameCompletion.TransacEndOfNormalGame(xpGain4Vic, totalCoinGain, newGifts);
            
            DebugHelper.Log($"END OF NORMAL GAME: baseXP {baseXP} | trueXP {trueXP} | boosterPartXP {boosterPartXP} | previous coin {currentDeckLevelPreviousGainInCoins} | gain in coin {totalCoinGain} | nbWood {nbWood} | nbGold {nbGold} ");
            
            _gameUI.OnGameControllerReadyToDisplayScore(endOfGameMode, baseXP, trueXP, boosterPartXP, currentDeckLevelPreviousGainInCoins, totalCoinGain, transacCoinGainResult, nbWood, nbGold);
        }
        else
        {
            // Token modes pay coins from the completion rate times a per-level, per-mode rate. The
            // first game of the day in each mode instead lerps from 1 toward its bonus target:
            // target 5 at rate 0.5 gives 3. Mathf.Lerp clamps the rate to [0, 1].
            var xpCompletionRate = trueXP / baseXP;

            var baseCoinGain = xpCompletionRate * ScriptableObjectsManager.GameConfig.GetXpToCoinRate(UserDataManager.NbFilledDeckItem - 1, CurrentGameMode);

            if (CurrentGameMode == GameModeEnum.UnlimitedTime && UserDataManager.Dailies.HasReceivedUnlimitedTimeGameBonus == false)
            {
                baseCoinGain = Mathf.Lerp(1f, ScriptableObjectsManager.GameConfig.DailyUnlimitedTimeGameBonusLerpTo, xpCompletionRate);
                UserDataManager.Dailies.HasReceivedUnlimitedTimeGameBonus = true;
            }
            else if (CurrentGameMode == GameModeEnum.UnlimitedFlip && UserDataManager.Dailies.HasReceivedUnlimitedFlipGameBonus == false)
            {
                baseCoinGain = Mathf.Lerp(1f, ScriptableObjectsManager.GameConfig.DailyUnlimitedFlipGameBonusLerpTo, xpCompletionRate);
                UserDataManager.Dailies.HasReceivedUnlimitedFlipGameBonus = true;
            }
                
            var totalCoinGain4Token = baseCoinGain;

            var transacCoinGain4TokenResult = UserDataManager.GameCompletion.TransacEndOfTokenGame(CurrentGameMode, totalCoinGain4Token, newGifts);
            
            DebugHelper.Log($"END OF TOKEN GAME: nbWood {nbWood} | nbGold {nbGold} | gain in coin {totalCoinGain4Token}");

            // -1 is passed as the booster XP part because token modes never take boosters out of
            // XP.
            _gameUI.OnGameControllerReadyToDisplayScore(CurrentGameMode == GameModeEnum.UnlimitedTime ? EndOfGameModeEnum.GameFinishedInUnlimitedTimeMode : EndOfGameModeEnum.GameFinishedInUnlimitedFlipMode, baseXP, trueXP, -1f, currentDeckLevelPreviousGainInCoins, totalCoinGain4Token, transacCoinGain4TokenResult, nbWood, nbGold);
        }

    }

    /// <summary>
    /// End sequence: the view animation, then the UI's end coroutine. The remaining true unic is
    /// highlighted, false and temporary false unics are revealed 0.3 s apart, and the true unic is
    /// crushed. SingleOrDefault throws if more than one shape is still TrueUnic.
    /// </summary>
    private IEnumerator DoWaitAnimationHasReachedEndOfGame()
    {
        _gameView.PlayEndOfGameAnimation();
        
        yield return StartCoroutine(_gameUI.DoOnGameControllerHasReachedEndOfGame());

        List<ShapeController> shapeControllers = _patchworkController.GetShapeControllers();
        
        ShapeController lastUnicNotFound = shapeControllers.SingleOrDefault(e => e.Uniqueness == UniquenessEnum.TrueUnic);

        if (lastUnicNotFound != null) lastUnicNotFound.StartUnicShowEffect();
        
        yield return  new WaitForSeconds(1f); 
        
        foreach (ShapeController shape in shapeControllers)
        {
            if (shape.Uniqueness == UniquenessEnum.FalseUnic || shape.Uniqueness == UniquenessEnum.FlippedToGenerateFalseUnic || shape.Uniqueness == UniquenessEnum.TemporaryFalseUnic || shape.Uniqueness == UniquenessEnum.FlippedToGenerateTemporaryFalseUnic)
            {
                shape.FlipFalseUnicSpoiled();
                
                yield return new WaitForSeconds(0.3f);
            }
            else if (shape.Uniqueness == UniquenessEnum.Doublon)
            {
                DebugHelper.Log("ERROR !! SOMETHING WEIRD HAPPENED WE REACHED THE ENd OF THE GAME BUT THERE ARE SOMe DUOBLON LEFT ??????");
            }
        }

        if (lastUnicNotFound != null)
        {
            yield return  new WaitForSeconds(.6f);
            lastUnicNotFound.StopUnicShowEffect();
            yield return  new WaitForSeconds(.3f);
            _soundManager.PlayCrushSound();
            lastUnicNotFound.FlipTrueUnicSpoiled();

            // A unic crushed here counts as a rush miss only when the rush was active.
            if (HasReachedUnicRushMode) UnicRushMissedCounter++;
            
            yield return  new WaitForSeconds(.3f);
        }

        AnalyticsManager.LogLevelCompleteEvent();
    }
    
    /// <summary>
    /// The flag is set first so the threshold checks on other paths return false while the
    /// transition animates. Hints and temporary false unics are cleared before the board switches
    /// to rush mode.
    /// </summary>
    private IEnumerator DoHasReachedUnicRush()
    {
        DebugHelper.Log("!!!!!!!!!!!!!!!UNIC RUSH!!!!!!!!!!!!!!!!!!!!!!! Nb DOUBLON LEFT :" + _patchworkController.GetNumberOfDoublonOrTemporaryFalseLeft());

        HasReachedUnicRushMode = true;

        StartCoroutine(_gameUI.DoOnGameControllerHasReachedUnicRush(1f));
        
        _patchworkController.RemoveHint();
        _patchworkController.RemoveStarterHint(_starterHintCounter <= 1);
        _patchworkController.ClearAnyTemporaryFalseUnic();

        yield return StartCoroutine(DoWaitAnimationHasReachedUnicRush());

        UnicRushFoundCounter = 0;
        // Shrinked is the threshold minus the doublons left, so the index always equals the
        // doublons left. With threshold 5 and 3 left, 2 slots are lost and the index is 3.
        UnicRushShrinkedByErrorCounter = ScriptableObjectsManager.Settings.NbDoublonLeftToTriggerUnicRush - _patchworkController.GetNumberOfDoublonOrTemporaryFalseLeft();
        
        CurrentUnicRushIndex = ScriptableObjectsManager.Settings.NbDoublonLeftToTriggerUnicRush - UnicRushShrinkedByErrorCounter;
        UnicRushMissedCounter = 0;

        float totalDuration = 0;
        var markerDurations = new List<float>();

        // Markers are running totals of the table entries below the index, and the current slot's
        // entry is added last. A table of [4,3,2,2] at index 3 gives markers 4,7,9 and a total of
        // 11. The table needs at least index + 1 entries.
        for (int i = 0; i < CurrentUnicRushIndex; i++)
        {
            var timerIndexValue = _nbDeckItems < 3 ? ScriptableObjectsManager.GameConfig.UnicRush_IndexToTimer_Soft[i] : ScriptableObjectsManager.GameConfig.UnicRush_IndexToTimer[i];
            
            totalDuration += timerIndexValue;
            markerDurations.Add(totalDuration);
        }

        var currentUnicDuration = _nbDeckItems < 3 ? ScriptableObjectsManager.GameConfig.UnicRush_IndexToTimer_Soft[CurrentUnicRushIndex] : ScriptableObjectsManager.GameConfig.UnicRush_IndexToTimer[CurrentUnicRushIndex]; 
        totalDuration += currentUnicDuration;

        DebugHelper.Log("--- UnicRush will last for "+ totalDuration +" sec");
        
        _gameUI.SetupUnicRushTimer(totalDuration, markerDurations, currentUnicDuration);
    }

    /// <summary>
    /// Switches the view, then waits 1.2 s and one frame so the switch can play before the rush
    /// timer is set.
    /// </summary>
    private IEnumerator DoWaitAnimationHasReachedUnicRush()
    {
        _gameView.SwitchToUnicRush();

        yield return new WaitForSeconds(1.2f);

        yield return null;
    }

    /// <summary>
    /// The clicked shape's pair becomes a false unic, and the clicked shape flips to produce it.
    /// This lowers the doublons left, so callers check the rush threshold afterwards.
    /// </summary>
    private void AddFalseUnic(ShapeController errorShapeController)
    {
        if (_starterHintCounter > 0) _starterHintCounter--;

        errorShapeController.Doublon.SetAsFalseUnic();
        errorShapeController.FlipToGenerateFalseUnic();
        
        _soundManager.PlayFalseUnicSound();
        
        _gameUI.OnGameControllerHasGeneratedANewFalseUnic();
    }

    /// <summary>
    /// The UI is told first, then the camera resets over 1.2 s, and after 0.4 s the current unic is
    /// highlighted.
    /// </summary>
    private IEnumerator DoWillHaveToSpoilTrueUnic()
    {
        _gameUI.OnGameControllerWillHaveToSpoilTrueUnic();

        yield return StartCoroutine(DoDisplayUnic());
    }

    private IEnumerator DoDisplayUnic()
    {
        _gameView.MoveCameraToInitialPosition(1.2f);

        yield return  new WaitForSeconds(.4f);
		
		ShapeController unicShapeController = _patchworkController.GetUnicShape();
		
		unicShapeController.StartUnicShowEffect();
    }
    
    private IEnumerator DoWillHaveToSkipTrueUnic()
    {
        _gameUI.OnGameControllerWillHaveToSkipTrueUnic();
        
        yield return StartCoroutine(DoDisplayUnic());
    }

    /// <summary>
    /// Ends the current unic as spoiled or skipped, uses up skippers and promotes the next unic.
    /// Spoiling always uses the default skipper count. A skip in UnlimitedFlip uses its own count.
    /// </summary>
    private void SkipUnic(bool isSpoiled)
    {
		ShapeController unicShapeController = _patchworkController.GetUnicShape();
	
        unicShapeController.StopUnicShowEffect();

        _gameView.DoSkipAnimation();

        int nbSkipper = ScriptableObjectsManager.Settings.NbSkipperConsumedDefault;
        
        if(isSpoiled) unicShapeController.FlipTrueUnicSpoiled();
        else
        {
            unicShapeController.FlipTrueUnicSkipped();

            if (CurrentGameMode == GameModeEnum.UnlimitedFlip) nbSkipper = ScriptableObjectsManager.Settings.NbSkipperConsumedUnlimitedFlip;
        }

        _soundManager.PlaySkipSound();
        
        UserDataManager.GameCompletion.SkipperStock.ConsumeSkippers(nbSkipper);

        // In Normal mode any stored malus is dropped so the next timer starts full.
        if(CurrentGameMode == GameModeEnum.Normal) _timeMolusController.ClearPreviousMalus();
        
        StartCoroutine(DoGenerateNewTrueUnic());
    }

    #endregion

    #region Inputs

    public void AttemptInputStartGameMode(GameModeEnum chosenGameMode)
    {
        StartCoroutine(DoWaitStartGame(chosenGameMode));
    }

    /// <summary>
    /// Handles a tap on a shape offered as the unic. A true unic counts as found. A false unic is
    /// spoiled, which can end the board. A temporary false unic reverts with its pair. Outside the
    /// rush a plain doublon becomes a false unic. Inside the rush it is spoiled as a missed unic.
    /// </summary>
    public void AttemptInputSelectUnicShape(ShapeController shapeController)
    {
        if (shapeController.IsTrueUnic)
        {
            StartCoroutine(DoHasFoundTrueUnic(shapeController));
        }
        else if (shapeController.IsFalseUnic)
        {
            // The clicked false unic flips as a doublon while its generating pair is spoiled.
            StartCoroutine(shapeController.DoFlipDoublon());

            shapeController.Doublon.FlipFalseUnicSpoiled();
            
            if (CheckIfHasJustFoundAllShapes())
            {
                DebugHelper.Log("---- the false unic was the last shape of the board");
                _gameUI.StopListeningToUserInput();
                StartCoroutine(DoHasReachedEndOfGame());
            }
        }
        else if (shapeController.IsTemporaryFalseUnic)
        {
            shapeController.SetBackAsDoublon();
            shapeController.Doublon.FlipTemporaryFalseGeneratorBackToDoublon();
        }
        else if (HasReachedUnicRushMode == false)
        {
            AddFalseUnic(shapeController);
            
            if (CheckIfHasJustReachedUnicRush())
            {
                _gameUI.StopListeningToUserInput();
                StartCoroutine(DoHasReachedUnicRush());
            }
        }
        else
        {
            _soundManager.PlaySpoilSound();
            
            // Inside the rush a wrong pick is recorded as a spoiled true unic and counted as
            // missed. That is why the end-of-game spoil count is expected to be at least the miss
            // count.
            shapeController.FlipTrueUnicSpoiled();
            StartCoroutine(shapeController.Doublon.DoFlipDoublon());
            
            UnicRushMissedCounter++;
        }
    }

    /// <summary>
    /// Two selected shapes form a match only when the second is the first one's registered Doublon.
    /// A match flips both and then refills the timer: a percentage in Normal, added seconds in
    /// UnlimitedFlip, nothing in UnlimitedTime. A mismatch is handled shape by shape, as below.
    /// </summary>
    public void AttemptInputSelectMatchingShape(ShapeController firstShape, ShapeController secondShape)
    {
        if (firstShape.Doublon == secondShape)
        {
            if (_starterHintCounter > 0) _starterHintCounter--;
            
            StartCoroutine(firstShape.DoFlipDoublon());
            StartCoroutine(firstShape.Doublon.DoFlipDoublon());
            
            _soundManager.PlayFlipSound();
            
            if (CheckIfHasJustReachedUnicRush())
            {
                _gameUI.StopListeningToUserInput();
                StartCoroutine(DoHasReachedUnicRush());
            }
            else
            {
                if(CurrentGameMode == GameModeEnum.Normal) _gameUI.OnGameControllerRefillTimer(ScriptableObjectsManager.GameConfig.TimerPercentRefillOnFlip_Normal);
                else if (CurrentGameMode == GameModeEnum.UnlimitedFlip)
                {
                    _gameUI.OnGameControllerAddTimeToTimer(ScriptableObjectsManager.GameConfig.GetUnlimitedFlipAddDurationOnFlip(UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.NbFlipPerUnic));
                }
            }
        }
        else
        {
            _soundManager.PlaySpoilSound();
            
            // On a mismatch each shape is judged on its own. A false or temporary false unic is
            // spoiled with its pair, and a plain doublon becomes a new false unic. A true unic
            // among them starts the spoil sequence, and only then is the rush check skipped.
            bool hasFoundTrueUnic = false;
            
            if (firstShape.IsTrueUnic) hasFoundTrueUnic = true;
            else if (firstShape.IsFalseUnic)
            {
                firstShape.Doublon.FlipFalseUnicSpoiled();
                firstShape.FlipFalseUnicSpoiled();
            }
            else if (firstShape.IsTemporaryFalseUnic)
            {
                firstShape.Doublon.FlipFalseUnicSpoiled();
                firstShape.FlipFalseUnicSpoiled();
            }
            else AddFalseUnic(firstShape);
            
            if(secondShape.IsTrueUnic) hasFoundTrueUnic = true;
            else if (secondShape.IsFalseUnic)
            {
                secondShape.Doublon.FlipFalseUnicSpoiled();
                secondShape.FlipFalseUnicSpoiled();
            }
            else if (secondShape.IsTemporaryFalseUnic)
            {
                secondShape.Doublon.FlipFalseUnicSpoiled();
                secondShape.FlipFalseUnicSpoiled();
            }
            else AddFalseUnic(secondShape);
            
            if (hasFoundTrueUnic)
            {
                StartCoroutine(DoWillHaveToSpoilTrueUnic());
            }
            else if(CheckIfHasJustReachedUnicRush())
            {
                _gameUI.StopListeningToUserInput();
                StartCoroutine(DoHasReachedUnicRush());
            }
        }
    }

    /// <summary>
    /// The skip takes two calls: this one only shows the unic through DoDisplayUnic, and
    /// AttemptInputSkipTrueUnic carries it out.
    /// </summary>
    public void AttemptInputWillHaveToSkipTrueUnic()
    {
        StartCoroutine(DoWillHaveToSkipTrueUnic());
    }

    public void AttemptInputSkipTrueUnic(bool isSpoiled = false)
    {
        SkipUnic(isSpoiled);
    }

    /// <summary>
    /// Input is not stopped here. The end-of-game guard makes later requests exit.
    /// </summary>
    public void AttemptInputTimeIsOver()
    {
        //STOP SOUNDS
        if (HasReachedUnicRushMode) _soundManager.FadeOutUnicRushPadSound(ScriptableObjectsManager.Audio.UnicRushPadFadeOutDuration);
		
        DebugHelper.Log("-------------TIME IS OVER----------------");

        StartCoroutine(DoHasReachedEndOfGame());
    }
    
    /// <summary>
    /// Called each time a hidden rush slot runs out. The current unic is crushed if found, missed
    /// and shrinked together have not gone above the threshold minus the index. With threshold 5,
    /// shrinked 2 and index 3, none found gives 2 &lt;= 2, so it is crushed. Once the index reaches
    /// 0, later calls do nothing.
    /// </summary>
    public void AttemptInputHiddenUnicRushTimerHasReachedEnd()
    {
        DebugHelper.Log($"UNIC RUSH TIMER. FOUND: {UnicRushFoundCounter}. SHRINKED By ERROR : {UnicRushShrinkedByErrorCounter} .MISSED: {UnicRushMissedCounter}CurrentUnicRushIndex:{CurrentUnicRushIndex}");

        if (CurrentUnicRushIndex > 0)
        {
            if (UnicRushMissedCounter + UnicRushShrinkedByErrorCounter + UnicRushFoundCounter <= ScriptableObjectsManager.Settings.NbDoublonLeftToTriggerUnicRush - CurrentUnicRushIndex)
            {
                DebugHelper.Log("WE CRUSH");

                ShapeController unicShapeController = _patchworkController.GetUnicShape();
				
                _gameView.UnicRushTimerHasReachedEnd();
                _soundManager.PlayCrushSound();
                _gameUI.OnGameControllerSilentlyDeactivatingShape(unicShapeController);

                unicShapeController.FlipTrueUnicSpoiled();
                
                UnicRushMissedCounter++;

                StartCoroutine(DoGenerateNewTrueUnic());
            }

            // The index moves to the next slot whether or not a crush happened, and the pad sound
            // and hidden timer are restarted for it.
            CurrentUnicRushIndex--;
            
            _soundManager.FadeOutUnicRushPadSound(.5f);
            
            _soundManager.PlayUnicRushPadSound(CurrentUnicRushIndex);

            _gameUI.OnGameControllerRestartUnicRushHiddenTimer(_nbDeckItems < 3 ? ScriptableObjectsManager.GameConfig.UnicRush_IndexToTimer_Soft[CurrentUnicRushIndex] : ScriptableObjectsManager.GameConfig.UnicRush_IndexToTimer[CurrentUnicRushIndex]);
        }
    }

    /// <summary>
    /// The unic bomb counts as a found unic with forced clearing, so it gives no time bonus and
    /// drops the Normal malus.
    /// </summary>
    public void AttemptInputUnicBomb()
    {
        ShapeController unicShapeController = _patchworkController.GetUnicShape();

        _gameUI.OnGameControllerSilentlyDeactivatingShape(unicShapeController);

        StartCoroutine(DoHasFoundTrueUnic(unicShapeController, true));
    }
    
    /// <summary>
    /// A requested hint first removes any starter hint, then shows its own at the configured
    /// precision.
    /// </summary>
    public void AttemptInputHint()
    {
        _patchworkController.RemoveStarterHint(_starterHintCounter <= 1);
        _patchworkController.DisplayHint(ScriptableObjectsManager.GameConfig.HintCenter_Precision_InUnit);
		
        _soundManager.PlayHintSound();
    }
    
    /// <summary>
    /// Stops the music and starts the rush pad at the threshold index, which matches the index when
    /// no slot was lost to errors.
    /// </summary>
    public void AttemptInputValidateUnicRush()
    {
		//Stop les sons et envoi le pad Unic Rush
		
		_soundManager.StopMusic();
        _soundManager.PlayUnicRushPadSound(ScriptableObjectsManager.Settings.NbDoublonLeftToTriggerUnicRush);
        
    }

    /// <summary>
    /// When the temporary flip timer ends, a random doublon's pair becomes a temporary false unic.
    /// If none is available, the timer is not resumed.
    /// </summary>
    public void AttemptInputWaitingForNextTemporaryFlipHasReachedEnd()
    {
        ShapeController newTemporaryFalseUnicShapeController = _patchworkController.GetRandomNextAvailableDoublonShape();

        if (newTemporaryFalseUnicShapeController != null)
        {
            _gameUI.OnGameControllerSilentlyDeactivatingShape(newTemporaryFalseUnicShapeController);
            newTemporaryFalseUnicShapeController.Doublon.SetAsTemporaryFalseUnic();
            StartCoroutine(newTemporaryFalseUnicShapeController.FlipToGenerateTemporaryFalseUnic());
            _soundManager.PlayTemporaryFlipAppearSound();
            _gameUI.OnGameControllerRequestResumeTemporaryFlipTimer();
        }
    }

    /// <summary>
    /// When the spoil timer ends, a temporary false unic generator that is still flipped becomes a
    /// real false unic, which can trigger the rush. The temporary flip timer resumes only outside
    /// the rush.
    /// </summary>
    public void AttemptInputWaitingForSpoilingHasReachedEnd()
    {
        ShapeController temporaryFalseUnicGeneratingShapeController = _patchworkController.GetAnyFlippedToGenerateTemporaryFalseUnic();

        if (temporaryFalseUnicGeneratingShapeController != null && !HasReachedUnicRushMode)
        {
            AddFalseUnic(temporaryFalseUnicGeneratingShapeController);

            if (CheckIfHasJustReachedUnicRush())
            {
                DebugHelper.Log("---- and it will trigger the UNIC RUSH");
                _gameUI.StopListeningToUserInput();
                StartCoroutine(DoHasReachedUnicRush());
            }
        }
        
        if (!HasReachedUnicRushMode)
        {
            _gameUI.OnGameControllerRequestResumeTemporaryFlipTimer();
        }
    }
    
    /// <summary>
    /// Tutorial demo of a mistake: the dot taps the same doublon twice, and the UI gets the same
    /// shape selected twice. Assumes at least one doublon is available.
    /// </summary>
    public IEnumerator DoAttemptInputStartMistakeDemonstration()
    {
        ShapeController doublonShapeController = _patchworkController.GetNextAvailableDoublonShape();
        
        _patchworkController.TutorialDotAppearAndMoveTo(doublonShapeController);
        
        yield return  new WaitForSeconds(1.5f);
        
        _patchworkController.TutorialDotTouch();
		
        yield return  new WaitForSeconds(.5f);
        
        _gameUI.OnGameControllerForceSelectedShape(doublonShapeController);
        
        yield return  new WaitForSeconds(.4f);
        
        _patchworkController.TutorialDotTouch();
		
        yield return  new WaitForSeconds(.5f);
        
        _gameUI.OnGameControllerForceSelectedShape(doublonShapeController);
        
        yield return  new WaitForSeconds(.5f);
        
        _patchworkController.TutorialDotDisappear();
    }
    
    /// <summary>
    /// Tutorial demo of a correct flip: the dot selects a doublon, moves to its pair and selects
    /// it. Assumes at least one doublon is available.
    /// </summary>
    public IEnumerator DoAttemptInputStartFlipDemonstration()
    {
        ShapeController doublonShapeController = _patchworkController.GetNextAvailableDoublonShape();
        
        _patchworkController.TutorialDotAppearAndMoveTo(doublonShapeController);
		
        yield return new WaitForSeconds(1.5f);
		
        _patchworkController.TutorialDotTouch();
		
        yield return  new WaitForSeconds(.5f);
		
        _gameUI.OnGameControllerForceSelectedShape(doublonShapeController);
        
        yield return  new WaitForSeconds(1.5f);

        _patchworkController.TutorialDotMoveAndTouchAt(doublonShapeController.Doublon);
		
        yield return  new WaitForSeconds(2f);
		
        _gameUI.OnGameControllerForceSelectedShape(doublonShapeController.Doublon);

        yield return  new WaitForSeconds(.5f);
        
        _patchworkController.TutorialDotDisappear();
    }
    
    public void AttemptZoomCamera(float offset, float speed)
    {
        _gameView.ZoomCamera(offset, speed);
    }
    
    /// <summary>
    /// Returns the view's pan result unchanged.
    /// </summary>
    public bool AttemptPanCamera(Vector3 newPosition, Vector3 lastPosition)
    {
        return _gameView.PanCamera(newPosition, lastPosition);
    }

    public void RepanCameraInsideBounds()
    {
        _gameView.RepanCameraInsideBounds();
    }

    public void AttemptResetCamera()
    {
       _gameView.ResetCamera();
    }

    #endregion

}
