/*
 * Prefabs instantiated by the game.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds an entry to the Create menu that makes this asset. It is read through
/// ScriptableObjectsManager.PrefabLibrary.
/// </summary>
[CreateAssetMenu(fileName = "PrefabLibrarySO", menuName = "Prefab Library SO")]
public class PrefabLibrarySO : ScriptableObject
{
    /// <summary>
    /// Each field is an asset reference set in the Inspector and exposed below through a read-only
    /// property. Fields that are never assigned stay null.
    /// </summary>
    [SerializeField] private GameObject _bottomAlignedSubCollection;
    [SerializeField] private GameObject _coinFlowPrefab;
    [SerializeField] private GameObject _dummyPatternPackCollectionItemPrefab;
    [SerializeField] private GameObject _endGameCoinFlowPrefab;
    [SerializeField] private GameObject _goldFlowPrefab;
    [SerializeField] private GameObject _particleSystemSkipUnic;
    [SerializeField] private GameObject _patternPackCollectionItemPrefab;
    /// <summary>
    /// Unlike the rest, this field is a RuntimeAnimatorController, not a GameObject, so it is
    /// assigned to an Animator rather than instantiated.
    /// </summary>
    [SerializeField] private RuntimeAnimatorController _shapeAnimator;
    [SerializeField] private GameObject _temporaryFlipAppearParticleSystem;
    [SerializeField] private GameObject _topAlignedSubCollection;
    [SerializeField] private GameObject _unicFoundParticleSystem;
    [SerializeField] private GameObject _woodFlowPrefab;

    /// <summary>
    /// There are only getters, so code can read these references but cannot replace them at
    /// runtime.
    /// </summary>
    public GameObject BottomAlignedSubCollection { get { return _bottomAlignedSubCollection; } }
    public GameObject CoinFlowPrefab { get { return _coinFlowPrefab; } }
    public GameObject DummyPatternPackCollectionItemPrefab { get { return _dummyPatternPackCollectionItemPrefab; } }
    public GameObject EndGameCoinFlowPrefab { get { return _endGameCoinFlowPrefab; } }
    public GameObject GoldFlowPrefab { get { return _goldFlowPrefab; } }
    public GameObject ParticleSystemSkipUnic { get { return _particleSystemSkipUnic; } }
    public GameObject PatternPackCollectionItemPrefab { get { return _patternPackCollectionItemPrefab; } }
    public RuntimeAnimatorController ShapeAnimator { get { return _shapeAnimator; } }
    public GameObject TemporaryFlipAppearParticleSystem { get { return _temporaryFlipAppearParticleSystem; } }
    public GameObject TopAlignedSubCollection { get { return _topAlignedSubCollection; } }
    public GameObject UnicFoundParticleSystem { get { return _unicFoundParticleSystem; } }
    public GameObject WoodFlowPrefab { get { return _woodFlowPrefab; } }
}
