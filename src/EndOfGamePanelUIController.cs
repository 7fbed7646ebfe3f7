/*
 * Runs the end-of-level results panel as a sequence of stages that taps move forward.
 * DoDisplayPanel is run as a coroutine with the level's results. It sets up the title, tip and
 * gauges for the game mode, then waits until AttemptSkip sets _continueToDisplayScore. After that
 * it slides the panel on screen and starts the coin, XP and wood/gold coroutines side by side,
 * waiting for all of them. SkippableState is the state shared by the display coroutine, the
 * OnEnable fade callback and AttemptSkip, and it decides what the next tap does. A tap during counting sets
 * the global DOTween.timeScale to 3, so the end of DoDisplayPanel and OnDisable put it back to 1.
 */
using System.Collections;

using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndOfGamePanelUIController : MonoBehaviour
{
    public enum ScoreRankEnum
    {
        NoRanking,
        Oops,
        WellDone,
        PrettyGood,
        Awesome,
        Perfect
    }


    /// <summary>
    /// Stages of tap handling in the order DoDisplayPanel reaches them; AttemptSkip acts on the
    /// current value.
    /// </summary>
    public enum SkippableStateEnum
    {
        NotSkippable,
        AcceptSkipToDisplayScore,
        AcceptSkipToAccelerateScore,
        AcceptSkipToClose
    }


    #region Properties

    /// <summary>
    /// NotSkippable is set between stages, so taps during a transition do nothing.
    /// </summary>
    public SkippableStateEnum SkippableState { get; private set; }

    #endregion

    #region Inspector

    [Header("Elements")]
    [SerializeField] private Transform _panelTransform;
    [SerializeField] private TextMeshProUGUI _coinCounterText;
    [SerializeField] private Image _coinCircularProgressImage;
    [SerializeField] private TextMeshProUGUI _titleText;
    [SerializeField] private TextMeshProUGUI _tipText;
    [SerializeField] private Image _normalGaugeImage;
    [SerializeField] private Image _goldGaugeImage;
    [SerializeField] private Transform _woodImageTransform;
    [SerializeField] private TextMeshProUGUI _woodCounterText;
    [SerializeField] private Transform _goldImageTransform;
    [SerializeField] private TextMeshProUGUI _goldCounterText;
    [SerializeField] private TextMeshProUGUI _tapToContinueText;
    [SerializeField] private Transform _coinFlowContainer;
    [SerializeField] private ParticleSystem _coinGainParticleSystem;

    #endregion

    #region Attributes

    private EndOfGameModeEnum _endOfGameMode;

    /// <summary>
    /// Negative distance that puts the panel below the screen; showing moves it up by minus this
    /// value.
    /// </summary>
    private float _offsetYOutOfScreen;
    private float _initialPosY;

    private SoundManager _soundManager;

    /// <summary>
    /// Polled each frame by DoDisplayPanel; only AttemptSkip sets it to true.
    /// </summary>
    private bool _continueToDisplayScore;
    /// <summary>
    /// Cached once in Awake; the ring's shader parameters (_Percent, _AreColorsSwapped, radii) are
    /// written on it throughout.
    /// </summary>
    private Material _coinCircularProgressMaterial;

    /// <summary>
    /// Kept so the endlessly looping title shake can be killed in Reset and OnDisable.
    /// </summary>
    private Sequence _titleTweenSequence;

    #endregion

    #region Monobehaviour Callbacks

    private void Awake()
    {
        _soundManager = GameObject.Find("Global Controllers").GetComponent<SoundManager>();

        // Example: Screen.height 1920 and a panel rect height of 960 give -(960) * (1 + 0.5) =
        // -1440.
        _offsetYOutOfScreen = -(Screen.height / 2f) * (1f + ((RectTransform)_panelTransform).rect.height / 1920f);

        _panelTransform.position = new Vector3(
            _panelTransform.position.x,
            _panelTransform.position.y + _offsetYOutOfScreen,
            _panelTransform.position.z);

        // This is the hidden position: DoHidePanel moves back to it, and showing targets
        // _initialPosY - _offsetYOutOfScreen.
        _initialPosY = _panelTransform.position.y;

        _coinCircularProgressMaterial = _coinCircularProgressImage.material;
    }

    private void OnEnable()
    {
        // Clears the gauges, texts, title loop and ring left over from a previous showing.
        Reset();

        // Each showing waits again for the tap that displays the score.
        SkippableState = SkippableStateEnum.NotSkippable;
        _continueToDisplayScore = false;

        _tapToContinueText.alpha = 0f;
        // Taps are ignored until the 0.5 s delay and the 1 s fade finish; the OnComplete then
        // opens the first stage.
        _tapToContinueText.DOFade(1f, 1f).SetDelay(0.5f)
            .OnComplete(() =>
            {
                SkippableState = SkippableStateEnum.AcceptSkipToDisplayScore;
            });
    }

    private void OnDisable()
    {
        ResetCoinCircularProgressMaterial();

        // DOTween.timeScale is global, so leaving it at 3 after a skip would speed up every other
        // tween in the game.
        DOTween.timeScale = 1f;

        if (_titleTweenSequence != null)
            _titleTweenSequence.Kill(false);
    }

    #endregion

    #region  Private methods

    /// <summary>
    /// Any value outside the listed cases leaves the title as an empty string.
    /// </summary>
    private string GetLocalizedTitleFromScore(ScoreRankEnum scoreRank)
    {
        string titleString = string.Empty;

        switch (scoreRank)
        {
            case ScoreRankEnum.NoRanking:
                titleString = ScriptLocalization.general.level_complete;
                break;
            case ScoreRankEnum.Oops:
                titleString = ScriptLocalization.general.score_oops;
                break;
            case ScoreRankEnum.WellDone:
                titleString = ScriptLocalization.general.score_welldone;
                break;
            case ScoreRankEnum.PrettyGood:
                titleString = ScriptLocalization.general.score_prettygood;
                break;
            case ScoreRankEnum.Awesome:
                titleString = ScriptLocalization.general.score_awesome;
                break;
            case ScoreRankEnum.Perfect:
                titleString = ScriptLocalization.general.score_perfect;
                break;
        }

        return titleString;
    }

    ///<remarks>
    /// totalXP == trueXPGain + boosterXPGain
    ///</remarks>
    public IEnumerator DoDisplayPanel(EndOfGameModeEnum endOfGameMode, float baseXP, float trueXPGain, float boosterXPGain, float currentLevelPreviousGainInCoins, float coinGain, int nbFullCoins, int nbWood, int nbGold)
    {
        // Unity coroutines only run on an active object, so the panel is activated before anything
        // waits.
        gameObject.SetActive(true);

        _endOfGameMode = endOfGameMode;

        ScoreRankEnum scoreRank = ScoreRankEnum.NoRanking;
        bool animateCoin = false;
        bool animateXP = false;

        if(_endOfGameMode == EndOfGameModeEnum.Normal)
        {
            animateCoin = true;

            // In Normal mode the rank counts booster XP, and the gauge is animated.
            scoreRank = CalculateScoreRank(baseXP, trueXPGain + boosterXPGain);
            animateXP = true;

            if(scoreRank == ScoreRankEnum.Oops)
            {
                _tipText.text = ScriptLocalization.tip.use_more_boosters;
                _tipText.gameObject.SetActive(true);
            }
            else
                _tipText.gameObject.SetActive(false);
        }
        else if(_endOfGameMode == EndOfGameModeEnum.UnlimitedTimeDoesNotGrantXP
            || _endOfGameMode == EndOfGameModeEnum.UnlimitedFlipDoesNotGrantXP)
        {
            animateCoin = true;

            // Unlimited modes rank on trueXPGain only and hide both gauges at zero scale. The tip
            // stays active as Reset left it.
            scoreRank = CalculateScoreRank(baseXP, trueXPGain);
            animateXP = false;

            _normalGaugeImage.transform.localScale = Vector3.zero;
            _goldGaugeImage.transform.localScale = Vector3.zero;

            string gameModeName = _endOfGameMode == EndOfGameModeEnum.UnlimitedTimeDoesNotGrantXP ?
                ScriptLocalization.general.unlimited_time_title :
                ScriptLocalization.general.unlimited_flip_title;

            _tipText.text = string.Format(ScriptLocalization.tip.gamemode_does_not_grantXP, gameModeName);
        }
        else if(_endOfGameMode == EndOfGameModeEnum.NbDeckItemDoesNotGrantXP)
        {
            // No coin ring animation and no rank; the tip is formatted with
            // UserDataManager.NbFilledDeckItem.
            animateCoin = false;

            scoreRank = ScoreRankEnum.NoRanking;
            animateXP = false;

            _normalGaugeImage.transform.localScale = Vector3.zero;
            _goldGaugeImage.transform.localScale = Vector3.zero;

            _tipText.text = string.Format(ScriptLocalization.tip.level_complete_no_rewards, UserDataManager.NbFilledDeckItem);
        }
        else if(_endOfGameMode == EndOfGameModeEnum.PlatiniumDoesNotGrantXP)
        {
            animateCoin = true;

            scoreRank = CalculateScoreRank(baseXP, trueXPGain + boosterXPGain);
            animateXP = false;

            _normalGaugeImage.transform.localScale = Vector3.zero;
            // The gold gauge is shown full at once and is not animated.
            _goldGaugeImage.transform.localScale = Vector3.one;

            _tipText.text = ScriptLocalization.tip.platinium_level_reached;
            _tipText.color = ScriptableObjectsManager.Settings.Color_XPGauge_Max;
        }

        // A mode matching none of the branches keeps NoRanking and runs neither the coin nor the
        // XP animation.
        _titleText.alpha = 0f;
        _tipText.alpha = 0f;

        // Waits one frame at a time until a tap in the AcceptSkipToDisplayScore stage.
        while(!_continueToDisplayScore)
            yield return null;

        _tapToContinueText.DOFade(0f, 1f);

        _soundManager.PlayPopupAppearSound();

        // Tween panel in
        yield return _panelTransform.DOMoveY(_initialPosY - _offsetYOutOfScreen, .3f).SetEase(Ease.OutExpo).WaitForCompletion();

        // Starting fill of the ring, and the share of the first coin that counts as already filled
        // in DoAnimateCoins.
        float truncatedCurrentLevelPreviousGainInCoins = MathHelper.TruncatedPart(currentLevelPreviousGainInCoins);

        // Reset coin progress material
        _coinCircularProgressMaterial.SetInt("_AreColorsSwapped", 0);
        _coinCircularProgressMaterial.SetFloat("_Percent", truncatedCurrentLevelPreviousGainInCoins);
        _coinCircularProgressMaterial.SetFloat("_InternalRadius", 0f);
        _coinCircularProgressMaterial.SetFloat("_ExternalRadius", 0f);

        // The ring's outer radius grows from 0 to 0.5 while the rest of the setup continues.
        _coinCircularProgressMaterial.DOFloat(0.5f, "_ExternalRadius", 0.3f).SetEase(Ease.InExpo);

        yield return new WaitForSeconds(0.5f);

        _titleText.text = GetLocalizedTitleFromScore(scoreRank);

        // False in Normal mode when the rank isn't Oops, because the tip object was deactivated.
        if (_tipText.isActiveAndEnabled)
            _tipText.DOFade(1f, 1f).SetDelay(1.2f);

        // StartCoroutine returns a Coroutine, which is a YieldInstruction, so these run in
        // parallel and are yielded on later to wait for them.
        YieldInstruction animateCoinCoroutine = null;
        if(animateCoin)
            animateCoinCoroutine = StartCoroutine(DoAnimateCoins(truncatedCurrentLevelPreviousGainInCoins, coinGain, nbFullCoins));

        YieldInstruction animateXPCoroutine = null;
        if(animateXP)
            animateXPCoroutine = StartCoroutine(DoAnimateXP(baseXP, trueXPGain, boosterXPGain));
        else
        {
            // Without the XP animation nothing else fades the title in, so it is done here, and
            // the counter shows nbFullCoins at once.
            _titleText.DOFade(1f, 1f).SetDelay(0.4f);
            _coinCounterText.text = nbFullCoins.ToString();
            _coinCounterText.alpha = 0f;
            _coinCounterText.DOFade(1f, .5f).SetDelay(0.3f);
        }

        YieldInstruction animateWoodAndGoldCoroutine = StartCoroutine(DoAnimateWoodAndGold(nbWood, nbGold));

        yield return new WaitForSeconds(0.3f);

        // Acceleration is only allowed 0.3 s after the animations start.
        SkippableState = SkippableStateEnum.AcceptSkipToAccelerateScore;

        if(animateCoinCoroutine != null)
            yield return animateCoinCoroutine;

        if(animateXPCoroutine != null)
            yield return animateXPCoroutine;

        yield return animateWoodAndGoldCoroutine;

        // Runs after all three animations finish, so the speed-up from a skip never carries into
        // the close stage.
        DOTween.timeScale = 1f;
        SkippableState = SkippableStateEnum.AcceptSkipToClose;
    }

    private IEnumerator DoAnimateCoins(float truncatedCurrentLevelPreviousGainInCoins, float coinGain, int nbFullCoins)
    {
        // With no coin gain the counter just shows "0" with a delayed scale-up.
        if(coinGain > 0f)
        {
            yield return new WaitForSeconds(0.5f);

            // Curve sampled at nbFullCoins, then split per unit of coinGain. Example: previous
            // 0.4, coinGain 2.3, nbFullCoins 2. The first coin fills only 0.6 of durationPerCoin,
            // the second a full one. The remaining 0.4 + 2.3 - 2 = 0.7 then fills in 0.7 of
            // durationPerCoin.
            float animationDuration = ScriptableObjectsManager.Settings.CoinAnimationDurationEndGame.Evaluate(nbFullCoins);
            float durationPerCoin = animationDuration / coinGain;

            for(int i = 0; i < nbFullCoins; i++)
            {
                float duration = durationPerCoin;
                if(i == 0)
                    duration *= (1f - truncatedCurrentLevelPreviousGainInCoins);

                yield return _coinCircularProgressMaterial.DOFloat(1f, "_Percent", duration).WaitForCompletion();

                PopCoinIntoCoinFlow();

                // Pitch rises with each coin. Example: increment 0.05, i = 2, timeScale 3 gives 1
                // + 0.3 = 1.3.
                float pitch = 1f + ScriptableObjectsManager.Audio.CoinGainPitchIncrement * i * DOTween.timeScale;
                _soundManager.PlayCoinGain(pitch);

                _coinGainParticleSystem.Play();

                // The ring colours swap after each full coin and _Percent restarts at 0, so the
                // next fill starts over.
                int swap = _coinCircularProgressMaterial.GetInt("_AreColorsSwapped");
                _coinCircularProgressMaterial.SetInt("_AreColorsSwapped", swap == 1 ? 0 : 1);
                _coinCircularProgressMaterial.SetFloat("_Percent", 0f);

                _coinCounterText.text = (i + 1).ToString();

                // Kills any running scale tween before the scale is reset, so two pops don't
                // fight.
                _coinCounterText.transform.DOKill();
                _coinCounterText.transform.localScale = Vector3.one;
                _coinCounterText.transform.DOScale(2f, .3f);
            }

            float remaining = truncatedCurrentLevelPreviousGainInCoins + coinGain - nbFullCoins;

            yield return _coinCircularProgressMaterial.DOFloat(remaining, "_Percent", durationPerCoin * remaining).WaitForCompletion();
        }
        else
        {
            _coinCounterText.text = "0";
            _coinCounterText.transform.DOKill();
            _coinCounterText.transform.localScale = Vector3.one;
            _coinCounterText.transform.DOScale(2f, .6f).SetDelay(0.4f);
        }
    }

    private IEnumerator DoAnimateXP(float baseXP, float trueXPGain, float boosterXPGain)
    {
        float animationDuration = ScriptableObjectsManager.Settings.XPAnimationDurationEndGame;

        yield return new WaitForSeconds(0.2f);

        // Full XP: the normal gauge fills in half the duration and the title shakes in. Then the
        // gold gauge is moved one sibling later, so it draws above, and fills in the other half.
        if(trueXPGain >= baseXP)
        {
            _normalGaugeImage.transform.localScale = new Vector3(0, 1f, 1f);
            yield return _normalGaugeImage.transform.DOScale(new Vector3(1f, 1f, 1f), animationDuration / 2f).WaitForCompletion();
            _titleText.DOFade(1f, .3f);
            _titleText.transform.DOShakeScale(1f, .2f, 10, 90f, true);
            yield return new WaitForSeconds(.7f);
            _goldGaugeImage.transform.SetSiblingIndex(_goldGaugeImage.transform.GetSiblingIndex() + 1);
            _goldGaugeImage.transform.localScale = new Vector3(0, 1f, 1f);
            yield return _goldGaugeImage.transform.DOScale(new Vector3(1f, 1f, 1f), animationDuration / 2f).WaitForCompletion();

            _titleTweenSequence = DOTween.Sequence();

            _titleTweenSequence.Append(_titleText.transform.DOShakeScale(1f, .2f, 10, 90f, true));
            _titleTweenSequence.AppendInterval(2f);

            // -1 loops forever: a shake followed by a 2 s pause. Only Reset and OnDisable stop it.
            _titleTweenSequence.SetLoops(-1);
        }
        else
        {
            _titleText.DOFade(1f, 1f).SetDelay(0.5f);

            // Example: baseXP 100, true 40, booster 20 gives normalPercent 0.4 and boosterPercent
            // 0.6. durationPerPct is D/0.6, so normal takes 2/3 D and booster D - 2/3 D = 1/3 D, D
            // in total. With no true and no booster XP, no tween is started.
            float normalPercent = trueXPGain / baseXP;
            float boosterPercent = boosterXPGain > 0f ? (trueXPGain + boosterXPGain) / baseXP : 0f;

            float durationPerPct = animationDuration / (boosterPercent > 0f ? boosterPercent : normalPercent);
            float normalDuration = normalPercent * durationPerPct;

            _normalGaugeImage.transform.localScale = new Vector3(0, 1f, 1f);
            if (normalPercent > 0f)
                yield return _normalGaugeImage.transform.DOScale(new Vector3(normalPercent, 1f, 1f), normalDuration).WaitForCompletion();

            if (boosterXPGain > 0f)
            {
                // The gold gauge starts at the normal gauge's width and grows from there.
                _goldGaugeImage.transform.localScale = new Vector3(normalPercent, 1f, 1f);
                float boosterDuration = boosterPercent * durationPerPct - normalDuration;
                if (boosterPercent > 0f)
                    yield return _goldGaugeImage.transform.DOScale(new Vector3(boosterPercent, 1f, 1f), boosterDuration).WaitForCompletion();
            }
        }
    }

    private IEnumerator DoAnimateWoodAndGold(int nbWood, int nbGold)
    {
        // Wood counts fully before gold starts, because each DoDisplayGain is yielded in turn.
        yield return new WaitForSeconds(0.2f);

        if (nbWood > 0)
            yield return DoDisplayGain(_woodCounterText, nbWood, _woodImageTransform);

        if (nbGold > 0)
            yield return DoDisplayGain(_goldCounterText, nbGold, _goldImageTransform);
    }

    ///<remarks>
    /// totalXP == trueXPGain + boosterXPGain
    ///</remarks>
    private ScoreRankEnum CalculateScoreRank(float baseXP, float totalXP)
    {
        ScoreRankEnum scoreEnum;

        // Strictly greater means Perfect. Equal XP gives a percent of 1, which goes through the
        // thresholds. Each threshold check is strict, so a percent exactly at a threshold falls to
        // the lower rank.
        if(totalXP > baseXP)
            scoreEnum = ScoreRankEnum.Perfect;
        else
        {
            float scorePercent = totalXP / baseXP;

            if(scorePercent > ScriptableObjectsManager.Settings.MinScorePercentForAwesomeRankTitle)
                scoreEnum = ScoreRankEnum.Awesome;
            else if(scorePercent > ScriptableObjectsManager.Settings.MinScorePercentForPrettyGoodRankTitle)
                scoreEnum = ScoreRankEnum.PrettyGood;
            else if(scorePercent > ScriptableObjectsManager.Settings.MinScorePercentForWelldoneRankTitle)
                scoreEnum = ScoreRankEnum.WellDone;
            else
                scoreEnum = ScoreRankEnum.Oops;

        }

        return scoreEnum;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Slides back to the hidden position. Deactivating the object then triggers OnDisable, which
    /// restores the time scale and kills the title loop.
    /// </summary>
    public IEnumerator DoHidePanel()
    {
        _soundManager.PlayButtonSound();

        // Tween panel out
        yield return _panelTransform.DOMoveY(_initialPosY, .3f).SetEase(Ease.InExpo).WaitForCompletion();

        gameObject.SetActive(false);
    }

    public void AttemptSkip()
    {
        // AcceptSkipToClose leaves the state unchanged and only resets the speed; closing the
        // panel isn't done here.
        switch(SkippableState)
        {
            case SkippableStateEnum.AcceptSkipToDisplayScore:

                DebugHelper.Log("AcceptSkipToDisplayScore => NOT Skippable");
                SkippableState = SkippableStateEnum.NotSkippable;

                _continueToDisplayScore = true;

                break;

            case SkippableStateEnum.AcceptSkipToAccelerateScore:

                DebugHelper.Log("AcceptSkipToAccelerateScore => NOT Skippable");
                SkippableState = SkippableStateEnum.NotSkippable;

                // Speeds up every DOTween tween, including those awaited with WaitForCompletion.
                // WaitForSeconds steps follow Unity's own time and stay unchanged.
                DOTween.timeScale = 3f;

                break;

            case SkippableStateEnum.AcceptSkipToClose:

                DOTween.timeScale = 1f;

                break;
        }
    }

    #endregion

    #region Helpers

    private IEnumerator DoDisplayGain(TextMeshProUGUI textField, float gain, Transform imageTransform)
    {
        // Gains above 10 count in steps of 2, the last step landing on the gain. Example: gain 12
        // shows +0, +2, ... +12 in 7 steps, about 0.7 s, and gain 13 shows +0, +2, ... +12, +13
        // in 8. Gain 5 shows +0 to +5 in 6 steps.
        int loopIncrement = 1;
        if (gain > 10f)
            loopIncrement = 2;

        for(int v = 0; v < gain + loopIncrement; v += loopIncrement)
        {
            textField.text = "+" + Mathf.Min(v, gain);

            textField.DOKill();
            // Two yoyo loops tint the text towards the colour and back to where it started.
            textField.DOColor(new Color(0.9098039f, 0.8901961f, 0.73333335f), 0.05f).SetLoops(2, LoopType.Yoyo);

            textField.transform.DOKill();
            textField.transform.localScale = Vector3.one;
            textField.transform.DOPunchScale(new Vector3(.2f, .2f, 0f), .1f, 10, 1f);

            imageTransform.DOKill();
            imageTransform.localScale = Vector3.one;
            imageTransform.DOPunchScale(new Vector3(.2f, .2f, 0f), .1f, 10, 1f);

            _soundManager.PlayGainSound(DOTween.timeScale);
                        
            // Uses Unity time, so the counting pace does not follow the DOTween speed-up from a
            // skip.
            yield return new WaitForSeconds(.1f);
        }
    }

    private void ResetCoinCircularProgressMaterial()
    {
        // Guarded because the material is only cached in Awake.
        if (_coinCircularProgressMaterial != null)
        {
            // Sets the inner radius to the current outer radius and clears the fill and colour
            // swap.
            _coinCircularProgressMaterial.SetFloat("_InternalRadius", _coinCircularProgressMaterial.GetFloat("_ExternalRadius"));
            _coinCircularProgressMaterial.SetFloat("_Percent", 0f);
            _coinCircularProgressMaterial.SetInt("_AreColorsSwapped", 0);
        }
    }

    private void PopCoinIntoCoinFlow()
    {
        GameObject coin = Instantiate(ScriptableObjectsManager.PrefabLibrary.EndGameCoinFlowPrefab, _coinFlowContainer);

        CanvasGroup coinCanvasGroup = coin.GetComponent<CanvasGroup>();

        // The coin fades and moves up over 1.3 s and grows to 3x over 1.5 s. The move's OnComplete
        // destroys it.
        coinCanvasGroup.DOFade(0f, 1.3f).SetEase(Ease.InOutSine);

        coin.transform.localScale = Vector3.zero;
        coin.transform.DOScale(3f, 1.5f).SetEase(Ease.OutCubic);
        coin.transform.DOBlendableMoveBy(new Vector3(0f, ScriptableObjectsManager.Settings.CoinPopMoveYOffsetEndGame, 0f), 1.3f).SetEase(Ease.InQuad)
            .OnComplete(() =>
            {
                Destroy(coin);
            });
    }

    /// <summary>
    /// Called from OnEnable. Unity also invokes a method with this name in the editor when the
    /// component is added or reset.
    /// </summary>
    private void Reset()
    {
        _normalGaugeImage.transform.DOKill();
        _normalGaugeImage.transform.localScale = new Vector3(0, 1f, 1f);

        _goldGaugeImage.transform.DOKill();
        _goldGaugeImage.transform.localScale = new Vector3(0, 1f, 1f);

        _tipText.gameObject.SetActive(true);
        _tipText.text = string.Empty;

        _titleText.text = string.Empty;

        _titleText.transform.DOKill();

        if (_titleTweenSequence != null)
            _titleTweenSequence.Kill(false);

        _coinCounterText.text = string.Empty;

        ResetCoinCircularProgressMaterial();
    }
    #endregion
}
