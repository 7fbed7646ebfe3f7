/*
 * One image of the pack carrousel: the pattern's material, or the mystery image when there is
 * none.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarrouselImageUIController : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Image _mysteriousImage;

    public void SetMaterialImage(Material material)
    {
        _image.material = material;
        _image.gameObject.SetActive(material != null);
        _mysteriousImage.gameObject.SetActive(material == null);
    }
}
