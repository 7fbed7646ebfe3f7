/*
 * Maps each booster type to one of four serialized BoostItemUIController slots and forwards
 * permission, stock and alert calls to the matching slot. Setup sends every slot its stock from
 * UserDataManager.GameCompletion together with an allow flag. ChangeBoostPermission later updates
 * a single slot. IsBoostAllowed reads that slot's own IsAllowed back, so the permission state
 * lives in the item controllers rather than in this panel. AlertOnBoostItem only triggers a Bump
 * on the chosen slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostPanelUIController : MonoBehaviour
{

    /// <summary>
    /// There is one controller per booster type, and all four must be assigned in the Inspector
    /// because every method dereferences them without a null check.
    /// </summary>
    [SerializeField]
    private BoostItemUIController _timeFreezeBoostItem_UIController;
    [SerializeField]
    private BoostItemUIController _hintBoostItem_UIController;
    [SerializeField]
    private BoostItemUIController _unicBombBoostItem_UIController;
    [SerializeField]
    private BoostItemUIController _flipBunchBoostItem_UIController;

    public bool IsBoostAllowed(BoosterTypeEnum boosterType)
    {
        switch (boosterType)
        {
            case BoosterTypeEnum.TimeFreeze:
                return _timeFreezeBoostItem_UIController.IsAllowed;
            case BoosterTypeEnum.Hint:
                return _hintBoostItem_UIController.IsAllowed;
            case BoosterTypeEnum.UnicBomb:
                return _unicBombBoostItem_UIController.IsAllowed;
            case BoosterTypeEnum.FlipBunch:
                return _flipBunchBoostItem_UIController.IsAllowed;
            default:
                // Any type outside the four handled cases reads as not allowed.
                return false;
        }
    }

    /// <summary>
    /// Only the TimeFreeze flag must be passed. Hint and UnicBomb default to allowed and FlipBunch
    /// to disallowed. Each slot is re-sent its current stock even when its permission is unchanged.
    /// </summary>
    public void Setup(bool allowTimeFreeze, bool allowHint = true, bool allowUnicBomb = true, bool allowFlipBunch = false)
    {
        _timeFreezeBoostItem_UIController.ChangePermission(UserDataManager.GameCompletion.TimeFreezeBoostStock, allowTimeFreeze);
        _hintBoostItem_UIController.ChangePermission(UserDataManager.GameCompletion.HintBoostStock, allowHint);
        _unicBombBoostItem_UIController.ChangePermission(UserDataManager.GameCompletion.UnicBombBoostStock, allowUnicBomb);
        _flipBunchBoostItem_UIController.ChangePermission(UserDataManager.GameCompletion.FlipBunchBoostStock, allowFlipBunch);
    }

    public void ChangeBoostPermission(BoosterTypeEnum boosterType, bool allow)
    {
        switch (boosterType)
        {
            case BoosterTypeEnum.TimeFreeze:
                // ChangePermission is called only when the flag actually changes, so repeating the
                // same value leaves the slot untouched. A type not listed here falls through and
                // does nothing.
                if (_timeFreezeBoostItem_UIController.IsAllowed != allow)
                {
                    _timeFreezeBoostItem_UIController.ChangePermission(UserDataManager.GameCompletion.TimeFreezeBoostStock, allow);
                }
                break;
            case BoosterTypeEnum.Hint:
                if (_hintBoostItem_UIController.IsAllowed != allow)
                {
                    _hintBoostItem_UIController.ChangePermission(UserDataManager.GameCompletion.HintBoostStock, allow);
                }
                break;
            case BoosterTypeEnum.UnicBomb:
                if (_unicBombBoostItem_UIController.IsAllowed != allow)
                {
                    _unicBombBoostItem_UIController.ChangePermission(UserDataManager.GameCompletion.UnicBombBoostStock, allow);
                }
                break;

            case BoosterTypeEnum.FlipBunch:
                if (_flipBunchBoostItem_UIController.IsAllowed != allow)
                {
                    _flipBunchBoostItem_UIController.ChangePermission(UserDataManager.GameCompletion.FlipBunchBoostStock, allow);
                }
                break;
        }
    }

    public void AlertOnBoostItem(BoosterTypeEnum boosterType)
    {
        switch (boosterType)
        {
            case BoosterTypeEnum.TimeFreeze:
                _timeFreezeBoostItem_UIController.Bump();
                break;
            case BoosterTypeEnum.Hint:
                _hintBoostItem_UIController.Bump();
                break;
            case BoosterTypeEnum.UnicBomb:
                _unicBombBoostItem_UIController.Bump();
                break;
            case BoosterTypeEnum.FlipBunch:
                _flipBunchBoostItem_UIController.Bump();
                break;
        }
    }
}
