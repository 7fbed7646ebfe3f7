/*
 * Builds a theme-tinted copy of a pattern's material. First the background colour is set from the
 * pattern's background tint choice. Then each texture tint slot, up to the shader's _NbTextures
 * value, is set from that texture's own choice.
 */
using System;
using UnityEngine;

public class AvailablePatternController
{
    PatternSO _patternSO;

    public AvailablePatternController(PatternSO pattern)
    {
        _patternSO = pattern;
    }

    public Material GetMaterial(ThemeSO theme)
    {
        // A new copy is made on every call, so tinting never changes the pattern's shared base
        // material.
        Material baseMat = new Material(_patternSO.Material);

        // Maps a tint choice to theme colour index 0 to 3, from ultra light to dark. Invariant, or
        // any other value, leaves the cloned colour as it is.
        Action<TintVariationEnum, string> setColorMethod = (variationEnum, propertyName) =>
        {
            switch (variationEnum)
            {
                case TintVariationEnum.Invariant:
                    // nothing to do :)
                    break;
                case TintVariationEnum.ThemeColorUltraLight:
                    baseMat.SetColor(propertyName, theme.Colors[0]);
                    break;
                case TintVariationEnum.ThemeColorLight:
                    baseMat.SetColor(propertyName, theme.Colors[1]);
                    break;
                case TintVariationEnum.ThemeColor:
                    baseMat.SetColor(propertyName, theme.Colors[2]);
                    break;
                case TintVariationEnum.ThemeColorDark:
                    baseMat.SetColor(propertyName, theme.Colors[3]);
                    break;
            }
        };

        // set the background color
        setColorMethod(_patternSO.BGTintVariation, "_BackgroundColor");

        // set the tint of the textures
        int _nbTextures = baseMat.GetInt("_NbTextures");
        for (int i = 0; i < _nbTextures; i++)
        {
            // Slots are numbered from 1, so i = 0 reads the choice for texture 1 and writes
            // _Tint1. A count of zero sets no tints.
            TintVariationEnum variationEnum = _patternSO.GetTintVariationEnumForTexture(i + 1);
            string propertyName = "_Tint" + (i + 1);

            setColorMethod(variationEnum, propertyName);
        }

        return baseMat;
    }
}
