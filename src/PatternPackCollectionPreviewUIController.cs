/*
 * The menu's preview of one pack type's collection: counts the complete packs not yet owned
 * and lists the packs not owned (complete, collecting, then mysterious), read from the player's
 * progress each time.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PatternPackCollectionPreviewUIController : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _counterText;
    [SerializeField] private Image _stateImage;

    private PackTypeEnum _packType;

    // Read from the player's progress each time, so gifts opened after Setup are seen.
    private List<PatternPackCollectionItem> _items => Items();

    public bool HasCompletePack => _items.Exists(e => e.State == PatternPackCollectionItemState.Complete);

    public bool HasMysteriousPack => _items.Exists(e => e.State == PatternPackCollectionItemState.Mysterious);

    public bool CanBrowse => _items.Exists(e => e.State != PatternPackCollectionItemState.Mysterious);

    public void Setup(PackTypeEnum packType)
    {
        _packType = packType;
    }

    private List<PatternPackCollectionItem> Items()
    {
        var items = new List<PatternPackCollectionItem>();
        GameCompletion completion = UserDataManager.GameCompletion;
        foreach (PatternPackSO pack in ScriptableObjectsManager.PatternPackLibrary.Packs)
        {
            if (pack.PackType != _packType || pack.IsObsolete || completion.SavedOwnedPatternPackIds.Contains(pack.ID))
            {
                continue;
            }

            CollectingPatternPack collectingPack = completion.ShardCollection.CollectingPatternPacks.FirstOrDefault(e => e.PatternPackID == pack.ID);
            // A pack not unlocked with shards is on sale as it is.
            if (completion.ShardCollection.UnlockedPatternPackIDs.Contains(pack.ID) || !pack.UnlockableWithShard)
            {
                items.Add(new PatternPackCollectionItem(pack, true));
            }
            else if (collectingPack != null)
            {
                items.Add(new PatternPackCollectionItem(pack, collectingPack.CollectedShardIndexes));
            }
            else
            {
                items.Add(new PatternPackCollectionItem(pack, false));
            }
        }
        return items;
    }

    public void RemovePack(PatternPackSO pack)
    {
        // An owned pack is no longer listed.
        RefreshView();
    }

    public List<PatternPackCollectionItem> GetOrderedPackList()
    {
        return _items.Where(e => e.State == PatternPackCollectionItemState.Complete)
            .Concat(_items.Where(e => e.State == PatternPackCollectionItemState.Collecting))
            .Concat(_items.Where(e => e.State == PatternPackCollectionItemState.Mysterious))
            .ToList();
    }

    public void RefreshView()
    {
        int nbComplete = _items.Count(e => e.State == PatternPackCollectionItemState.Complete);
        _counterText.text = nbComplete.ToString();
        _stateImage.gameObject.SetActive(nbComplete > 0);
        if (nbComplete > 0)
        {
            _stateImage.sprite = ScriptableObjectsManager.SpriteLibrary.Collection_Complete;
            _stateImage.transform.DOKill();
            _stateImage.transform.localScale = Vector3.one;
            _stateImage.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.4f, 10, 1);
        }
    }
}
