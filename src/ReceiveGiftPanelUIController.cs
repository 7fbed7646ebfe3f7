/*
 * Opens the player's awaiting gifts one after another, each in the panel made for its kind,
 * and passes their requests to animate the menu on.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ReceiveGiftPanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;
    [SerializeField] private GiftDefaultPanelUIController _giftDefaultPanelUIController;
    [SerializeField] private GiftLevelCompletedPanelUIController _giftLevelCompletedPanelUIController;
    [SerializeField] private GiftPatternPackPanelUIController _giftPatternPackPanelUIController;
    [SerializeField] private GiftPatternPackShardPanelUIController _giftPatternPackShardPanelUIController;

    public event EventHandler<AnimateMenuPanelEventArgs> OnRequestAnimateMenuPanelEvent;

    public IVirtualMoneyFlowOrigin CurrentGiftPanelUIController { get; private set; }

    public IEnumerator DoDisplayPanel()
    {
        gameObject.SetActive(true);
        _panelTransform.localScale = Vector3.zero;
        yield return _panelTransform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();

        // Each awaiting gift opens in the panel made for its kind and leaves the queue. Its contents
        // are applied first, so the menu's animations see the new slot or pack, except for shards,
        // whose panel counts from the progress before them and may let the player choose the pack.
        IGift gift;
        while ((gift = UserDataManager.GameCompletion.GiftCollection.GetAwaitingGift()) != null)
        {
            BaseGiftPanelUIController panel = gift is LevelCompletedGift ? _giftLevelCompletedPanelUIController
                : gift is PatternPackGift ? _giftPatternPackPanelUIController
                : gift is PatternPackShardGift ? (BaseGiftPanelUIController)_giftPatternPackShardPanelUIController
                : _giftDefaultPanelUIController;
            CurrentGiftPanelUIController = panel;
            bool hasShard = gift.GiftParts.Exists(e => e is PatternPackShardGiftPart);
            if (!hasShard) UserDataManager.GameCompletion.TransacPopGift();
            panel.OnRequestAnimateMenuPanelEvent += Panel_OnRequestAnimateMenuPanelEvent;
            yield return StartCoroutine(panel.DoOpenGift(gift));
            panel.OnRequestAnimateMenuPanelEvent -= Panel_OnRequestAnimateMenuPanelEvent;
            if (hasShard) UserDataManager.GameCompletion.TransacPopGift();
        }
        HidePanel();
    }

    private void Panel_OnRequestAnimateMenuPanelEvent(object sender, AnimateMenuPanelEventArgs e)
    {
        RequestAnimateMenuPanel(e);
    }

    public void RequestAnimateMenuPanel(AnimateMenuPanelEventArgs e)
    {
        OnRequestAnimateMenuPanelEvent?.Invoke(this, e);
    }

    public void HidePanel()
    {
        gameObject.SetActive(false);
    }
}
