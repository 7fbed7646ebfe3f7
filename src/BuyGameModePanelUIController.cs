/*
 * The panel opened for an unlimited mode with no token: shows the mode's title and token
 * stock, and shakes the stock when there is not enough.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class BuyGameModePanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;
    [SerializeField] private TextMeshProUGUI _titleText;
    [SerializeField] private TextMeshProUGUI _tokenStockText;

    public GameModeEnum ChosenGameMode { get; private set; }

    /// <summary>
    /// Every mode other than UnlimitedTime, Normal included, maps to the unlimited flip token.
    /// </summary>
    private GameModeTokenEnum ChosenToken => ChosenGameMode == GameModeEnum.UnlimitedTime ? GameModeTokenEnum.UnlimitedTime : GameModeTokenEnum.UnlimitedFlip;

    public IEnumerator DoDisplayPanel(GameModeEnum gameMode, float delay)
    {
        // The mode is stored before RefreshView, because both the title and the token stock are
        // read from it.
        ChosenGameMode = gameMode;
        gameObject.SetActive(true);
        RefreshView();
        // The panel starts at zero scale and pops to full size after the given delay. OutBack
        // overshoots slightly before settling.
        _panelTransform.localScale = Vector3.zero;
        yield return _panelTransform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(delay).WaitForCompletion();
    }

    public IEnumerator DoHidePanel()
    {
        // The panel is deactivated only after the shrink tween completes, so the shrink stays
        // visible.
        yield return _panelTransform.DOScale(0f, 0.2f).WaitForCompletion();
        gameObject.SetActive(false);
    }

    public void RefreshView()
    {
        // The title is localized. Any mode other than UnlimitedTime shows the unlimited flip
        // title.
        _titleText.text = ChosenGameMode == GameModeEnum.UnlimitedTime ? I2.Loc.ScriptLocalization.general.unlimited_time_title : I2.Loc.ScriptLocalization.general.unlimited_flip_title;
        _tokenStockText.text = UserDataManager.GameCompletion.GameModeTokenCollection.TokenStock(ChosenToken).ToString();
    }

    public void AlertNotEnoughToken()
    {
        // Killing the tween and resetting the scale first keeps repeated alerts from stacking into
        // a larger punch.
        _tokenStockText.transform.DOKill();
        _tokenStockText.transform.localScale = Vector3.one;
        _tokenStockText.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.6f, 10, 1);
    }
}
