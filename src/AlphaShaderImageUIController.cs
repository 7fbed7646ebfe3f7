/*
 * An image that fades in when shown and is hidden at once, its alpha back to zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AlphaShaderImageUIController : MonoBehaviour
{
    [SerializeField] private Image _image;

    public void Show()
    {
        gameObject.SetActive(true);
        _image.DOKill();
        _image.DOFade(1f, 0.3f);
    }

    public void Hide()
    {
        _image.DOKill();
        _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 0f);
        gameObject.SetActive(false);
    }
}
