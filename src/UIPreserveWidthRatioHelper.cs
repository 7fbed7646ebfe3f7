/*
 * Keeps this RectTransform's width equal to its height times Ratio, checked every frame but
 * applied only when the height changes.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIPreserveWidthRatioHelper : MonoBehaviour
{
    public float Ratio;

    private RectTransform _rectTransform;
    /// <summary>
    /// Starting at -1 makes the first Update always apply the width.
    /// </summary>
    private float _lastKnownHeight = -1;

    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }

    void Update()
    {
        float height = _rectTransform.rect.height;
        if (height != _lastKnownHeight)
        {
            _lastKnownHeight = height;
            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, height * Ratio);
        }
    }
};
