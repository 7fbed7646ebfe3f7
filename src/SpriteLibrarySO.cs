/*
 * Sprites shared by the game's UI.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets the asset be created from the editor's Create menu. Its sprites are set there in the
/// inspector.
/// </summary>
[CreateAssetMenu(fileName = "SpriteLibrarySO", menuName = "Sprite Library SO")]
public class SpriteLibrarySO : ScriptableObject
{
    /// <summary>
    /// Serialized private fields are filled in the inspector. The getters below give read-only
    /// access to them.
    /// </summary>
    [SerializeField] private Sprite _check;
    [SerializeField] private Sprite _collection_Collecting;
    [SerializeField] private Sprite _collection_Complete;
    /// <summary>
    /// LevelSprites returns this same list and not a copy, so a caller that changes it changes the
    /// asset's list.
    /// </summary>
    [SerializeField] private List<Sprite> _levelSprites;
    [SerializeField] private Sprite _patternDeckItem_Empty;
    [SerializeField] private Sprite _patternDeckItem_Locked;
    [SerializeField] private Sprite _patternDeckItem_Randomized;
    [SerializeField] private Sprite _patternDeckItem_SelectionRandomize;
    [SerializeField] private Sprite _patternDeckItem_SelectionRemove;
    [SerializeField] private Sprite _share;
    /// <summary>
    /// Coins and pattern pack tokens each come in a Dark and a Light sprite, and callers choose
    /// which one to show.
    /// </summary>
    [SerializeField] private Sprite _virtualMoney_Coin_Dark;
    [SerializeField] private Sprite _virtualMoney_Coin_Light;
    [SerializeField] private Sprite _virtualMoney_Gold;
    [SerializeField] private Sprite _virtualMoney_PatternPackToken_Dark;
    [SerializeField] private Sprite _virtualMoney_PatternPackToken_Light;
    [SerializeField] private Sprite _virtualMoney_Wood;
    [SerializeField] private Sprite _watchAds;

    /// <summary>
    /// The properties have no setters, so code can only change the sprites through this asset in
    /// the editor.
    /// </summary>
    public Sprite Check { get { return _check; } }
    public Sprite Collection_Collecting { get { return _collection_Collecting; } }
    public Sprite Collection_Complete { get { return _collection_Complete; } }
    public List<Sprite> LevelSprites { get { return _levelSprites; } }
    public Sprite PatternDeckItem_Empty { get { return _patternDeckItem_Empty; } }
    public Sprite PatternDeckItem_Locked { get { return _patternDeckItem_Locked; } }
    public Sprite PatternDeckItem_Randomized { get { return _patternDeckItem_Randomized; } }
    public Sprite PatternDeckItem_SelectionRandomize { get { return _patternDeckItem_SelectionRandomize; } }
    public Sprite PatternDeckItem_SelectionRemove { get { return _patternDeckItem_SelectionRemove; } }
    public Sprite Share { get { return _share; } }
    public Sprite VirtualMoney_Coin_Dark { get { return _virtualMoney_Coin_Dark; } }
    public Sprite VirtualMoney_Coin_Light { get { return _virtualMoney_Coin_Light; } }
    public Sprite VirtualMoney_Gold { get { return _virtualMoney_Gold; } }
    public Sprite VirtualMoney_PatternPackToken_Dark { get { return _virtualMoney_PatternPackToken_Dark; } }
    public Sprite VirtualMoney_PatternPackToken_Light { get { return _virtualMoney_PatternPackToken_Light; } }
    public Sprite VirtualMoney_Wood { get { return _virtualMoney_Wood; } }
    public Sprite WatchAds { get { return _watchAds; } }
}
