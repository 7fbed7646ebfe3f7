/*
 * Player preferences saved as JSON under a PlayerPrefs key: sound, music and data privacy.
 */
using System;

[Serializable]
public class UserPreferences
{
    public bool IsSoundOn = true;
    public bool IsMusicOn = true;
    public bool IsDataPrivacyEnabled;
}
