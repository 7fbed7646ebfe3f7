/*
 * The panel shown when the unic is spoiled, scaled in and out.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class SpoilUnicPanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;

    public IEnumerator DoDisplayPanel()
    {
        gameObject.SetActive(true);
        _panelTransform.localScale = Vector3.zero;
        yield return _panelTransform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
    }

    public IEnumerator DoWaitHidePanel()
    {
        yield return _panelTransform.DOScale(0f, 0.2f).WaitForCompletion();
        gameObject.SetActive(false);
    }
}
