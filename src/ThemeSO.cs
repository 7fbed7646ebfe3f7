/*
 * A colour theme: four colours from ultra light to dark, and whether it suits starters.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ThemeSO", menuName = "Theme SO")]
public class ThemeSO : ScriptableObject
{
    [SerializeField] private List<Color> _colors = new List<Color>();
    [SerializeField] private bool _isStarterFriendly;

    public List<Color> Colors { get { return _colors; } }
    public bool IsStarterFriendly { get { return _isStarterFriendly; } }
}
