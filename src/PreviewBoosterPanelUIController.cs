/*
 * The panel before a round that shows the booster stocks, with a button to get more outside
 * the tutorial.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PreviewBoosterPanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;
    [SerializeField] private TextMeshProUGUI _timeFreezeStockText;
    [SerializeField] private TextMeshProUGUI _hintStockText;
    [SerializeField] private TextMeshProUGUI _unicBombStockText;
    [SerializeField] private TextMeshProUGUI _flipBunchStockText;
    [SerializeField] private GameObject _getMoreBoosterButton;

    /// <summary>
    /// Set on each display, so it always holds the mode of the most recent DoDisplayPanel call.
    /// </summary>
    public GameModeEnum ChosenGameMode { get; private set; }

    public IEnumerator DoDisplayPanel(GameModeEnum gameMode, bool isTutorial, float delay)
    {
        ChosenGameMode = gameMode;
        gameObject.SetActive(true);
        // Outside the tutorial the get-more button is shown; during the tutorial it is hidden.
        _getMoreBoosterButton.SetActive(!isTutorial);
        // The texts are filled before the panel starts growing, so the stocks are already correct
        // when it appears.
        RefreshView();
        _panelTransform.localScale = Vector3.zero;
        // SetDelay holds the tween back, so the coroutine ends after delay plus 0.3 s. For
        // example, a delay of 0.5 gives 0.8 s.
        yield return _panelTransform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).SetDelay(delay).WaitForCompletion();
    }

    public IEnumerator DoHidePanel()
    {
        yield return _panelTransform.DOScale(0f, 0.2f).WaitForCompletion();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each call reads all four stocks again from the player's progress. It can be called while the
    /// panel is shown to update the texts.
    /// </summary>
    public void RefreshView()
    {
        _timeFreezeStockText.text = UserDataManager.GameCompletion.TimeFreezeBoostStock.ToString();
        _hintStockText.text = UserDataManager.GameCompletion.HintBoostStock.ToString();
        _unicBombStockText.text = UserDataManager.GameCompletion.UnicBombBoostStock.ToString();
        _flipBunchStockText.text = UserDataManager.GameCompletion.FlipBunchBoostStock.ToString();
    }
}
