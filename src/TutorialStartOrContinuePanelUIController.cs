/*
 * The panel that starts or continues a round's tutorial, in the mode it is opened with.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Mode is stored before the delay, so it already reads the new mode while the panel waits to
/// appear. Display activates the object, snaps it to zero scale and grows it with an overshooting
/// ease. Hide shrinks it to zero and then deactivates it.
/// </summary>
public class TutorialStartOrContinuePanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;

    public TutorialStartOrContinuePanelModeEnum Mode { get; private set; }

    public IEnumerator DoDisplayPanel(TutorialStartOrContinuePanelModeEnum mode, float delay)
    {
        Mode = mode;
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
