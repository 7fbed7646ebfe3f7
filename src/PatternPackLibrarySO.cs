/*
 * All pattern packs, looked up by ID, and the ID of the pack every new player starts with.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PatternPackLibrarySO", menuName = "Pattern Pack Library SO")]
public class PatternPackLibrarySO : ScriptableObject
{
    [SerializeField] private List<PatternPackSO> _packs = new List<PatternPackSO>();
    [SerializeField] private string _starterPatternPackID;

    public List<PatternPackSO> Packs { get { return _packs; } }

    /// <summary>
    /// The pack with this ID, or null when none has it.
    /// </summary>
    public PatternPackSO Get(string id)
    {
        return _packs.Find(e => e.ID == id);
    }

    public string GetStarterPatternPackID()
    {
        return _starterPatternPackID;
    }
}
