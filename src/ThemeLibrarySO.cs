/*
 * All colour themes, with starter-friendly filtering and random pick.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ThemeLibrarySO", menuName = "Theme Library SO")]
public class ThemeLibrarySO : ScriptableObject
{
    [SerializeField] private List<ThemeSO> _themes = new List<ThemeSO>();

    /// <summary>
    /// A new list of the themes; only starter-friendly ones when starterFriendly is true.
    /// </summary>
    public List<ThemeSO> GetThemes(bool starterFriendly)
    {
        return _themes.FindAll(e => !starterFriendly || e.IsStarterFriendly);
    }

    public ThemeSO GetRandom(bool starterFriendly)
    {
        List<ThemeSO> themes = GetThemes(starterFriendly);
        return themes[Random.Range(0, themes.Count)];
    }
}
