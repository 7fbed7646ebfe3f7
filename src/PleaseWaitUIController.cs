/*
 * The please-wait panel, shown while the board's picture is made for sharing.
 */
using UnityEngine;

public class PleaseWaitUIController : MonoBehaviour
{
    [SerializeField] private GameObject _pleaseWaitPanel;

    public void Show()
    {
        _pleaseWaitPanel.SetActive(true);
    }

    public void Hide()
    {
        _pleaseWaitPanel.SetActive(false);
    }
}
