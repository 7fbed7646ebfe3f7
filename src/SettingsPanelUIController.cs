/*
 * The settings panel: the music and sound toggles, saved at once.
 */
using DG.Tweening;
using UnityEngine;

public class SettingsPanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;

    public void DisplayPanel()
    {
        _panelTransform.localScale = Vector3.zero;
        _panelTransform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
    }

    public void HidePanel()
    {
        gameObject.SetActive(false);
    }

    // Each toggle takes effect at once and is kept in the saved preferences.
    public void OnMusicButtonClick()
    {
        GameObject.Find("Global Controllers").GetComponent<SoundManager>().ToggleMusicOnOff();
        UserDataManager.SaveUserPreferences();
    }

    public void OnSoundButtonClick()
    {
        GameObject.Find("Global Controllers").GetComponent<SoundManager>().ToggleSoundOnOff();
        UserDataManager.SaveUserPreferences();
    }
}
