/*
 * The vignette shown over the board at the end of a round.
 */
using UnityEngine;

public class VignettePanelUIController : MonoBehaviour
{
    public void Display()
    {
        gameObject.SetActive(true);
    }
}
