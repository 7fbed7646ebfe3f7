/*
 * Builds a shop preview row for one pattern pack and labels its shard collection progress. Setup
 * fills the horizontal preview panel with one image per pattern and tightens the spacing to match.
 * It then calls RefreshShardCollectionView, which can be called again later to re-read progress
 * from UserDataManager.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

public class BuyablePatternPackItemUIController : MonoBehaviour
{
    private PatternPackSO _patternPack;
    public PatternPackSO PatternPack
    {
        get { return _patternPack; }
    }

    [SerializeField]
    private Button _previewButton;
    public Button PreviewButton
    {
        get { return _previewButton; }
    }

    [SerializeField]
    private HorizontalLayoutGroup _previewPanel;

    [SerializeField]
    private TextMeshProUGUI _shardCollectionStatusText;

    private float _initialSpacing;
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Setup(PatternPackSO pack)
    {
        _initialSpacing = _previewPanel.spacing;
        _patternPack = pack;
        Image[] previewImages = _previewPanel.GetComponentsInChildren<Image>();
        
        // The second Image found under the panel is the template. It shows pattern 0, and each
        // pattern from 1 onward gets a clone of it with its own preview material.
        previewImages[1].material = pack.Patterns[0].PreviewMaterial;
        
        int nbPatterns = pack.Patterns.Count;
        
        for (int ii = 1; ii < nbPatterns; ii++)
        {
            Image img = Object.Instantiate(previewImages[1]);
            img.transform.SetParent(_previewPanel.gameObject.transform, false);
            img.material = pack.Patterns[ii].PreviewMaterial;
        }
        
        // Spacing is scaled by (n-1)/n. A spacing of 20 with 4 patterns becomes 15, and a single
        // pattern gives 0.
        _previewPanel.spacing = _initialSpacing/(nbPatterns)*(nbPatterns-1);
        
        RefreshShardCollectionView();
    }

    public void RefreshShardCollectionView()
    {
        if (_patternPack.UnlockableWithShard)
        {
            if (UserDataManager.GameCompletion.ShardCollection.UnlockedPatternPackIDs.Contains(
                _patternPack.ID))
            {
                _shardCollectionStatusText.text = "Collected!";
            }
            else
            {
                // SingleOrDefault expects at most one collecting entry per pack ID and throws if
                // there are more. When there is no entry, the label reads Mysterious.
                CollectingPatternPack collectingPatternPack =
                    UserDataManager.GameCompletion.ShardCollection.CollectingPatternPacks.SingleOrDefault(e =>
                        e.PatternPackID == _patternPack.ID);

                if (collectingPatternPack != null)
                {
                    _shardCollectionStatusText.text = string.Format("Found {0}/{1}",
                        collectingPatternPack.CollectedShardIndexes.Count, _patternPack.Patterns.Count);
                }
                else
                {
                    _shardCollectionStatusText.text = "Mysterious";
                }
            }
        }
        else
        {
            _shardCollectionStatusText.text = "N/A";
        }
    }
}
