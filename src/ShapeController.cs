/*
 * Drives one board tile: it stores the tile's id, themed pattern, twin reference and uniqueness
 * state, and turns game events into visual changes on the mesh renderer, the outline object and
 * the parent transform. Setup must run before Start, because Start reads the pattern's material.
 * Each flip method writes the uniqueness state and swaps the material or writes overlay and flash
 * values through a shared MaterialPropertyBlock; flips that leave the Doublon state disable the
 * mesh collider so the tile stops taking raycast hits, and the two that return to Doublon enable
 * it again. Selection and the unique-tile highlight share one looping flash tween and the parent's
 * scale and depth, so both kill running tweens before starting their own.
 */
using System.Collections;
using DG.Tweening;
using ProjectUL.Modularity;
using UnityEngine;

public class ShapeController : MonoBehaviour
{
    /// <summary>
    /// Parent transform: scaling, depth changes, the centre coordinate and the Animator all belong
    /// to it, so the mesh child moves with the whole tile.
    /// </summary>
    private Transform _mainTransform;

    private MeshCollider _meshCollider;
    private MeshRenderer _shapeMeshRenderer;

    private int _id;
    private UniquenessEnum _uniqueness;
    private GameObject _outlineGameObject;
    /// <summary>
    /// Shared block reused by selection, highlight, overlay and flash methods; values written into
    /// it persist, so each later SetPropertyBlock with it also reapplies earlier overlay and flash
    /// values.
    /// </summary>
    private MaterialPropertyBlock _materialPropertyBlock;
    /// <summary>
    /// Endless yoyo flash started after a select or highlight flash completes; it is killed when
    /// either of them starts or is turned off.
    /// </summary>
    private Tween _flashLoopTween;
    /// <summary>
    /// The select or highlight flash whose completion starts the loop; it is killed with the loop,
    /// so a tile let go before that flash ends starts no loop.
    /// </summary>
    private Tween _startFlashTween;
    /// <summary>
    /// Endless outline colour yoyo of the unique-tile highlight, killed when the highlight starts
    /// again or stops.
    /// </summary>
    private Tween _outlineColorTween;

    private Animator _animator;

    /// <summary>
    /// The collider and renderer are read from this object and the Animator from the parent, so the
    /// tile needs a parent that carries an Animator.
    /// </summary>
    private void Awake()
    {
        _mainTransform = transform.parent.transform;

        _meshCollider = transform.GetComponent<MeshCollider>();
        _shapeMeshRenderer = transform.GetComponent<MeshRenderer>();
        _materialPropertyBlock = new MaterialPropertyBlock();

        _animator = _mainTransform.GetComponent<Animator>();
    }

    private void Start()
    {
        // Reads the pattern assigned by Setup, so Setup has to be called after instantiation and
        // before the first frame.
        _shapeMeshRenderer.material = ThemedPattern.GetMaterial();
    }

    public ThemedPattern ThemedPattern { get; private set; }

    /// <summary>
    /// The material is reassigned after retheming because the renderer keeps the material instance
    /// it was given earlier.
    /// </summary>
    public void ChangeTheme(ThemeSO theme)
    {
        ThemedPattern.ChangeTheme(theme);
        _shapeMeshRenderer.material = ThemedPattern.GetMaterial();
    }

    /// <summary>
    /// isUnic true starts the tile as TrueUnic and false as Doublon; every other state is reached
    /// only through the later setters and flip methods.
    /// </summary>
    public void Setup(int id,
                      ThemedPattern themedPattern,
                      bool isUnic,
                      GameObject outlineGameObject)
    {
        _id = id;
        ThemedPattern = themedPattern;

        _uniqueness = isUnic ? UniquenessEnum.TrueUnic : UniquenessEnum.Doublon;

        _outlineGameObject = outlineGameObject;
    }

    /// <summary>
    /// Returns the parent's local position, whose z is -1 while selected or highlighted and -10
    /// during the first part of a flip.
    /// </summary>
    public Vector3 GetCenterCoord()
    {
        return _mainTransform.localPosition;
    }

