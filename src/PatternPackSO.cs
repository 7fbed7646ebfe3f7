/*
 * A pattern pack: ID, type, patterns, preview sprite, preferred theme and unlock rules.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds an entry to Unity's Create menu that makes a new pack asset named PatternPackSO. The
/// library's Get finds a pack by comparing its ID field.
/// </summary>
[CreateAssetMenu(fileName = "PatternPackSO", menuName = "Pattern Pack SO")]
public class PatternPackSO : ScriptableObject
{
    [SerializeField] private string _iD;
    [SerializeField] private PackTypeEnum _packType;
    [SerializeField] private List<PatternSO> _patterns = new List<PatternSO>();
    [SerializeField] private Sprite _previewSprite;
    [SerializeField] private ThemeSO _preferredTheme;
    /// <summary>
    /// The collection preview skips obsolete packs entirely, so they are never counted or listed
    /// there.
    /// </summary>
    [SerializeField] private bool _isObsolete;
    /// <summary>
    /// Defaults to true. When false, the collection preview lists the pack as complete whatever
    /// shards have been collected.
    /// </summary>
    [SerializeField] private bool _unlockableWithShard = true;
    [SerializeField] private int _specialPrice;

    public string ID { get { return _iD; } }
    public PackTypeEnum PackType { get { return _packType; } }
    public List<PatternSO> Patterns { get { return _patterns; } }
    public Sprite PreviewSprite { get { return _previewSprite; } }
    public ThemeSO PreferredTheme { get { return _preferredTheme; } }
    public bool IsObsolete { get { return _isObsolete; } }
    public bool UnlockableWithShard { get { return _unlockableWithShard; } }
    public int SpecialPrice { get { return _specialPrice; } }
}
