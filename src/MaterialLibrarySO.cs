/*
 * Materials shared by the patchwork shapes.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MaterialLibrarySO", menuName = "Material Library SO")]
public class MaterialLibrarySO : ScriptableObject
{
    /// <summary>
    /// Every entry is set in the inspector. An entry left empty is returned as null by its
    /// property.
    /// </summary>
    [SerializeField] private Material _flipped;
    [SerializeField] private Material _flippedFalseUnicSpoiled;
    [SerializeField] private Material _flippedToGenerateTrueUnic;
    [SerializeField] private Material _flippedTrueUnicFound;
    [SerializeField] private Material _flippedTrueUnicSkipped;
    [SerializeField] private Material _flippedTrueUnicSpoiled;
    [SerializeField] private Material _outline;
    [SerializeField] private Material _patchworkTriangleBG;
    [SerializeField] private Material _patchworkTriangleBGHoles;
    /// <summary>
    /// The two generated-false-unic flip states are stored as textures, not materials. Callers must
    /// apply them to a material themselves.
    /// </summary>
    [SerializeField] private Texture _texFlippedToGenerateFalseUnic;
    [SerializeField] private Texture _texFlippedToGenerateTemporaryFalseUnic;

    /// <summary>
    /// Read-only access: the properties return the assets as assigned, and nothing in this class
    /// replaces them at runtime.
    /// </summary>
    public Material Flipped { get { return _flipped; } }
    public Material FlippedFalseUnicSpoiled { get { return _flippedFalseUnicSpoiled; } }
    public Material FlippedToGenerateTrueUnic { get { return _flippedToGenerateTrueUnic; } }
    public Material FlippedTrueUnicFound { get { return _flippedTrueUnicFound; } }
    public Material FlippedTrueUnicSkipped { get { return _flippedTrueUnicSkipped; } }
    public Material FlippedTrueUnicSpoiled { get { return _flippedTrueUnicSpoiled; } }
    public Material Outline { get { return _outline; } }
    public Material PatchworkTriangleBG { get { return _patchworkTriangleBG; } }
    public Material PatchworkTriangleBGHoles { get { return _patchworkTriangleBGHoles; } }
    public Texture TexFlippedToGenerateFalseUnic { get { return _texFlippedToGenerateFalseUnic; } }
    public Texture TexFlippedToGenerateTemporaryFalseUnic { get { return _texFlippedToGenerateTemporaryFalseUnic; } }
}
