/*
 * Pairs a pattern with a theme and caches the tinted material built from them, building it on
 * first request.
 */
using UnityEngine;

public class ThemedPattern
{
    private Material _themedMaterial;

    public ThemedPattern(AvailablePatternController pattern, ThemeSO theme)
    {
        Pattern = pattern;
        Theme = theme;
    }

    public AvailablePatternController Pattern { get; private set; }
    public ThemeSO Theme { get; private set; }

    public Material GetMaterial()
    {
        if (_themedMaterial == null)
        {
            _themedMaterial = Pattern.GetMaterial(Theme);
        }
        return _themedMaterial;
    }

    public void ChangeTheme(ThemeSO newTheme)
    {
        if (newTheme != Theme)
        {
            Theme = newTheme;
            // Clearing the cache makes the next GetMaterial rebuild for the new theme, while an
            // unchanged theme keeps the cached instance.
            _themedMaterial = null;
        }
    }
}
