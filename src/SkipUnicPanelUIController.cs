/*
 * The panel shown when the unic is skipped, with the number of skippers it takes.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class SkipUnicPanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;

    [SerializeField] private TextMeshProUGUI _skipperNeededText;

    public IEnumerator DoDisplayPanel(int skipperNeeded)
    {
        gameObject.SetActive(true);
        _skipperNeededText.text = skipperNeeded.ToString();
        _panelTransform.localScale = Vector3.zero;
        yield return _panelTransform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
    }

    public IEnumerator DoHidePanel()
    {
        yield return _panelTransform.DOScale(0f, 0.2f).WaitForCompletion();
        gameObject.SetActive(false);
    }
}
