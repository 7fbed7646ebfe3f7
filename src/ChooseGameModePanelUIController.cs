/*
 * Builds a pop-up that shows the current deck level's picture, game count, XP gauge and hard-mode
 * marker, set once in Awake, and slides it in and out through the DoDisplayPanel and DoHidePanel
 * coroutines. While the panel is shown, RefreshView asks the two unlimited-mode buttons whether
 * either is active. It then starts or stops a one-second loop that updates the token countdown and
 * calls RefreshView again. The _monitorUnlimitedGameMode flag is shared by that loop and
 * RefreshView, so the loop stops itself once neither button reports true, and hiding the panel
 * stops it too.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChooseGameModePanelUIController : MonoBehaviour {

  [SerializeField] Transform              _panelTransform      = null;
  [SerializeField] UnlimitedGameModeButtonUIController    _unlimitedTimeButton = null;
  [SerializeField] UnlimitedGameModeButtonUIController    _unlimitedFlipButton = null;
  [SerializeField] Image                  _levelImage          = null;
  [SerializeField] TextMeshProUGUI        _gameCounterText     = null;
  [SerializeField] Image                  _gaugeImage = null;
  [SerializeField] TextMeshProUGUI        _percentText = null;
  [SerializeField] TextMeshProUGUI        _tipNoRewardText = null;
  [SerializeField] GameObject             _hardMode = null;


  GameModeEnum _gameMode;
  
  CanvasGroup  _modePanelCanvasGroup;
  float _offsetYOutOfScreen;
  float _initialPosY;

  Coroutine _monitorCoroutine;
  WaitForSeconds _waitMonitorInterval;
  bool _monitorUnlimitedGameMode;

  SoundManager _soundManager;


  void Awake () {
    _soundManager = GameObject.Find ("Global Controllers").GetComponent<SoundManager> ();

    _monitorUnlimitedGameMode = false;


    RectTransform panelRectTransform = _panelTransform as RectTransform;
    // This is a negative distance that puts the panel below the screen: half the screen height,
    // enlarged by the panel height against a 1920 reference. With a 1920-high screen and a
    // 960-high panel it is -960 * 1.5 = -1440.
    _offsetYOutOfScreen = -Screen.height/2f * (1f + panelRectTransform.rect.height/1920f);
    _panelTransform.position = new Vector3 (_panelTransform.position.x, _panelTransform.position.y + _offsetYOutOfScreen, _panelTransform.position.z);
    // This stored value is the hidden position. Showing tweens to _initialPosY - offset, the
    // authored spot, and hiding tweens to _initialPosY + offset, one more offset lower.
    _initialPosY = _panelTransform.position.y;

    // The level values are read only here, so later DoDisplayPanel calls keep showing the data as
    // it stood when Awake ran.
    _levelImage.sprite = ScriptableObjectsManager.SpriteLibrary.LevelSprites[UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.Index];
    // The counter is shown one above the stored value, so a NormalGameCounter of 4 displays "- 5".
    _gameCounterText.text = "- " + (UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.NormalGameCounter+1).ToString ();

    if (UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.HasGainAllXP) {
      _gaugeImage.color = ScriptableObjectsManager.Settings.Color_XPGauge_Max;
      _gaugeImage.transform.localScale = Vector3.one;

      _percentText.text = I2.Loc.ScriptLocalization.general.level_complete;
      if (UserDataManager.GameCompletion.LevelCollection.IsCurrentDeckPlatinium) {
        _tipNoRewardText.text = I2.Loc.ScriptLocalization.tip.platinium_level_reached;
        _tipNoRewardText.color = ScriptableObjectsManager.Settings.Color_XPGauge_Max;
      } else {
        _tipNoRewardText.text = string.Format(I2.Loc.ScriptLocalization.tip.level_complete_no_rewards, UserDataManager.NbFilledDeckItem);
      }
      _tipNoRewardText.gameObject.SetActive (true);   
    } else {
      _gaugeImage.color = ScriptableObjectsManager.Settings.Color_XPGauge;
      float prct = UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.XPProgressInPercent;
      // The progress value is a fraction where 1 is full, as in the complete case above. For 0.457
      // the bar's x scale is 0.457 and the text reads "45%", because Truncate drops the decimals.
      _gaugeImage.transform.localScale = new Vector3 (prct, 1f, 1f);
      _percentText.text = System.Math.Truncate(prct*100f) + "%";
      _tipNoRewardText.gameObject.SetActive (false);
    }


    _hardMode.SetActive (UserDataManager.GameCompletion.LevelCollection.CurrentDeckLevel.HasReachedHardMode);
  }
 

  IEnumerator MonitorUnlimitedGameMode () {

    // RefreshView, called at the end of each pass, may stop this same coroutine when no unlimited
    // mode is active.
    while (_monitorUnlimitedGameMode) {
      yield return _waitMonitorInterval;

      UserDataManager.GameCompletion.GameModeTokenCollection.UpdateNbSecondsLeft (false);

      RefreshView ();
    }
  }

  void StartMonitoringUnlimitedGameMode () {
    StopMonitoringUnlimitedGameMode ();

    _waitMonitorInterval = new WaitForSeconds (1f);
    _monitorUnlimitedGameMode = true;
    _monitorCoroutine = this.StartCoroutine (MonitorUnlimitedGameMode ());
  }
  void StopMonitoringUnlimitedGameMode () {
    _monitorUnlimitedGameMode = false;
    if (_monitorCoroutine != null) {
      this.StopCoroutine (_monitorCoroutine);
      _monitorCoroutine = null;
    }
  }

  void RefreshView () {
    // Each button is refreshed into its own variable before the OR, so the second one still
    // updates when the first returns true.
    bool unlimitedTimeGameModeState = _unlimitedTimeButton.RefreshView();
    bool unlimitedFlipGameModeState = _unlimitedFlipButton.RefreshView();

    bool anyUnlimitedGameModeAvailable = unlimitedTimeGameModeState || unlimitedFlipGameModeState;
    // Monitoring only changes on a change of state, so the calls from inside the loop do not
    // restart it every second.
    if (anyUnlimitedGameModeAvailable && !_monitorUnlimitedGameMode) {
      StartMonitoringUnlimitedGameMode ();
    } else if (!anyUnlimitedGameModeAvailable && _monitorUnlimitedGameMode) {
      StopMonitoringUnlimitedGameMode ();
    }    
  }



  public IEnumerator DoDisplayPanel (float delay=0) {

    UserDataManager.GameCompletion.GameModeTokenCollection.UpdateNbSecondsLeft (false);

    if (delay > 0) {
      yield return new WaitForSeconds (delay);
    }

    // The object is activated before RefreshView, because RefreshView may start a coroutine, which
    // Unity refuses on an inactive GameObject.
    this.gameObject.SetActive (true);

    _soundManager.PlayPopupAppearSound ();

    RefreshView ();

    // The running slide is killed without completing, so the new tween starts from wherever the
    // interrupted one left the panel.
    _panelTransform.DOKill (false);
    yield return _panelTransform.DOMoveY (_initialPosY - _offsetYOutOfScreen, 0.3f).SetEase (Ease.OutExpo).WaitForCompletion ();
  }
  public IEnumerator DoHidePanel () {
    _soundManager.PlayButtonSound ();

    StopMonitoringUnlimitedGameMode ();

    _panelTransform.DOKill (false);
    yield return _panelTransform.DOMoveY (_initialPosY + _offsetYOutOfScreen, 0.2f).SetEase (Ease.InExpo).WaitForCompletion ();

    this.gameObject.SetActive (false);
  }
}
