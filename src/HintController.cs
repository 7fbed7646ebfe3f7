/*
 * Shows a pulsing circle marker for a hint. Display first resets scale and the shader _Alpha to
 * zero, then grows the marker to a slightly smaller circle while fading in. On completion it loops
 * forever between that size and a larger one while alpha swings between the minimum and maximum
 * hint values. Hide stops the loops and shrinks to zero from the current alpha. Alpha changes go
 * through a property block that must be written back to the renderer on every step.
 */
using DG.Tweening;
using UnityEngine;

public class HintController : MonoBehaviour
{
    private MeshRenderer _meshRenderer;
    private MaterialPropertyBlock _materialPropertyBlock;

    /// <summary>
    /// Kept because the alpha tween has no target that DOKill on the renderer or transform would
    /// find.
    /// </summary>
    private Tween _alphaTween;

    private void Awake()
    {
        _meshRenderer = GetComponent<MeshRenderer>();
        _materialPropertyBlock = new MaterialPropertyBlock();
    }

    private void ResetAnimation()
    {
        if(_alphaTween != null)
        {
            _alphaTween.Kill();
        }
        
        // Killing transform tweens also drops a pending Display completion, so an old loop cannot
        // start after a reset.
        transform.DOKill();
        transform.localScale = Vector3.zero;

        _meshRenderer.DOKill();
        _meshRenderer.GetPropertyBlock(_materialPropertyBlock);
        _materialPropertyBlock.SetFloat("_Alpha", 0f);
        _meshRenderer.SetPropertyBlock(_materialPropertyBlock);
    }

    public void Hide(float duration = 0.4f)
    {
        if(_alphaTween != null)
        {
            _alphaTween.Kill();
        }

        // Also kills the scale tween whose completion would start LoopHint, so hiding mid-intro
        // stops the pulse for good.
        transform.DOKill();
        transform.DOScale(0f, duration);
    }

    public void Display(float hintRadiusInUnit)
    {
        ResetAnimation();

        // Radius 1 with min offset 0.1 and max offset 0.2 gives scales 2, 1.8 and 2.4.
        float outerScale = hintRadiusInUnit * 2;
        float minScale = outerScale - ScriptableObjectsManager.Settings.HintMinOffsetInUnit * 2;
        float maxScale = outerScale + ScriptableObjectsManager.Settings.HintMaxOffsetInUnit * 2;

        _meshRenderer.GetPropertyBlock(_materialPropertyBlock);
        _materialPropertyBlock.SetFloat("_Alpha", 0f);
        // The setter writes the block back each step, because changing the block alone does not
        // update the renderer.
        _alphaTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_Alpha"),
                                 x =>   {
                                            _materialPropertyBlock.SetFloat("_Alpha", x);
                                            _meshRenderer.SetPropertyBlock(_materialPropertyBlock);
                                        }, 
                                        ScriptableObjectsManager.Settings.HintMinAlpha, 
                                        0.2f);

        transform.DOScale(minScale, 0.2f).OnComplete(() => LoopHint(maxScale, ScriptableObjectsManager.Settings.HintAnimationDuration));
    }

    private void LoopHint(float maxScale, float mintoMaxDuration)
    {
        transform.DOScale(maxScale, mintoMaxDuration).SetLoops(-1, LoopType.Yoyo);

        _meshRenderer.GetPropertyBlock(_materialPropertyBlock);
        // Alpha starts from the current value, about HintMinAlpha after the intro, and yoyos with
        // the scale over the same duration.
        _alphaTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_Alpha"),
                                 x => {
                                            _materialPropertyBlock.SetFloat("_Alpha", x);
                                            _meshRenderer.SetPropertyBlock(_materialPropertyBlock);
                                        }, 
                                        ScriptableObjectsManager.Settings.HintMaxAlpha, 
                                        mintoMaxDuration).SetLoops(-1, LoopType.Yoyo);
    }
}
