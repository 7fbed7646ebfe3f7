/*
 * The gifts and their parts (level completed, booster, mode token, pack token, coins, wood or
 * gold, pattern pack, pattern pack shard): each part adds itself to a completion offset and gives
 * its name, preview, tip, message and menu animation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A gift is only its list of parts. Rewards, names, previews and menu animations all come from the
/// parts one by one.
/// </summary>
public interface IGift
{
    List<IGiftPart> GiftParts { get; }
}

public interface IGiftPart
{
    int Count { get; }
    /// <summary>
    /// Each part writes its reward into a CompletionOffset shared by all parts. A gift's whole
    /// reward is gathered by calling this on every part with the same offset.
    /// </summary>
    void UpdateCompletionOffset(CompletionOffset offset);
    string GetName();
    Sprite GetPreview();
    string GetTip();
    string GetMessage();
    AnimateMenuPanelEventArgs GetAnimateMenuPanelEventArgs();
}

[Serializable]
public class DefaultGift : IGift
{
    private List<IGiftPart> _giftParts;

    public List<IGiftPart> GiftParts { get { return _giftParts; } }

    /// <summary>
    /// The list passed in is kept as is, so later changes the caller makes to it show through
    /// GiftParts.
    /// </summary>
    public DefaultGift(List<IGiftPart> giftParts)
    {
        _giftParts = giftParts;
    }
}

[Serializable]
public class LevelCompletedGift : IGift
{
    private List<IGiftPart> _giftParts;

    public List<IGiftPart> GiftParts { get { return _giftParts; } }

    /// <summary>
    /// The level-completed part is always first, followed by the given parts in order. giftParts
    /// must not be null, because AddRange throws on null.
    /// </summary>
    public LevelCompletedGift(int nbDeckItem, bool hasUnlockedNewSlot, List<IGiftPart> giftParts)
    {
        _giftParts = new List<IGiftPart> { new LevelCompletedGiftPart(nbDeckItem, hasUnlockedNewSlot) };
        _giftParts.AddRange(giftParts);
    }
}

[Serializable]
public class PatternPackGift : IGift
{
    private List<IGiftPart> _giftParts;

    public List<IGiftPart> GiftParts { get { return _giftParts; } }

    public PatternPackGift(string packId)
    {
        _giftParts = new List<IGiftPart> { new PatternPackGiftPart(packId) };
    }
}

[Serializable]
public class PatternPackShardGift : IGift
{
    private List<IGiftPart> _giftParts;

    public List<IGiftPart> GiftParts { get { return _giftParts; } }

    /// <summary>
    /// No shard is set yet: PatternPackID stays null until UpdateShardGiftWhenPlayerHasChosen fills
    /// it in. Until then the part's UpdateCompletionOffset writes a null shard.
    /// </summary>
    public PatternPackShardGift()
    {
        _giftParts = new List<IGiftPart> { new PatternPackShardGiftPart() };
    }

    /// <summary>
    /// Used when the shard is already known, so the part carries its pack and index from the start.
    /// </summary>
    public PatternPackShardGift(CollectedShard collectedShard)
    {
        _giftParts = new List<IGiftPart> { new PatternPackShardGiftPart(collectedShard.PatternPackID, collectedShard.ShardIndex) };
    }
}

[Serializable]
public abstract class BaseGiftPart : IGiftPart
{
    /// <summary>
    /// Each subclass constructor sets this. It is serialized through SerializeField so the count
    /// survives saving.
    /// </summary>
    [SerializeField] protected int _count;

    public int Count { get { return _count; } }

    public abstract void UpdateCompletionOffset(CompletionOffset offset);
    public abstract string GetName();
    public abstract Sprite GetPreview();

    /// <summary>
    /// Defaults are an empty tip, a null message and no menu animation. Subclasses override only
    /// the ones they use.
    /// </summary>
    public virtual string GetTip()
    {
        return string.Empty;
    }

    public virtual string GetMessage()
    {
        return null;
    }

    public virtual AnimateMenuPanelEventArgs GetAnimateMenuPanelEventArgs()
    {
        return new AnimateMenuPanelEventArgs(AnimateMenuPanelEventArgsEnum.None);
    }
}

[Serializable]
public class LevelCompletedGiftPart : BaseGiftPart
{
    private int _nbDeckItem;
    private bool _hasUnlockedNewSlot;

    public LevelCompletedGiftPart(int nbDeckItem, bool hasUnlockedNewSlot)
    {
        _nbDeckItem = nbDeckItem;
        _hasUnlockedNewSlot = hasUnlockedNewSlot;
        _count = 1;
    }

    public override void UpdateCompletionOffset(CompletionOffset offset)
    {
        // The OR keeps the flag true once any part has set it. A part whose slot flag is false
        // never clears it.
        offset.UnlockDeckSlot = offset.UnlockDeckSlot || _hasUnlockedNewSlot;
    }

    public override string GetName()
    {
        return I2.Loc.ScriptLocalization.general.level_complete;
    }

    public override Sprite GetPreview()
    {
        List<Sprite> levelSprites = ScriptableObjectsManager.SpriteLibrary.LevelSprites;
        // An index outside the sprite list gives a null preview instead of throwing. For example,
        // _nbDeckItem 5 with 3 level sprites gives null, and so does any negative value.
        return _nbDeckItem >= 0 && _nbDeckItem < levelSprites.Count ? levelSprites[_nbDeckItem] : null;
    }

    public override string GetTip()
    {
        // The tip follows the slot flag: the new-slot text when a slot was unlocked, otherwise the
        // insufficient-rank text.
        return _hasUnlockedNewSlot ? I2.Loc.ScriptLocalization.desc.new_slot_unlocked : I2.Loc.ScriptLocalization.tip.insufficient_rank_to_unlock_slot;
    }

    public override AnimateMenuPanelEventArgs GetAnimateMenuPanelEventArgs()
    {
        return new AnimateMenuPanelEventArgs(_hasUnlockedNewSlot ? AnimateMenuPanelEventArgsEnum.UnlockDeckSlot : AnimateMenuPanelEventArgsEnum.None);
    }
}

[Serializable]
public class BoosterGiftPart : BaseGiftPart
{
    private BoosterTypeEnum _boosterType;

    public BoosterGiftPart(BoosterTypeEnum boosterType, int count)
    {
        _boosterType = boosterType;
        _count = count;
    }

    public override void UpdateCompletionOffset(CompletionOffset offset)
    {
        // A booster type not listed here leaves the offset unchanged. GetName, by contrast, falls
        // back to the UnicBomb name for any unmatched type.
        switch (_boosterType)
        {
            case BoosterTypeEnum.Hint:
                offset.HintBoostOffset += _count;
                break;
            case BoosterTypeEnum.TimeFreeze:
                offset.TimeFreezeBoostOffset += _count;
                break;
            case BoosterTypeEnum.FlipBunch:
                offset.FlipBunchBoostOffset += _count;
                break;
            case BoosterTypeEnum.UnicBomb:
                offset.UnicBombBoostOffset += _count;
                break;
        }
    }

    public override string GetName()
    {
        switch (_boosterType)
        {
            case BoosterTypeEnum.Hint:
                return I2.Loc.ScriptLocalization.general.booster_hint;
            case BoosterTypeEnum.TimeFreeze:
                return I2.Loc.ScriptLocalization.general.booster_timefreeze;
            case BoosterTypeEnum.FlipBunch:
                return I2.Loc.ScriptLocalization.general.booster_flipbunch;
            default:
                return I2.Loc.ScriptLocalization.general.booster_unicbomb;
        }
    }

    public override Sprite GetPreview()
    {
        return null;
    }

    public override string GetTip()
    {
        return I2.Loc.ScriptLocalization.general.booster;
    }
}

[Serializable]
public class GameModeTokenGiftPart : BaseGiftPart
{
    private GameModeTokenEnum _tokenType;

    public GameModeTokenGiftPart(GameModeTokenEnum tokenType, int count)
    {
        _tokenType = tokenType;
        _count = count;
    }

    public override void UpdateCompletionOffset(CompletionOffset offset)
    {
        // Every token type other than UnlimitedTime is counted as UnlimitedFlip, here and in
        // GetName and GetMessage.
        if (_tokenType == GameModeTokenEnum.UnlimitedTime)
        {
            offset.UnlimitedTimeOffset += _count;
        }
        else
        {
            offset.UnlimitedFlipOffset += _count;
        }
    }

    public override string GetName()
    {
        return _tokenType == GameModeTokenEnum.UnlimitedTime ? I2.Loc.ScriptLocalization.general.unlimited_time_title : I2.Loc.ScriptLocalization.general.unlimited_flip_title;
    }

    public override Sprite GetPreview()
    {
        return null;
    }

    public override string GetTip()
    {
        return I2.Loc.ScriptLocalization.general.token;
    }

    public override string GetMessage()
    {
        return _tokenType == GameModeTokenEnum.UnlimitedTime ? I2.Loc.ScriptLocalization.desc.unlimited_gamemode_time_gift : I2.Loc.ScriptLocalization.desc.unlimited_gamemode_flip_gift;
    }
}

[Serializable]
public class PatternPackTokenGiftPart : BaseGiftPart
{
    public PatternPackTokenGiftPart()
    {
        _count = 1;
    }

    /// <summary>
    /// A pattern pack token adds nothing to the completion offset. It still has a name, a preview
    /// and the default tip.
    /// </summary>
    public override void UpdateCompletionOffset(CompletionOffset offset)
    {
    }

    public override string GetName()
    {
        return I2.Loc.ScriptLocalization.general.patternpack_token;
    }

    public override Sprite GetPreview()
    {
        return ScriptableObjectsManager.SpriteLibrary.VirtualMoney_PatternPackToken_Light;
    }
}

[Serializable]
public class VirtualMoneyGiftPart : BaseGiftPart
{
    private VirtualMoneyTypeEnum _virtualMoneyType;
    private bool _isDirectToStock;

    public VirtualMoneyGiftPart(VirtualMoneyTypeEnum virtualMoneyType, int count, bool isDirectToStock)
    {
        _virtualMoneyType = virtualMoneyType;
        _count = count;
        _isDirectToStock = isDirectToStock;
    }

    /// <summary>
    /// Coins never go to the chest; wood and gold do unless _isDirectToStock is set. For example, 5
    /// wood with _isDirectToStock false adds 5 to WoodInChestOffset and animates the Chest panel.
    /// With _isDirectToStock true the 5 go to WoodOffset and the VirtualMoney panel animates.
    /// </summary>
    private bool GoesToChest { get { return !_isDirectToStock && _virtualMoneyType != VirtualMoneyTypeEnum.Coin; } }

    public override void UpdateCompletionOffset(CompletionOffset offset)
    {
        switch (_virtualMoneyType)
        {
            case VirtualMoneyTypeEnum.Wood:
                if (GoesToChest) offset.WoodInChestOffset += _count;
                else offset.WoodOffset += _count;
                break;
            case VirtualMoneyTypeEnum.Gold:
                if (GoesToChest) offset.GoldInChestOffset += _count;
                else offset.GoldOffset += _count;
                break;
            case VirtualMoneyTypeEnum.Coin:
                offset.CoinOffset += _count;
                break;
        }
    }

    public override string GetName()
    {
        switch (_virtualMoneyType)
        {
            case VirtualMoneyTypeEnum.Wood:
                // The plural is used only when _count is above 1, so a count of 1, 0 or less uses
                // the singular. Coins have one name for every count.
                return _count > 1 ? I2.Loc.ScriptLocalization.general.wood_plural : I2.Loc.ScriptLocalization.general.wood;
            case VirtualMoneyTypeEnum.Gold:
                return _count > 1 ? I2.Loc.ScriptLocalization.general.gold_plural : I2.Loc.ScriptLocalization.general.gold;
            default:
                return I2.Loc.ScriptLocalization.general.coin;
        }
    }

    public override Sprite GetPreview()
    {
        switch (_virtualMoneyType)
        {
            case VirtualMoneyTypeEnum.Wood:
                return ScriptableObjectsManager.SpriteLibrary.VirtualMoney_Wood;
            case VirtualMoneyTypeEnum.Gold:
                return ScriptableObjectsManager.SpriteLibrary.VirtualMoney_Gold;
            default:
                return ScriptableObjectsManager.SpriteLibrary.VirtualMoney_Coin_Light;
        }
    }

    public override AnimateMenuPanelEventArgs GetAnimateMenuPanelEventArgs()
    {
        // The animation carries the money type and count so the panel can show the amount that
        // arrives.
        return new AnimateMenuPanelEventArgs(GoesToChest ? AnimateMenuPanelEventArgsEnum.Chest : AnimateMenuPanelEventArgsEnum.VirtualMoney, _virtualMoneyType, _count);
    }
}

[Serializable]
public class PatternPackGiftPart : BaseGiftPart
{
    private string _patternPackID;

    public PatternPackGiftPart(string patternPackID)
    {
        _patternPackID = patternPackID;
        _count = 1;
    }

    public override void UpdateCompletionOffset(CompletionOffset offset)
    {
        // This assigns rather than adds. If several pattern pack parts update the same offset, the
        // last one wins.
        offset.PatternPackID = _patternPackID;
    }

    public override string GetName()
    {
        return I2.Loc.ScriptLocalization.general.patternpack;
    }

    public override Sprite GetPreview()
    {
        PatternPackSO pack = ScriptableObjectsManager.PatternPackLibrary.Get(_patternPackID);
        // When the library returns null for the ID, the preview is null instead of throwing.
        return pack != null ? pack.PreviewSprite : null;
    }

    public override string GetTip()
    {
        return I2.Loc.ScriptLocalization.general.unlocked;
    }

    public override AnimateMenuPanelEventArgs GetAnimateMenuPanelEventArgs()
    {
        return new AnimateMenuPanelEventArgs(AnimateMenuPanelEventArgsEnum.ForcePatternPackInDeck, patternPackID: _patternPackID);
    }
}

[Serializable]
public class PatternPackShardGiftPart : BaseGiftPart
{
    /// <summary>
    /// Public fields let GiftCollection.UpdateShardGiftWhenPlayerHasChosen write the chosen shard
    /// after the part is created.
    /// </summary>
    public bool ChosenByPlayer;
    public PackToDiscoverFilterEnum PackToDiscoverFilter;
    public string PatternPackID;
    public int ShardIndex;

    public PatternPackShardGiftPart()
    {
        ChosenByPlayer = true;
        PackToDiscoverFilter = PackToDiscoverFilterEnum.OneOfEach;
        _count = 1;
    }

    public PatternPackShardGiftPart(string patternPackID, int shardIndex)
    {
        PatternPackID = patternPackID;
        ShardIndex = shardIndex;
        _count = 1;
    }

    public override void UpdateCompletionOffset(CompletionOffset offset)
    {
        // While no pack is set, the offset's shard is set to null. This replaces any shard an
        // earlier part wrote.
        offset.PatternPackShard = PatternPackID != null ? new CollectedShard(PatternPackID, ShardIndex) : null;
    }

    public override string GetName()
    {
        return I2.Loc.ScriptLocalization.general.new_shard;
    }

    public override Sprite GetPreview()
    {
        return ScriptableObjectsManager.SpriteLibrary.Collection_Collecting;
    }

    public override string GetTip()
    {
        return I2.Loc.ScriptLocalization.general.collectible;
    }
}
