/*
 * Keeps a flip count and shows it as a number or, when the count is -1, as an infinity image.
 * Setup must run first because it sets the count and enables flips. ConsumeFlip and
 * RefillFlipBunch then change the count and redraw it through UpdateCounter. The two coroutines
 * play warning animations and only run when started with StartCoroutine.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FlipPanelUIController : MonoBehaviour
{
    #region MEMBERS

    [SerializeField] Transform _flipIconTransform;
    [SerializeField] TextMeshProUGUI _nbAvailableFlipText;
    /// <summary>
    /// -1 means unlimited flips; any other value is the number of flips left.
    /// </summary>
    int _nbAvailableFlip;
    [SerializeField] Image _infinityImage;
    /// <summary>
    /// False until Setup runs and false again after DisableFlip; HasAvailableFlip is false in both
    /// cases.
    /// </summary>
    bool _flipAreEnabled = false;

    #endregion //MEMBERS

    #region METHODS

    public void Setup(int numberOfAvailableFlip)
    {
        _nbAvailableFlip = numberOfAvailableFlip;
        _flipAreEnabled = true;

        // -1 switches to unlimited mode: the number is hidden and the infinity image is shown.
        if (numberOfAvailableFlip != -1)
        {
            _nbAvailableFlipText.text = _nbAvailableFlip.ToString();
            _nbAvailableFlipText.gameObject.SetActive(true);
            _infinityImage.gameObject.SetActive(false);
        }
        else
        {
            _nbAvailableFlipText.gameObject.SetActive(false);
            _infinityImage.gameObject.SetActive(true);
        }
    }

    public bool HasAvailableFlip
    {
        get
        {
            // True for a positive count or -1, but only while flips are enabled; a count of 0
            // gives false.
            return _flipAreEnabled && (_nbAvailableFlip > 0 || _nbAvailableFlip == -1);
        }
    }

    public void ConsumeFlip()
    {
        // A count of 3 becomes 2, while -1 stays -1.
        if (_nbAvailableFlip != -1)
        {
            --_nbAvailableFlip;
            UpdateCounter();
        }
    }

    public void RefillFlipBunch()
    {
        // The bunch size comes from the shared game config; for example, 0 plus a bunch of 5 shows
        // 5.
        _nbAvailableFlip += ScriptableObjectsManager.GameConfig.NbFlipPerFlipBunch;
        UpdateCounter();
    }

    public IEnumerator DoAlertNoFlipAvailable()
    {
        // Stops the running punch and resets scales so the alert starts from rest.
        _nbAvailableFlipText.transform.DOKill();
        _nbAvailableFlipText.transform.localScale = Vector3.one;
        _flipIconTransform.localScale = Vector3.one;

        yield return new WaitForSeconds(0.3f);
        // Two yoyo loops of 0.5 seconds fade to the disabled colour and back in one second.
        _nbAvailableFlipText.DOColor(ScriptableObjectsManager.Settings.Color_BoosterItem_BG_Disabled, 0.5f).SetEase(Ease.OutExpo).SetLoops(2, LoopType.Yoyo);
        _flipIconTransform.GetComponent<Image>().DOColor(ScriptableObjectsManager.Settings.Color_BoosterItem_BG_Disabled, 0.5f).SetEase(Ease.OutExpo).SetLoops(2, LoopType.Yoyo);
        // The coroutine ends when the 0.8-second punch on the icon finishes.
        yield return _flipIconTransform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.0f), 0.8f).WaitForCompletion();
    }

    public void DisableFlip()
    {
        _flipAreEnabled = false;
    }

    public IEnumerator DoAlertUnlimitedFlipMode(float delay = .5f)
    {
        yield return new WaitForSeconds(delay);
        // Earlier tweens are killed and scales reset before the number is swapped for the infinity
        // image.
        _nbAvailableFlipText.transform.DOKill();
        _nbAvailableFlipText.transform.localScale = Vector3.one;
        _nbAvailableFlipText.gameObject.SetActive(false);
        _infinityImage.transform.DOKill();
        _infinityImage.transform.localScale = Vector3.one;
        _infinityImage.gameObject.SetActive(true);
        _infinityImage.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.0f), 0.8f);
        _flipIconTransform.DOKill();
        _flipIconTransform.localScale = Vector3.one;
        yield return _flipIconTransform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.0f), 0.8f).WaitForCompletion();
    }

    void UpdateCounter()
    {
        // Killing the last punch first keeps quick updates from stacking their scale changes.
        _nbAvailableFlipText.transform.DOKill();
        _nbAvailableFlipText.transform.localScale = Vector3.one;
        _nbAvailableFlipText.text = _nbAvailableFlip.ToString();
        _nbAvailableFlipText.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.0f), 0.8f);
    }

    #endregion //METHODS
}
