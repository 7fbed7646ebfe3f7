/*
 * A mask of the menu's tutorial over the screen, shown at once or after a delay, and hidden.
 */
using System.Collections;
using UnityEngine;

public class TutorialMaskUIController : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public IEnumerator DoShow(float delay)
    {
        yield return new WaitForSeconds(delay);
        Show();
    }

    public void Hide(float duration)
    {
        gameObject.SetActive(false);
    }
}
