/*
 * Drives a ring mesh's shader through one MaterialPropertyBlock, tweening the transform's scale
 * and the block's _Width and _Alpha values with DOTween. Display first resets the ring, then
 * either plays one expanding, fading pulse for the last hint or starts an endless scale yoyo while
 * LoopHint runs two width and alpha pulses and then shrinks the ring away. Hide stops the running
 * tweens and scales the ring out, also fading it when it is the last hint. _widthTween and
 * _alphaTween are reassigned as each chained phase starts, so Hide and ResetAnimation can kill
 * whichever phase is running.
 */
using DG.Tweening;
using UnityEngine;

public class StarterHintController : MonoBehaviour
{
    private MeshRenderer _meshRenderer;
    /// <summary>
    /// One block reused by every tween; the values stored in it are what the tween getters read
    /// back as their starting points.
    /// </summary>
    private MaterialPropertyBlock _materialPropertyBlock;
    private Tween _widthTween;
    private Tween _alphaTween;

    private void Awake()
    {
        _meshRenderer = GetComponent<MeshRenderer>();
        _materialPropertyBlock = new MaterialPropertyBlock();
    }

    /// <summary>
    /// Kills the tracked tweens and any tweens targeting the transform or renderer, then hides the
    /// ring with zero scale and zero alpha and puts the width back to 0.5, so Display starts from a
    /// known state even mid-animation.
    /// </summary>
    private void ResetAnimation()
    {
        if (_widthTween != null)
        {
            _widthTween.Kill();
        }

        if (_alphaTween != null)
        {
            _alphaTween.Kill();
        }

        transform.DOKill();
        transform.localScale = Vector3.zero;
        _meshRenderer.DOKill();
        // Reads the renderer's current block first, so properties other than width and alpha, such
        // as _Color, survive the write back.
        _meshRenderer.GetPropertyBlock(_materialPropertyBlock);
        _materialPropertyBlock.SetFloat("_Width", 0.5f);
        _materialPropertyBlock.SetFloat("_Alpha", 0f);
        _meshRenderer.SetPropertyBlock(_materialPropertyBlock);
    }

