/*
 * The panel asking the player to rate the game: opens the store page, or closes for later.
 */
using DG.Tweening;
using UnityEngine;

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
