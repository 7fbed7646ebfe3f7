/*
 * The panel that announces the unic rush of a round.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// After its delay the panel is activated, snapped to zero scale and grown to full size with an
/// overshooting ease. Hiding shrinks it to zero before deactivating it, so the next display starts
/// from the same state.
/// </summary>
public class UnicRushPanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;

    public IEnumerator DoDisplayPanel(float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(true);
        _panelTransform.localScale = Vector3.zero;
        yield return _panelTransform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
    }

    public IEnumerator DoHidePanel()
    {
        yield return _panelTransform.DOScale(0f, 0.2f).WaitForCompletion();
        gameObject.SetActive(false);
    }
}
