/*
 * One pattern: its game and preview materials and the theme tint choice of its background and textures.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PatternSO", menuName = "Pattern SO")]
public class PatternSO : ScriptableObject
{
    [SerializeField] private Material _material;
    [SerializeField] private Material _previewMaterial;
    [SerializeField] private TintVariationEnum _bGTintVariation;
    [SerializeField] private List<TintVariationEnum> _texTintVariations = new List<TintVariationEnum>();

    public Material Material { get { return _material; } }
    public Material PreviewMaterial { get { return _previewMaterial; } }
    public TintVariationEnum BGTintVariation { get { return _bGTintVariation; } }
    public TintVariationEnum Tex1TintVariation { get { return GetTintVariationEnumForTexture(1); } }

    /// <summary>
    /// Tint choice of texture number textureIndex, counted from 1; Invariant when not set.
    /// </summary>
    public TintVariationEnum GetTintVariationEnumForTexture(int textureIndex)
    {
        if (textureIndex < 1 || textureIndex > _texTintVariations.Count) return TintVariationEnum.Invariant;
        return _texTintVariations[textureIndex - 1];
    }
}