    public void Hide(bool isLast, float duration = 0.3f)
    {
        if (_widthTween != null)
        {
            _widthTween.Kill();
        }

        if (_alphaTween != null)
        {
            _alphaTween.Kill();
        }

        // Stops the display scale tween, including the endless yoyo, so it does not fight the exit
        // scale.
        transform.DOKill();

        if (isLast)
        {
            transform.DOScale(ScriptableObjectsManager.Settings.StarterHintLastMaxOffsetInUnit * 4f, duration);
            // The fade's setter pushes the block on each update; it is stored in _alphaTween so a
            // Display soon after can kill it.
            _alphaTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_Alpha"), x =>
            {
                _materialPropertyBlock.SetFloat("_Alpha", x);
                _meshRenderer.SetPropertyBlock(_materialPropertyBlock);
            }, 0f, duration);
        }
        else
        {
            transform.DOScale(0f, duration);
        }
    }

    public void Display(float hintRadiusInUnit, bool isLast)
    {
        ResetAnimation();

        // Example: radius 1 with a min offset of 0.1 and a max offset of 0.2 gives a diameter of 2
        // and a scale running from 1.8 to 2.4.
        float diameterInUnit = hintRadiusInUnit * 2f;

        if (isLast)
        {
            float minScale = diameterInUnit - ScriptableObjectsManager.Settings.StarterHintLastMinOffsetInUnit * 2;
            float maxScale = diameterInUnit + ScriptableObjectsManager.Settings.StarterHintLastMaxOffsetInUnit * 2;

            // The color is only written to the block here and reaches the renderer when the alpha
            // tween's setter first pushes the block.
            _materialPropertyBlock.SetColor("_Color", ScriptableObjectsManager.Settings.StarterHintLastColor);
            transform.localScale = new Vector3(minScale, minScale, minScale);
            float mintoMaxDuration = ScriptableObjectsManager.Settings.StarterHintLastAnimationDuration;
            transform.DOScale(maxScale, mintoMaxDuration).SetEase(Ease.InExpo);

            _materialPropertyBlock.SetFloat("_Width", ScriptableObjectsManager.Settings.StarterHintStartWidth);
            // This setter does not push the block; the alpha tween running alongside pushes it on
            // each update, carrying the width change with it.
            _widthTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_Width"), x =>
            {
                _materialPropertyBlock.SetFloat("_Width", x);
            }, ScriptableObjectsManager.Settings.StarterHintMinWidth, mintoMaxDuration).SetEase(Ease.OutExpo);

            // Alpha rises for 60% of the duration and fades to zero over the remaining 40%, so the
            // fade ends together with the scale tween.
            _alphaTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_Alpha"), x =>
            {
                _materialPropertyBlock.SetFloat("_Alpha", x);
                _meshRenderer.SetPropertyBlock(_materialPropertyBlock);
            }, ScriptableObjectsManager.Settings.StarterHintLastAlpha, mintoMaxDuration * 0.6f).OnComplete(() =>
            {
                _alphaTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_Alpha"), x =>
                {
                    _materialPropertyBlock.SetFloat("_Alpha", x);
                    _meshRenderer.SetPropertyBlock(_materialPropertyBlock);
                }, 0f, mintoMaxDuration * 0.4f).SetEase(Ease.InQuint);
            });
        }
        else
        {
            float minScale = diameterInUnit - ScriptableObjectsManager.Settings.StarterHintMinOffsetInUnit * 2;
            float maxScale = diameterInUnit + ScriptableObjectsManager.Settings.StarterHintMaxOffsetInUnit * 2;

            _materialPropertyBlock.SetColor("_Color", ScriptableObjectsManager.Settings.StarterHintColor);
            transform.localScale = new Vector3(minScale, minScale, minScale);
            // A loop count of -1 repeats forever, so only a DOKill on the transform stops this
            // yoyo.
            transform.DOScale(maxScale, ScriptableObjectsManager.Settings.StarterHintAnimationDuration).SetLoops(-1, LoopType.Yoyo);

            LoopHint(2, ScriptableObjectsManager.Settings.StarterHintAnimationDuration);
        }
    }

    /// <summary>
    /// Plays nbLoop width and alpha pulses, each lasting twice mintoMaxDuration, then shrinks and
    /// fades the ring out. Each pulse calls this method again with one loop fewer from its final
    /// OnComplete, so with nbLoop 2 and a duration of 1 second the ring pulses for about 4 seconds
    /// before the 0.3 second exit.
    /// </summary>
    void LoopHint(int nbLoop, float mintoMaxDuration, float delay = 0f)
    {
        if (nbLoop > 0)
        {
            _materialPropertyBlock.SetFloat("_Width", ScriptableObjectsManager.Settings.StarterHintStartWidth);
            // Width narrows to the min width and then widens to the max width, two phases of
            // mintoMaxDuration each, matching the alpha's 1.2 and 0.8 times durations.
            _widthTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_Width"), x =>
            {
                _materialPropertyBlock.SetFloat("_Width", x);
            }, ScriptableObjectsManager.Settings.StarterHintMinWidth, mintoMaxDuration).SetDelay(delay).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                _widthTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_Width"), x =>
                {
                    _materialPropertyBlock.SetFloat("_Width", x);
                    _meshRenderer.SetPropertyBlock(_materialPropertyBlock);
                }, ScriptableObjectsManager.Settings.StarterHintMaxWidth, mintoMaxDuration).SetEase(Ease.InQuint);
            });

            _alphaTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_Alpha"), x =>
            {
                _materialPropertyBlock.SetFloat("_Alpha", x);
                _meshRenderer.SetPropertyBlock(_materialPropertyBlock);
            }, ScriptableObjectsManager.Settings.StarterHintAlpha, mintoMaxDuration * 1.2f).SetDelay(delay).SetEase(Ease.OutQuint).OnComplete(() =>
                {
                    _alphaTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_Alpha"), x =>
                    {
                        _materialPropertyBlock.SetFloat("_Alpha", x);
                        _meshRenderer.SetPropertyBlock(_materialPropertyBlock);
                    }, 0f, mintoMaxDuration * 0.8f).SetEase(Ease.InQuint).OnComplete(() =>
                    {
                        // Recursing only after the fade ends keeps the pulses from overlapping;
                        // delay is not passed on, so only the first pulse waits.
                        LoopHint(nbLoop - 1, mintoMaxDuration);
                    });
                });
        }
        else
        {
            // Stops the endless yoyo started in Display, which would otherwise keep fighting the
            // shrink.
            transform.DOKill();
            transform.DOScale(0f, 0.3f);
            _alphaTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_Alpha"), x =>
            {
                _materialPropertyBlock.SetFloat("_Alpha", x);
                _meshRenderer.SetPropertyBlock(_materialPropertyBlock);
            }, 0f, 0.3f);
        }
    }
}
