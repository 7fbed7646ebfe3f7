/*
 * The button of an unlimited game mode, interactable only while a token of that mode is owned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlimitedGameModeButtonUIController : MonoBehaviour
{
    [SerializeField] private GameModeEnum _gameMode;
    [SerializeField] private Button _button;

    public bool RefreshView()
    {
        bool unlocked = UserDataManager.GameCompletion.GameModeTokenCollection.HasToken(_gameMode);
        _button.interactable = unlocked;
        return unlocked;
    }
}
