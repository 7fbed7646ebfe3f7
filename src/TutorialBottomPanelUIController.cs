/*
 * The tutorial's message panel at the bottom of the screen; a blocking message waits for a tap.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TutorialBottomPanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;

    [SerializeField] private TextMeshProUGUI _messageText;

    public IEnumerator DoDisplayNewMessage(string message, float delay)
    {
        yield return new WaitForSeconds(delay);
        gameObject.SetActive(true);
        _messageText.text = message;
    }

    public IEnumerator DoDisplayNewBlockingMessage(string message, float delay)
    {
        // Runs inside the caller's coroutine: this panel may still be inactive.
        yield return DoDisplayNewMessage(message, delay);
        yield return new WaitUntil(() => Input.GetMouseButtonDown(0) || Input.touchCount > 0);
    }

    public IEnumerator DoHideMessagePanel()
    {
        yield return null;
        gameObject.SetActive(false);
    }
}
