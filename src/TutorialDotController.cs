/*
 * Drives a tutorial pointer made of two mesh elements: a position marker and a touch ring. Awake
 * caches a renderer and a property block for each, with _Alpha set to 0, and every later fade goes
 * through those cached blocks. Callers show the marker with AppearAt or AppearAtAndMoveTo, glide
 * it with MoveTo or MoveAndTouchAt, and hide it with Disappear, which deactivates the object once
 * the fade ends.
 */
using DG.Tweening;
using ProjectUL.Modularity;
using UnityEngine;
using UnityEngine.Rendering;

public class TutorialDotController : MonoBehaviour
{
    [SerializeField] private Transform _positionTransform;
    [SerializeField] private Transform _touchTransform;

    private MeshRenderer        _positionMeshRenderer;
    private MaterialPropertyBlock _positionMaterialPropertyBlock;

    private MeshRenderer        _touchMeshRenderer;
    private MaterialPropertyBlock _touchMaterialPropertyBlock;

    private void Awake()
    {
        InitElement(_positionTransform, out _positionMeshRenderer, out _positionMaterialPropertyBlock);
        InitElement(_touchTransform, out _touchMeshRenderer, out _touchMaterialPropertyBlock);
    }

    /// <summary>
    /// Reads the renderer's current block before writing, so other per-renderer properties already
    /// set are kept and only _Alpha changes.
    /// </summary>
    private void InitElement(Transform t, out MeshRenderer meshRenderer, out MaterialPropertyBlock materialPropertyBlock)
    {
        meshRenderer =  t.GetComponent<MeshRenderer>();
        materialPropertyBlock = new MaterialPropertyBlock();
        meshRenderer.GetPropertyBlock(materialPropertyBlock);
        materialPropertyBlock.SetFloat("_Alpha",0f);
        meshRenderer.SetPropertyBlock(materialPropertyBlock);
        
        t.localScale = Vector3.one;
    }
    
    public void AppearAtAndMoveTo(Vector3 at, Vector3 to)
    {
        // Every placement pins z to the same fixed depth, so whatever z the caller passes is
        // ignored.
        at.z = -20f;
        to.z = -20f;
        
        transform.localPosition = at;
        
        //Appear
        MaterialHelper.TweenMaterialProperty(_positionMeshRenderer, _positionMaterialPropertyBlock, "_Alpha", 0f, ScriptableObjectsManager.Settings.TutorialDotPositionAlpha, 0.3f).OnComplete(() => MoveTo(to, 1f));
    }
    
    public void AppearAt(Vector3 position)
    {
        position.z = -20f;
        
        transform.localPosition = position;
        
        //Appear
        MaterialHelper.TweenMaterialProperty(_positionMeshRenderer, _positionMaterialPropertyBlock, "_Alpha", 0f, ScriptableObjectsManager.Settings.TutorialDotPositionAlpha, 0.3f);
    }
    
    public void Disappear()
    {
        MaterialHelper.TweenMaterialProperty(_positionMeshRenderer, _positionMaterialPropertyBlock, "_Alpha", ScriptableObjectsManager.Settings.TutorialDotPositionAlpha, 0f, 0.3f).OnComplete(() =>gameObject.SetActive(false));
    }
    
    public void MoveTo(Vector3 position, float delay = 0f)
    {
        position.z = -20f;
        
        transform.DOLocalMove(position, 1f).SetEase(Ease.InOutQuad);
    }

    public void MoveAndTouchAt(Vector3 position)
    {
        position.z = -20f;
        
        // Touch runs only after the 1.5s glide completes.
        transform.DOLocalMove(position, 1.5f).SetEase(Ease.InOutQuad).OnComplete(Touch);
    }

    public void Touch()
    {
        // Resets the ring's scale because the previous touch left it at 2.5.
        _touchTransform.localScale = Vector3.one;
        
        //Appear touch
        MaterialHelper.TweenMaterialProperty(_touchMeshRenderer, _touchMaterialPropertyBlock, "_Alpha", 0f, ScriptableObjectsManager.Settings.TutorialDotTouchAlpha, 0.2f).OnComplete(()=> {
            // Touch
            _touchTransform.DOScale(2.5f, 0.3f);
            MaterialHelper.TweenMaterialProperty(_touchMeshRenderer, _touchMaterialPropertyBlock, "_Alpha", ScriptableObjectsManager.Settings.TutorialDotTouchAlpha, 0f, 0.3f);
            // Two yoyo loops shrink the marker to 0.6 and back, a 0.4s press.
            _positionTransform.DOScale(0.6f, 0.2f).SetLoops(2, LoopType.Yoyo);
        });
    }
}
