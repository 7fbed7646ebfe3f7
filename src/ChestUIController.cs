/*
 * A wood or gold chest of the menu: its content out of its size, the countdown until it is
 * ready, a ready mark, and a punch when virtual money flows out of it or into it.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// The chest is both an origin and a destination of money flows, and both positions are the chest's
/// own position.
/// </summary>
public class ChestUIController : MonoBehaviour, IVirtualMoneyFlowOrigin, IVirtualMoneyFlowDestination
{
    [SerializeField] private VirtualMoneyTypeEnum _virtualMoneyType;
    [SerializeField] private Transform _chestTransform;
    [SerializeField] private TextMeshProUGUI _contentText;
    [SerializeField] private TextMeshProUGUI _timeLeftText;
    [SerializeField] private GameObject _readyIndicator;

    public Vector3 FlowOriginPosition => _chestTransform.position;

    public Vector3 FlowDestinationPosition => _chestTransform.position;

    public void RefreshView()
    {
        ChestCollection chests = UserDataManager.GameCompletion.ChestCollection;
        // This shows content over size. For example, 3 of 10 reads "3/10".
        _contentText.text = string.Format("{0}/{1}", chests.ChestContent(_virtualMoneyType), chests.ChestSize(_virtualMoneyType));
        RefreshTimeBasedView();
    }

    public void RefreshTimeBasedView()
    {
        ChestCollection chests = UserDataManager.GameCompletion.ChestCollection;
        // The ready mark needs the chest to be both non-empty and ready, so an empty chest never
        // shows it.
        bool isReady = !chests.IsChestEmpty(_virtualMoneyType) && chests.IsChestReady(_virtualMoneyType);
        _readyIndicator.SetActive(isReady);

        float secondsLeft = chests.NbSecondsLeftOnChest(_virtualMoneyType);
        // The countdown shows only while seconds remain and the chest is not ready. Otherwise the
        // text is cleared.
        if (secondsLeft > 0f && !isReady)
        {
            // Seconds are rounded up, so 3725.2 becomes 3726 and shows "01:02:06". Hours come from
            // TotalHours cast to int, so 25 hours shows "25" and not "01".
            TimeSpan timeLeft = TimeSpan.FromSeconds(Mathf.CeilToInt(secondsLeft));
            _timeLeftText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
        }
        else
        {
            _timeLeftText.text = string.Empty;
        }
    }

    public void AlertRefuseInputWhenEmpty()
    {
        _chestTransform.DOKill();
        // Resetting the rotation before the 10-degree Z punch keeps an interrupted shake from
        // leaving the chest tilted.
        _chestTransform.localRotation = Quaternion.Euler(Vector3.zero);
        _chestTransform.DOPunchRotation(new Vector3(0, 0, 10), 0.4f, 10, 1);
    }

    /// <summary>
    /// offsetValue is not used. The content text is refreshed at once, as the punch starts.
    /// </summary>
    public void PlayFlowOriginAnimation(int offsetValue, float duration)
    {
        _chestTransform.DOKill();
        _chestTransform.localScale = Vector3.one;
        _chestTransform.DOPunchScale(Vector3.one * 0.2f, duration);
        RefreshView();
    }

    public void PlayFlowDestinationAnimation(int offsetValue, float duration)
    {
        _chestTransform.DOKill();
        _chestTransform.localScale = Vector3.one;
        _chestTransform.DOPunchScale(Vector3.one * 0.2f, duration);
        RefreshView();
    }
}
