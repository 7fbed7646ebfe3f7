/*
 * Runs a confirmation pop-up that starts transparent and below the screen. When shown it fades its
 * CanvasGroup in and then slides up; when hidden it fades out while sliding down.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmQuitPanelUIController : MonoBehaviour {

  [SerializeField] Transform                _panelTransform= null;
  CanvasGroup _canvasGroup;
  float _offsetYOutOfScreen;
  float _initialPosY;

  SoundManager _soundManager;


  void Awake () {
    _soundManager = GameObject.Find ("Global Controllers").GetComponent<SoundManager> ();

    _canvasGroup = GetComponent<CanvasGroup> ();
    _canvasGroup.alpha = 0f;

    RectTransform panelRectTransform = _panelTransform as RectTransform;
    _offsetYOutOfScreen = -Screen.height/2f * (1f + panelRectTransform.rect.height/1920f);
    _panelTransform.position = new Vector3 (_panelTransform.position.x, _panelTransform.position.y + _offsetYOutOfScreen, _panelTransform.position.z);
    _initialPosY = _panelTransform.position.y;
  }


  public IEnumerator DoDisplayPanel () {

    this.gameObject.SetActive (true);

    // The fade waits 0.2 s, runs for 0.2 s and is awaited, so the sound and the slide begin about
    // 0.4 s after activation.
    yield return _canvasGroup.DOFade(1f, 0.2f).SetDelay (0.2f).WaitForCompletion ();

    _soundManager.PlayPopupAppearSound ();

    _panelTransform.DOKill (false);
    yield return _panelTransform.DOMoveY (_initialPosY - _offsetYOutOfScreen, 0.2f).SetEase (Ease.OutExpo).WaitForCompletion ();
  }
  public IEnumerator DoHidePanel () {
    // The fade-out is not awaited. It runs alongside the 0.2 s slide, and both end before
    // deactivation.
    _canvasGroup.DOFade(0f, 0.2f);

    _panelTransform.DOKill (false);
    yield return _panelTransform.DOMoveY (_initialPosY + _offsetYOutOfScreen, 0.2f).SetEase (Ease.InExpo).WaitForCompletion ();

    this.gameObject.SetActive (false);
  }
}
