using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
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
