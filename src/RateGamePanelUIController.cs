using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RateGamePanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;

    public void DisplayPanel()
    {
        _panelTransform.localScale = Vector3.zero;
        _panelTransform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void HidePanel()
    {
        gameObject.SetActive(false);
    }

    public void OnRateGameButtonClick()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
        HidePanel();
    }

    public void OnLaterButtonClick()
    {
        HidePanel();
    }
}
