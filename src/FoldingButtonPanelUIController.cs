/*
 * Shows the fold icon on a button when folding is possible and the unfold icon otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoldingButtonPanelUIController : MonoBehaviour
{
    [SerializeField] Sprite _canFoldImage;
    [SerializeField] Sprite _canUnfoldImage;
    [SerializeField] Image _buttonImage;

    /// <summary>
    /// Each call sets the sprite again, so the icon only changes when this is called.
    /// </summary>
    public void UpdateIconState(bool canFold)
    {
        if (canFold)
        {
            _buttonImage.sprite = _canFoldImage;
        }
        else
        {
            _buttonImage.sprite = _canUnfoldImage;
        }
    }
}
