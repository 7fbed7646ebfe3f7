/*
 * Shows a pack's patterns on a row of carousel images. Each image flips closed and opens again
 * showing either the pattern's material or, for an uncollected pattern, a null material. OnEnable
 * folds every image first, DoDisplayPack staggers the flips, and FoldImages closes them all.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PackCarrouselPanelUIController : MonoBehaviour
{
    [SerializeField]
    private List<CarrouselImageUIController> _images;

    private SoundManager _soundManager;

    private void Awake()
    {
        // Sound comes from a SoundManager on the scene object named "Global Controllers", which
        // must exist by Awake.
        _soundManager = GameObject.Find("Global Controllers").GetComponent<SoundManager>();
    }

    private void OnEnable()
    {
        this.ResetImages();
    }

    #region Pack display routines
    public IEnumerator DoDisplayPack(PatternPackCollectionItem pack, PatternPreviewMaterialHelper materialHelper)
    {
        int index = 0;
        foreach (PatternSO pattern in pack.PatternPack.Patterns)
        {
            // Patterns beyond the number of images are not shown.
            if (index >= _images.Count)
            {
                break;
            }

            // A completed pack reveals every pattern; otherwise only the indexes listed in
            // CollectingIndexes are revealed.
            if (pack.State == PatternPackCollectionItemState.Complete || pack.CollectingIndexes.Contains(index))
            {
                StartCoroutine(this.DoChangePattern(index, materialHelper.GetMaterial(pattern)));
            }
            else
            {
                // Mysterious pattern
                StartCoroutine(DoChangePattern(index, null));
            }

            // Flips are started, not awaited, 0.05 s apart; with 4 images the last one starts at
            // 0.15 s and ends at about 0.65 s, since each flip takes 0.2 + 0.3 s.
            yield return new WaitForSeconds(0.05f);

            index++;
        }
        yield return null;
    }

    private IEnumerator DoChangePattern(int index, Material material)
    {
        _images[index].transform.DOKill();
        _images[index].transform.DOScaleY(0, 0.2f).SetEase(Ease.InOutCirc);
        // The wait matches the 0.2 s fold, so the material swaps while the image is flat.
        yield return new WaitForSeconds(0.2f);
        if (material != null)
        {
            _soundManager.PlayCollectionShardCollectedSound();
        }
        else
        {
            _soundManager.PlayCollectionShardNotCollectedSound();
        }

        _images[index].SetMaterialImage(material);
        _images[index].transform.DOScaleY(1, 0.3f).SetEase(Ease.InOutCirc);
    }

    #endregion

    #region Reset/Fold routines
    public void ResetImages()
    {
        foreach (CarrouselImageUIController image in _images)
        {
            image.transform.DOKill();
            // A Y scale of 0 hides each image at once, without a tween.
            image.transform.localScale = new Vector3(1, 0, 1);
        }
    }
    public void FoldImages(float duration = 0.15f)
    {
        foreach (CarrouselImageUIController image in _images)
        {
            image.transform.DOKill();
            image.transform.DOScaleY(0, duration).SetEase(Ease.InOutCirc);
        }
    }

    #endregion
}
