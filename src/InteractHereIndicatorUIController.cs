/*
 * Shows or hides the tap-here effect by passing the flag to a shader-driven image controller.
 */
using DG.Tweening;
using UnityEngine;

public class InteractHereIndicatorUIController : MonoBehaviour
{
    [SerializeField] private AlphaShaderImageUIController _shaderUIController;

    public void DoAlertInteractHere(bool alert = true)
    {
        if (alert)
        {
            _shaderUIController.Show();
        }
        else
        {
            _shaderUIController.Hide();
        }
    }
}
