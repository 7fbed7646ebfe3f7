/*
 * Groups up to three owned-pack slots. It fills the first empty slot with a pack and wires that
 * slot's button to report the slot, this group's index and the slot index to the menu controller;
 * all listeners are removed when the object is destroyed.
 */
using UnityEngine;

public class OwnedSubCollectionUIController : MonoBehaviour
{
    [SerializeField]
    private int _index;
    [SerializeField]
    private OwnedPackUIController[] _ownedPacks = new OwnedPackUIController[3];
    public OwnedPackUIController[] OwnedPacks { get { return _ownedPacks; } }

    private void OnDestroy()
    {
        foreach (OwnedPackUIController ownedPack in _ownedPacks)
        {
            ownedPack.PackButton.onClick.RemoveAllListeners();
        }
    }
    public void SetIndex(int index)
    {
        this._index = index;
    }
    public void AddAndRegisterOwnedPack(MenuUIController menuController, PatternPackSO ownedPack)
    {
        // Expects a free slot, so check HasAvailablePlaceHolder first; a full group yields -1
        // here.
        int nextAvailablePlaceHolderIndex = GetNextAvailablePlaceHolderIndex();
        _ownedPacks[nextAvailablePlaceHolderIndex].SetOwnedPack(ownedPack);
        _ownedPacks[nextAvailablePlaceHolderIndex].PackButton.onClick.AddListener(() =>
        {
            // The slot index is a per-call local captured by the lambda, but _index is read at
            // click time, so a later SetIndex changes what is reported.
            menuController.OnOwnedPackButtonClick(_ownedPacks[nextAvailablePlaceHolderIndex], _index, nextAvailablePlaceHolderIndex);
        });
    }
    public bool HasAvailablePlaceHolder()
    {
        for (int i = 0; i < _ownedPacks.Length; i++)
        {
            if (_ownedPacks[i].Pack == null)
            {
                return true;
            }
        }
        return false;
    }

    private int GetNextAvailablePlaceHolderIndex()
    {
        int i = 0;
        for (; i < 3; i++)
        {
            if (_ownedPacks[i].Pack == null)
            {
                break;
            }
        }
        // The loop ran off the end, which means all three slots already hold a pack.
        if (i == 3)
        {
            i = -1;
        }
        return i;
    }
}
