/*
 * The round's skipper stock counter, scaled in and out.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class SkipperStockPanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;

    [SerializeField] private TextMeshProUGUI _stockText;

    public void RefreshView()
    {
        // Reads Count without calling UpdateSkipperStock, so it shows the stock as of the last
        // update.
        _stockText.text = UserDataManager.GameCompletion.SkipperStock.Count.ToString();
    }

    public IEnumerator DoWaitShow(float duration)
    {
        // The text is set before the scale-up, so it is right when the counter appears. The
        // scale-up starts from whatever scale the panel has.
        RefreshView();
        yield return _panelTransform.DOScale(1f, duration).WaitForCompletion();
    }

    public IEnumerator DoWaitHide()
    {
        yield return _panelTransform.DOScale(0f, 0.2f).WaitForCompletion();
    }
}