    public UniquenessEnum Uniqueness => _uniqueness;

    public bool IsDoublon => _uniqueness == UniquenessEnum.Doublon;

    public bool IsTrueUnic => _uniqueness == UniquenessEnum.TrueUnic;

    public bool IsFalseUnic => _uniqueness == UniquenessEnum.FalseUnic;

    public bool IsTemporaryFalseUnic => _uniqueness == UniquenessEnum.TemporaryFalseUnic;

    /// <summary>
    /// Twin tile, wired separately from Setup, so it stays null until SetupDoublon is called.
    /// </summary>
    public ShapeController Doublon { get; private set; }

    public void SetupDoublon(ShapeController shapeController)
    {
        Doublon = shapeController;
    }

    /// <summary>
    /// TemporaryFalseUnic tiles are not counted here.
    /// </summary>
    public bool IsTrueOrFalseUnic()
    {
        return IsTrueUnic || IsFalseUnic;
    }

    /// <summary>
    /// These setters change only the state value; none of them touches the collider, the material
    /// or any animation.
    /// </summary>
    public void SetAsTrueUnic()
    {
        _uniqueness = UniquenessEnum.TrueUnic;
    }

    public void SetAsFalseUnic()
    {
        _uniqueness = UniquenessEnum.FalseUnic;
    }

    public void SetAsTemporaryFalseUnic()
    {
        _uniqueness = UniquenessEnum.TemporaryFalseUnic;
    }

    public void SetBackAsDoublon()
    {
        _uniqueness = UniquenessEnum.Doublon;
    }

