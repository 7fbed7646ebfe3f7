/*
 * Lays a pack's pattern previews side by side in a horizontal layout group and loops an animation
 * on them. The spacing grows to a target, holds for 2.2 s and shrinks back. Then the last child
 * scales out, moves to the front and reappears before the cycle repeats. Update drives the spacing
 * while two coroutines handle the pauses, and OnDisable stops both and restores the starting
 * spacing.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PackLargePreviewUIController : MonoBehaviour
{
    /// <summary>
    /// Template image that shows the first pattern; clones of it show the rest.
    /// </summary>
    [SerializeField]
    public Image _imageToClone;
    private HorizontalLayoutGroup _layoutGroup;

    private float _initialSpacing;
    private float _currentSpacing;
    public float SpacingSpeed = 0.2f;
    private bool _goingUp = true;
    private float _maxSpacing;
    private bool _animatingSpacing;
    /// <summary>
    /// Clones made by Setup; entry i - 1 shows pattern i.
    /// </summary>
    private List<Image> _addedImages;
    /// <summary>
    /// True until the layout group and the starting spacing are cached.
    /// </summary>
    private bool _sleepyHead = true;

    private Coroutine _waitOnPaletteCoroutine;
    private Coroutine _changeLastSiblingCoroutine;

    private void Awake()
    {
        if (_sleepyHead)
        {
            WakeUpYouIdiot();
        }
    }

    private void WakeUpYouIdiot()
    {
        _layoutGroup = GetComponent<HorizontalLayoutGroup>();
        _initialSpacing = _layoutGroup.spacing;
        _addedImages = new List<Image>();
        _sleepyHead = false;
    }
    private void Start()
    {
    }

    private void OnDisable()
    {

        _animatingSpacing = false;
        _layoutGroup.spacing = _initialSpacing;
        if (_waitOnPaletteCoroutine != null)
        {
            StopCoroutine(_waitOnPaletteCoroutine);
        }

        if (_changeLastSiblingCoroutine != null)
        {
            StopCoroutine(_changeLastSiblingCoroutine);
        }
    }

    public void Setup(PatternPackSO pack)
    {
        // Setup can run before Awake, because Unity does not call Awake on an inactive object, so
        // the cache is filled here as well.
        if (_sleepyHead)
        {
            WakeUpYouIdiot();
        }
        int nbPatternsInPack = pack.Patterns.Count;

        // Trims the clones to at most one fewer than the pattern count; for example, 6 clones for
        // a 5-pattern pack become 4.
        while (_addedImages.Count >= nbPatternsInPack)
        {
            Destroy(_addedImages[_addedImages.Count - 1].gameObject);
            _addedImages.RemoveAt(_addedImages.Count - 1);
        }

        _imageToClone.material = pack.Patterns[0].PreviewMaterial;
        _imageToClone.transform.localScale = Vector3.one;

        for (int i = 1; i < nbPatternsInPack; i++)
        {
            // Reuses an existing clone when there is one; otherwise it clones the template into
            // the layout group.
            if (_addedImages.Count > i - 1)
            {
                _addedImages[i - 1].material = pack.Patterns[i].PreviewMaterial;
            }
            else
            {
                Image newImage = Instantiate(_imageToClone);
                newImage.transform.SetParent(_layoutGroup.gameObject.transform, false);
                newImage.material = pack.Patterns[i].PreviewMaterial;
                _addedImages.Add(newImage);
            }
            // Scale is reset because the looping animation may have left a child at scale 0.
            _addedImages[i - 1].transform.localScale = Vector3.one;
        }

        _layoutGroup.spacing = _initialSpacing;
        _currentSpacing = _initialSpacing;
        // The target is the initial spacing × (n − 1)/n; for example, -40 with 4 patterns gives
        // -30, and a single pattern gives 0.
        _maxSpacing = _initialSpacing / nbPatternsInPack * (nbPatternsInPack - 1);
        _goingUp = true;
        _animatingSpacing = true;
    }

    void Update()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (_animatingSpacing)
        {
            if (_goingUp)
            {
                // Spacing moves by SpacingSpeed each frame, not each second.
                _currentSpacing += SpacingSpeed;
                if (_currentSpacing > _maxSpacing)
                {
                    _currentSpacing = _maxSpacing;
                    _animatingSpacing = false;
                    // At the target the loop pauses, and DoWaitOnPalette resumes it after 2.2 s
                    // with _goingUp already false.
                    _waitOnPaletteCoroutine = StartCoroutine(DoWaitOnPalette());
                    _goingUp = false;
                }
                _layoutGroup.spacing = _currentSpacing;
            }
            else
            {
                _currentSpacing -= SpacingSpeed;

                if (_currentSpacing < _initialSpacing)
                {
                    _currentSpacing = _initialSpacing;
                    _goingUp = true;
                    _animatingSpacing = false;

                    // The rightmost child scales to 0 over 0.4 s before it is moved to the front.
                    var lastChild = _layoutGroup.transform.GetChild(_layoutGroup.transform.childCount - 1);
                    lastChild.DOScale(0, 0.4f).SetEase(Ease.InQuad).OnComplete(() =>
                    {
                        // A coroutine cannot start on an inactive object, so the cycle stops here
                        // if the panel was hidden during the tween.
                        if (this.gameObject.activeInHierarchy)
                        {
                            _changeLastSiblingCoroutine = StartCoroutine(DoChangeLastSibling(lastChild));
                        }
                    });
                }
                _layoutGroup.spacing = _currentSpacing;
            }
        }
    }
    IEnumerator DoWaitOnPalette()
    {
        yield return new WaitForSeconds(2.2f);
        _animatingSpacing = true;
    }

    IEnumerator DoChangeLastSibling(Transform lastChild)
    {
        yield return new WaitForSeconds(0.25f);
        // Moving this child to first place rotates the order of the previews by one each cycle.
        lastChild.SetAsFirstSibling();
        lastChild.localScale = Vector3.one;
        _animatingSpacing = true;
    }
}
