using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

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