    /// <summary>
    /// The outline follows the selected flag, and the parent tweens are killed first so that quick
    /// repeated calls do not stack scale tweens.
    /// </summary>
    public void SetSelected(bool selected = true)
    {
        _outlineGameObject.SetActive(selected);

        _flashLoopTween.Kill();
        _startFlashTween.Kill();
        _mainTransform.DOKill();

        if (selected)
        {
            // Only x and y grow, so with ShapeSelectScale 1.2 the parent ends at (1.2, 1.2, 1)
            // after ShapeSelectScaleDuration.
            _mainTransform.DOScale(new Vector3(  ScriptableObjectsManager.Settings.ShapeSelectScale,  ScriptableObjectsManager.Settings.ShapeSelectScale, 1f), ScriptableObjectsManager.Settings.ShapeSelectScaleDuration);
            _mainTransform.localPosition.Deconstruct(out var x, out var y, out _);
            // Moves the selected tile to depth -1; deselecting puts it back at 0.
            _mainTransform.localPosition = new Vector3(x, y, -1f);
            // Flashes from 1 to 0 over ShapeSelectFlashDuration, and the loop starts only once
            // that flash completes.
            _startFlashTween = PositiveFlash(ScriptableObjectsManager.Settings.ShapeSelectFlashDuration);
            _startFlashTween.OnComplete(() =>
                                       {
                                           // The block is read back from the renderer so the
                                           // loop's getter starts from the alpha the first flash
                                           // left behind.
                                           _shapeMeshRenderer.GetPropertyBlock(_materialPropertyBlock);
                                           // Yoyo loop from the current alpha to
                                           // ShapeSelectFlashLoopMaxAlpha and back; with a max of
                                           // 0.5 the alpha goes 0, 0.5, 0, and so on, until it is
                                           // killed.
                                           _flashLoopTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_FlashAlpha"),
                                                                        x =>
                                                                        {
                                                                            _materialPropertyBlock.SetFloat("_FlashAlpha", x);
                                                                            _shapeMeshRenderer.SetPropertyBlock(_materialPropertyBlock);
                                                                        },
                                                                        ScriptableObjectsManager.Settings.ShapeSelectFlashLoopMaxAlpha,
                                                                        ScriptableObjectsManager.Settings.ShapeSelectFlashLoopDuration)
                                               .SetDelay(ScriptableObjectsManager.Settings.ShapeSelectFlashLoopDelay)
                                               .SetLoops(-1, LoopType.Yoyo);
                                       });
        }
        else
        {
            _mainTransform.DOScale(Vector3.one, ScriptableObjectsManager.Settings.ShapeSelectScaleDuration);
            _mainTransform.localPosition.Deconstruct(out var x, out var y, out _);
            _mainTransform.localPosition = new Vector3(x, y, 0f);
            // Reads the alpha from the cached block; a fade back to 0 over 0.2 s is started only
            // when that alpha is above 0.
            float ogFlashAlpha = _materialPropertyBlock.GetFloat("_FlashAlpha");
            if (ogFlashAlpha > 0f)
            {
                var backTween = MaterialHelper.TweenMaterialProperty(_shapeMeshRenderer, _materialPropertyBlock, "_FlashAlpha", ogFlashAlpha, 0f, 0.2f);
                backTween.OnComplete(() => { _flashLoopTween.Kill(); });
            }
        }
    }

    /// <summary>
    /// Stronger highlight for the unique tile: the outline's _Color loops between the two configured
    /// colours until the highlight stops, the parent scales to UnicShowScale at depth -1, and after
    /// a 1 to 0 flash the alpha loops up to UnicShowFlashLoopMaxAlpha, with the selection loop delay.
    /// </summary>
    public void StartUnicShowEffect()
    {
        _outlineGameObject.SetActive(true);

        _flashLoopTween.Kill();
        _startFlashTween.Kill();
        _outlineColorTween.Kill();
        _mainTransform.DOKill();

        MeshRenderer outlineGOMeshRenderer = _outlineGameObject.GetComponent<MeshRenderer>();
        // A fresh block for the outline renderer, so the tile's shared block is left untouched.
        MaterialPropertyBlock outlineGOMaterialPropertyBlock = new MaterialPropertyBlock();
        _outlineColorTween = MaterialHelper.TweenMaterialProperty(outlineGOMeshRenderer, outlineGOMaterialPropertyBlock, "_Color",
                                                                     ScriptableObjectsManager.Settings.UnicShowOutlineFlashStartColor,
                                                                     ScriptableObjectsManager.Settings.UnicShowOutlineFlashEndColor,
                                                                     ScriptableObjectsManager.Settings.UnicShowOutlineFlashDuration);
        _outlineColorTween.SetLoops(-1, LoopType.Yoyo);

        _mainTransform.DOScale(new Vector3(ScriptableObjectsManager.Settings.UnicShowScale, ScriptableObjectsManager.Settings.UnicShowScale, 1f), ScriptableObjectsManager.Settings.UnicShowScaleDuration);
        _mainTransform.localPosition.Deconstruct(out var x, out var y, out _);
        _mainTransform.localPosition = new Vector3(x, y, -1f);

        // Sets the positive-flash flag in the shared block before the flash tween uses it.
        _materialPropertyBlock.SetInt("_IsPositiveFlash", 1);
        _startFlashTween = MaterialHelper.TweenMaterialProperty(_shapeMeshRenderer, _materialPropertyBlock, "_FlashAlpha",
                                                                                 1f, 0f, ScriptableObjectsManager.Settings.UnicShowFlashLoopDuration);
        _startFlashTween.OnComplete(() =>
                                              {
                                                  _shapeMeshRenderer.GetPropertyBlock(_materialPropertyBlock);
                                                  _flashLoopTween = DOTween.To(() => _materialPropertyBlock.GetFloat("_FlashAlpha"),
                                                                               x =>
                                                                               {
                                                                                   _materialPropertyBlock.SetFloat("_FlashAlpha", x);
                                                                                   _shapeMeshRenderer.SetPropertyBlock(_materialPropertyBlock);
                                                                               },
                                                                               ScriptableObjectsManager.Settings.UnicShowFlashLoopMaxAlpha,
                                                                               ScriptableObjectsManager.Settings.UnicShowFlashLoopDuration)
                                                      .SetDelay(ScriptableObjectsManager.Settings.ShapeSelectFlashLoopDelay)
                                                      .SetLoops(-1, LoopType.Yoyo);
                                              });
    }

    /// <summary>
    /// Reverses the highlight: it hides the outline, scales back to 1 over the selection duration,
    /// returns to depth 0 and fades any remaining flash alpha to 0 over 0.2 s.
    /// </summary>
    public void StopUnicShowEffect()
    {
        _outlineGameObject.SetActive(false);

        _flashLoopTween.Kill();
        _startFlashTween.Kill();
        _outlineColorTween.Kill();
        _mainTransform.DOKill();

        _mainTransform.DOScale(Vector3.one, ScriptableObjectsManager.Settings.ShapeSelectScaleDuration);
        _mainTransform.localPosition.Deconstruct(out var x, out var y, out _);
        _mainTransform.localPosition = new Vector3(x, y, 0f);
        float ogFlashAlpha = _materialPropertyBlock.GetFloat("_FlashAlpha");
        if (ogFlashAlpha > 0f)
        {
            var backTween = MaterialHelper.TweenMaterialProperty(_shapeMeshRenderer, _materialPropertyBlock, "_FlashAlpha", ogFlashAlpha, 0f, 0.2f);
            backTween.OnComplete(() => { _flashLoopTween.Kill(); });
        }
    }

    /// <summary>
    /// Coroutine that marks the tile Flipped and disables its collider at once, so it cannot be
    /// picked while animating, then plays the parent's Flip state.
    /// </summary>
    public IEnumerator DoFlipDoublon()
    {
        _uniqueness = UniquenessEnum.Flipped;
        _meshCollider.enabled = false;

        // The position is captured before moving so the restore at the end keeps the original x
        // and y.
        var pos = _mainTransform.localPosition;
        {
            _mainTransform.localPosition = new Vector3(pos.x, pos.y, -10f);
        }
        // A zero-duration DOMoveZ sets the world z to -10 as well as the local z set just above.
        _mainTransform.DOMoveZ(-10f, 0f);

        _animator.Play("Flip");

        yield return new WaitForSeconds(0.25f);

        // The material swap and the return to depth 0 happen 0.25 s into the Flip animation,
        // followed by a 1 to 0 flash over 0.3 s on a new property block.
        _shapeMeshRenderer.material = ScriptableObjectsManager.MaterialLibrary.Flipped;
        {
            _mainTransform.localPosition = new Vector3(pos.x, pos.y, 0f);
        }

        var materialPropertyBlock = new MaterialPropertyBlock();
        MaterialHelper.TweenMaterialProperty(_shapeMeshRenderer, materialPropertyBlock, "_FlashAlpha", 1f, 0f, 0.3f);
    }

    /// <summary>
    /// The state returns to Doublon and the collider is enabled before the 0.25 s wait, so the tile
    /// can already be hit while ReverseFlip plays.
    /// </summary>
    public IEnumerator DoUnFlipDoublon()
    {
        _uniqueness = UniquenessEnum.Doublon;
        _meshCollider.enabled = true;

        var pos = _mainTransform.localPosition;
        _mainTransform.DOMoveZ(-10f, 0f);

        _animator.Play("ReverseFlip");

        yield return new WaitForSeconds(0.25f);

        _shapeMeshRenderer.material = ThemedPattern.GetMaterial();
        {
            _mainTransform.localPosition = new Vector3(pos.x, pos.y, 0f);
        }

        var materialPropertyBlock = new MaterialPropertyBlock();
        MaterialHelper.TweenMaterialProperty(_shapeMeshRenderer, materialPropertyBlock, "_FlashAlpha", 1f, 0f, 0.3f);
    }
    
    /// <summary>
    /// Immediate flip with no animation or wait: only state, collider and material change.
    /// </summary>
    public void FlipToGenerateTrueUnic()
    {
        _uniqueness = UniquenessEnum.FlippedToGenerateTrueUnic;
        _meshCollider.enabled = false;

        _shapeMeshRenderer.material = ScriptableObjectsManager.MaterialLibrary.FlippedToGenerateTrueUnic;
    }

    public void FlipToGenerateFalseUnic()
    {
        _uniqueness = UniquenessEnum.FlippedToGenerateFalseUnic;
        _meshCollider.enabled = false;

        // Stamps _OverlayStartTimer with the current level time and sets the overlay texture, then
        // applies the shared block to the renderer.
        _materialPropertyBlock.SetFloat("_OverlayStartTimer", Time.timeSinceLevelLoad);
        _materialPropertyBlock.SetTexture("_OverlayTex", ScriptableObjectsManager.MaterialLibrary.TexFlippedToGenerateFalseUnic);
        _shapeMeshRenderer.SetPropertyBlock(_materialPropertyBlock);

        // The outline clone grows from scale 1 to FalseUnicAnimationEndScale.
        GrowOutline("Flip To Generate False Unic", ScriptableObjectsManager.Settings.FalseUnicAnimationDuration, 1f, ScriptableObjectsManager.Settings.FalseUnicAnimationEndScale, ScriptableObjectsManager.Settings.FalseUnicAnimationOutlineStartColor, ScriptableObjectsManager.Settings.FalseUnicAnimationOutlineEndColor, ScriptableObjectsManager.Settings.FalseUnicAnimationOutlineColorEasing);
    }

    /// <summary>
    /// Coroutine: the particle effect plays for 0.5 s before the state, collider and overlay
    /// change, so until then the tile keeps its previous state and stays pickable.
    /// </summary>
    public IEnumerator FlipToGenerateTemporaryFalseUnic()
    {
        var effect = Instantiate(ScriptableObjectsManager.PrefabLibrary.TemporaryFlipAppearParticleSystem, _mainTransform);
        // The effect is placed at the parent's world position, and its local z is then forced to 0
        // so it sits at the tile's depth.
        effect.transform.position = _mainTransform.position;
        var localPos = effect.transform.localPosition;
        localPos.z = 0f;
        effect.transform.localPosition = localPos;

        yield return new WaitForSeconds(0.5f);

        _uniqueness = UniquenessEnum.FlippedToGenerateTemporaryFalseUnic;
        _meshCollider.enabled = false;

        _materialPropertyBlock.SetFloat("_OverlayStartTimer", Time.timeSinceLevelLoad);
        _materialPropertyBlock.SetTexture("_OverlayTex", ScriptableObjectsManager.MaterialLibrary.TexFlippedToGenerateTemporaryFalseUnic);
        _shapeMeshRenderer.SetPropertyBlock(_materialPropertyBlock);
    }

    /// <summary>
    /// The overlay timer is reset to 0, but _OverlayTex stays set in the shared block.
    /// </summary>
    public void FlipTemporaryFalseGeneratorBackToDoublon()
    {
        _uniqueness = UniquenessEnum.Doublon;
        _meshCollider.enabled = true;

        GrowOutline("Temporary Back To Doublon",
                    ScriptableObjectsManager.Settings.TemporaryBackToDoublonAnimationDuration,
                    ScriptableObjectsManager.Settings.TemporaryBackToDoublonAnimationStartScale,
                    ScriptableObjectsManager.Settings.TemporaryBackToDoublonAnimationEndScale,
                    ScriptableObjectsManager.Settings.TemporaryBackToDoublonAnimationOutlineStartColor,
                    ScriptableObjectsManager.Settings.TemporaryBackToDoublonAnimationOutlineEndColor,
                    ScriptableObjectsManager.Settings.TemporaryBackToDoublonAnimationOutlineColorEasing);

        _materialPropertyBlock.SetFloat("_OverlayStartTimer", 0f);
        _shapeMeshRenderer.SetPropertyBlock(_materialPropertyBlock);
    }

    /// <summary>
    /// Same sequence as DoFlipDoublon, ending on the FlippedTrueUnicFound material.
    /// </summary>
    public IEnumerator FlipTrueUnicFound()
    {
        _uniqueness = UniquenessEnum.FlippedTrueUnicFound;
        _meshCollider.enabled = false;

        var pos = _mainTransform.localPosition;
        {
            _mainTransform.localPosition = new Vector3(pos.x, pos.y, -10f);
        }
        _mainTransform.DOMoveZ(-10f, 0f);

        _animator.Play("Flip");

        yield return new WaitForSeconds(0.25f);

        _shapeMeshRenderer.material = ScriptableObjectsManager.MaterialLibrary.FlippedTrueUnicFound;
        {
            _mainTransform.localPosition = new Vector3(pos.x, pos.y, 0f);
        }


        var materialPropertyBlock = new MaterialPropertyBlock();
        MaterialHelper.TweenMaterialProperty(_shapeMeshRenderer, materialPropertyBlock, "_FlashAlpha", 1f, 0f, 0.3f);
    }

    public void FlipTrueUnicSkipped()
    {
        _uniqueness = UniquenessEnum.FlippedTrueUnicSkipped;
        _meshCollider.enabled = false;

        _shapeMeshRenderer.material = ScriptableObjectsManager.MaterialLibrary.FlippedTrueUnicSkipped;

        // Parenting with worldPositionStays false keeps the prefab's local offset relative to the
        // tile.
        GameObject skipEffect = Instantiate(ScriptableObjectsManager.PrefabLibrary.ParticleSystemSkipUnic);
        skipEffect.transform.SetParent(_mainTransform, false);
    }

    public void FlipTrueUnicSpoiled()
    {
        _uniqueness = UniquenessEnum.FlippedTrueUnicSpoiled;
        _meshCollider.enabled = false;

        _shapeMeshRenderer.material = ScriptableObjectsManager.MaterialLibrary.FlippedTrueUnicSpoiled;

        // Unlike the other grow calls, this one uses a fixed OutCirc easing rather than a
        // configured one.
        GrowOutline("True Unic Spoiled", ScriptableObjectsManager.Settings.TrueUnicSpoiledAnimationDuration, 1f, ScriptableObjectsManager.Settings.TrueUnicSpoiledAnimationEndScale, ScriptableObjectsManager.Settings.TrueUnicSpoiledAnimationOutlineStartColor, ScriptableObjectsManager.Settings.TrueUnicSpoiledAnimationOutlineEndColor, Ease.OutCirc);
    }

    /// <summary>
    /// Reuses the FalseUnic animation settings for the grow effect.
    /// </summary>
    public void FlipFalseUnicSpoiled()
    {
        _uniqueness = UniquenessEnum.FlippedFalseUnicSpoiled;
        _meshCollider.enabled = false;

        _shapeMeshRenderer.material = ScriptableObjectsManager.MaterialLibrary.FlippedFalseUnicSpoiled;

        GrowOutline("False Unic", ScriptableObjectsManager.Settings.FalseUnicAnimationDuration, 1f, ScriptableObjectsManager.Settings.FalseUnicAnimationEndScale, ScriptableObjectsManager.Settings.FalseUnicAnimationOutlineStartColor, ScriptableObjectsManager.Settings.FalseUnicAnimationOutlineEndColor, ScriptableObjectsManager.Settings.FalseUnicAnimationOutlineColorEasing);
    }

    /// <summary>
    /// Makes a temporary object that has no parent, at the tile's world position, with x and y at
    /// startScale, and clones the outline under it 0.1 in front. The object's scale tweens to
    /// endScale over DURATION, after which it is destroyed, while the clone's _Color goes from
    /// startColor to endColor with the given ease. For example, with start 1, end 2 and DURATION
    /// 0.5, the outline doubles in size over half a second and then disappears. Because the object
    /// has no parent, later scale changes on the tile do not affect it.
    /// </summary>
    private void GrowOutline(string gameObjectPrefix, float DURATION, float startScale, float endScale, Color startColor, Color endColor, Ease ease)
    {
        var growParentGO = new GameObject(gameObjectPrefix + " Animation");
        growParentGO.transform.position = _mainTransform.position;
        growParentGO.transform.localScale = new Vector3(startScale, startScale, 1f);
        
        var growGO = Instantiate(_outlineGameObject, growParentGO.transform);
        growGO.SetActive(true);
        var pos = growGO.transform.localPosition;
        growGO.transform.localPosition = new Vector3(pos.x, pos.y, -0.1f);
        
        // The float overload of DOScale also scales z, from 1 to endScale.
        growParentGO.transform.DOScale(endScale, DURATION).OnComplete(() => Destroy(growParentGO));

        var growGOMeshRenderer = growGO.GetComponent<MeshRenderer>();
        var materialPropertyBlock = new MaterialPropertyBlock();
        
        MaterialHelper.TweenMaterialProperty(growGOMeshRenderer, materialPropertyBlock, "_Color", startColor, endColor, DURATION).SetEase(ease);
    }

    /// <summary>
    /// Plays the found particle effect, waits 0.4 s, then grows an outline copy from scale 1 to
    /// UnicFoundAnimationEndScale while its colour tweens between the unique-show outline colours.
    /// </summary>
    public IEnumerator DoFoundUnicAnimation()
    {
        float DURATION = ScriptableObjectsManager.Settings.UnicFoundAnimationDuration;
        
        
        var effect = Instantiate(ScriptableObjectsManager.PrefabLibrary.UnicFoundParticleSystem, _mainTransform);
        effect.transform.position = _mainTransform.position;
        var localPos = effect.transform.localPosition;
        localPos.z = 0f;
        effect.transform.localPosition = localPos;
        
        yield return new WaitForSeconds(0.4f);
        
        var growParentGO = new GameObject("Found Unic Animation");
        growParentGO.transform.position = _mainTransform.position;
        
        var growGO = Instantiate(_outlineGameObject, growParentGO.transform);
        growGO.SetActive(true);
        var pos = growGO.transform.localPosition;
        growGO.transform.localPosition = new Vector3(pos.x, pos.y, -0.1f);
        
        growParentGO.transform.DOScale(ScriptableObjectsManager.Settings.UnicFoundAnimationEndScale, DURATION).OnComplete(() => Destroy(growParentGO));

        var growGOMeshRenderer = growGO.GetComponent<MeshRenderer>();
        var materialPropertyBlock = new MaterialPropertyBlock();
        
        yield return MaterialHelper.TweenMaterialProperty(growGOMeshRenderer, materialPropertyBlock, "_Color", ScriptableObjectsManager.Settings.UnicShowOutlineStartColor, ScriptableObjectsManager.Settings.UnicShowOutlineEndColor, DURATION).SetEase(ScriptableObjectsManager.Settings.UnicShowOutlineColorEasing);
    }

    /// <summary>
    /// A negative duration, which is the default of -1, falls back to ShapePositiveFlashDuration,
    /// while 0 is kept as given; so PositiveFlash() runs _FlashAlpha from 1 to 0 over that setting.
    /// It returns the tween so callers can chain OnComplete, as SetSelected does.
    /// </summary>
    public Tween PositiveFlash(float duration = -1f, float start = 1f, float end = 0f)
    {
        if(duration < 0f){ duration = ScriptableObjectsManager.Settings.ShapePositiveFlashDuration; }
        
        _materialPropertyBlock.SetFloat("_IsPositiveFlash", 1f);
        _shapeMeshRenderer.SetPropertyBlock(_materialPropertyBlock);
        
        return MaterialHelper.TweenMaterialProperty(_shapeMeshRenderer, _materialPropertyBlock, "_FlashAlpha", start, end, duration);
    }
    
    /// <summary>
    /// Same as PositiveFlash but with the flag set to 0 and ShapeNegativeFlashDuration as the
    /// fallback.
    /// </summary>
    public Tween NegativeFlash(float duration = -1f, float start = 1f, float end = 0f)
    {
        if(duration < 0f){ duration = ScriptableObjectsManager.Settings.ShapeNegativeFlashDuration; }
        
        _materialPropertyBlock.SetFloat("_IsPositiveFlash", 0f);
        _shapeMeshRenderer.SetPropertyBlock(_materialPropertyBlock);
        
        return MaterialHelper.TweenMaterialProperty(_shapeMeshRenderer, _materialPropertyBlock, "_FlashAlpha", start, end, duration);
    }
}
