/*
 * Lays out owned picture packs as a horizontal row of sub-collections inside a scroll view.
 * DoSetup collects the sub-collections already in the hierarchy, uses three quarters of the first
 * one's width as a step, and appends sub-collections until the content fills the view.
 * DoAddAndRegisterOwnedPatternPack puts a pack into the first sub-collection with a free
 * placeholder, appending a new one when none has room. Lookups by pack ID scan every
 * sub-collection to refresh a pack, alert that it became owned, or toggle selection alerts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OwnedCollectionUIController : MonoBehaviour
{
    [SerializeField] private RectTransform _ownedCollection;

    private List<OwnedSubCollectionUIController> _subCollections;

    private float _scrollViewWidth;
    private float _subCollectionWidth;

    public IEnumerator DoSetup()
    {
        RectTransform rect = this.gameObject.GetComponent<RectTransform>();
        // The width of this component's own rect stands for the visible scroll width.
        _scrollViewWidth = rect.rect.width;

        // Find sub collections
        OwnedSubCollectionUIController[] alreadyThere = this.gameObject.GetComponentsInChildren<OwnedSubCollectionUIController>();
        _subCollections = new List<OwnedSubCollectionUIController>();

        for (int i = 0; i < alreadyThere.Length; i++)
        {
            _subCollections.Add(alreadyThere[i]);
        }

        // At least one sub-collection must already be a child, or index 0 throws; a first one 400
        // wide gives a step of 300.
        rect = _subCollections[0].gameObject.GetComponent<RectTransform>();
        _subCollectionWidth = rect.rect.width * 0.75f;

        // Fill in place holders
        yield return StartCoroutine(DoAddEmptyPlaceHolderToLookGood());
    }

    public IEnumerator DoAddAndRegisterOwnedPatternPack(MenuUIController menuController, PatternPackSO ownedPack)
    {
        int currentSubCollectionIndex = 0;
        bool hasFoundInsertionPoint = false;

        // First-fit: sub-collections are tried in list order, so earlier ones fill before later
        // ones.
        while (hasFoundInsertionPoint == false && currentSubCollectionIndex < _subCollections.Count)
        {
            hasFoundInsertionPoint = _subCollections[currentSubCollectionIndex].HasAvailablePlaceHolder();

            if (hasFoundInsertionPoint == false)
            {
                currentSubCollectionIndex += 1;
            }
        }

        if (hasFoundInsertionPoint == false)
        {
            yield return StartCoroutine(DoWaitAddSubCollection());

            // The newly appended sub-collection is always last in the list.
            currentSubCollectionIndex = _subCollections.Count - 1;
        }

        _subCollections[currentSubCollectionIndex].AddAndRegisterOwnedPack(menuController, ownedPack);

        yield return null;
    }

    OwnedPackUIController GetOwnedPack(string patternPackID)
    {
        OwnedPackUIController ownedPack = null;

        foreach(OwnedSubCollectionUIController subCollection in _subCollections)
        {
            // Entries with a null Pack are skipped; SingleOrDefault throws if one sub-collection
            // holds the ID twice, and the first sub-collection with a match wins.
            ownedPack = subCollection.OwnedPacks.SingleOrDefault(pack => pack.Pack != null && pack.Pack.ID == patternPackID);
            if(ownedPack != null)
            {
                break;
            }
        }

        return ownedPack;
    }

    public void RefreshOwnedPack(string patternPackID)
    {
        OwnedPackUIController ownedPackUIController = GetOwnedPack(patternPackID);

        if(ownedPackUIController != null)
        {
            ownedPackUIController.RefreshView();
        }
    }

    public void AlertPackHasJustBecomeOwned(string patternPackID)
    {
        OwnedPackUIController ownedPackUIController = GetOwnedPack(patternPackID);

        if (ownedPackUIController != null)
        {
            ownedPackUIController.AlertHasJustBecomeOwned();
        }
    }

    /// <summary>
    /// Passing false stops alerts on every owned pack rather than only those available for
    /// selection.
    /// </summary>
    public void DisplayOwnedPacksAvailableForSelection(bool display = true)
    {
        foreach (OwnedSubCollectionUIController subCollection in _subCollections)
        {
            foreach(OwnedPackUIController ownedPack in subCollection.OwnedPacks)
            {
                if(display == true)
                {
                    ownedPack.AlertIfAvailableForSelection();
                }
                else
                {
                    ownedPack.StopAlerting();
                }
            }
        }
    }

    IEnumerator DoAddEmptyPlaceHolderToLookGood()
    {
        int safeStop = 0;

        // Adds while content width plus one step is below the view width, at most 8 times; with a
        // 1080 view and a 300 step, 600 of content adds one, 900 stops.
        while (((_ownedCollection.rect.width + _subCollectionWidth) < _scrollViewWidth)
            && (safeStop < 8))
        {
            safeStop += 1;

            // Each add yields to the end of the frame, so the next width check reads the updated
            // layout.
            yield return StartCoroutine(DoWaitAddSubCollection());
        }
    }

    IEnumerator DoWaitAddSubCollection()
    {
        GameObject newSubCollection = null;

        // Parity of the current count alternates alignment: counts 0, 2, 4 get top-aligned, 1, 3,
        // 5 bottom-aligned, including sub-collections found at setup.
        if (_subCollections.Count % 2 == 0)
        {
            newSubCollection = Instantiate(ScriptableObjectsManager.PrefabLibrary.TopAlignedSubCollection);
        }
        else
        {
            newSubCollection = Instantiate(ScriptableObjectsManager.PrefabLibrary.BottomAlignedSubCollection);
        }

        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position.
        newSubCollection.transform.SetParent(_ownedCollection, false);

        OwnedSubCollectionUIController newSubCollectionController = newSubCollection.GetComponent<OwnedSubCollectionUIController>();
        // The index is the list position the new sub-collection is about to take.
        newSubCollectionController.SetIndex(_subCollections.Count);

        _subCollections.Add(newSubCollectionController);

        yield return new WaitForEndOfFrame(); // Let extra space placeholders update their size prior to next iteration
    }
}
