/*
 * One booster of a round: shows its stock, dims when it is not allowed or empty, and bumps.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoostItemUIController : MonoBehaviour
{
    [SerializeField] private Image _iconImage;
    [SerializeField] private TextMeshProUGUI _stockText;

    public bool IsAllowed { get; private set; }

    public void ChangePermission(int stock, bool allow)
    {
        IsAllowed = allow;
        _stockText.text = stock.ToString();
        _iconImage.color = new Color(1f, 1f, 1f, allow && stock > 0 ? 1f : 0.4f);
    }

    public void Bump()
    {
        transform.DOKill();
        transform.localScale = Vector3.one;
        transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.4f, 10, 1);
    }
}
