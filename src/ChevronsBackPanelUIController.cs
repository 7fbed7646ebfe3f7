/*
 * Chevrons that unfold over the game screen and fold back, alone or as one quick pass.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ChevronsBackPanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _chevronsTransform;

    public IEnumerator DoWaitDisplayChevrons()
    {
        gameObject.SetActive(true);
        _chevronsTransform.DOKill();
        _chevronsTransform.localScale = new Vector3(1f, 0f, 1f);
        yield return _chevronsTransform.DOScaleY(1f, 0.3f).SetEase(Ease.OutExpo).WaitForCompletion();
    }

    public IEnumerator DoWaitHideChevrons()
    {
        _chevronsTransform.DOKill();
        yield return _chevronsTransform.DOScaleY(0f, 0.2f).SetEase(Ease.InExpo).WaitForCompletion();
        gameObject.SetActive(false);
    }

    public IEnumerator DoWaitQuickChevrons()
    {
        // Run inside the caller's coroutine: this panel may still be inactive.
        yield return DoWaitDisplayChevrons();
        yield return DoWaitHideChevrons();
    }
}
