/*
 * Builds UI preview materials for patterns. The constructor derives one tiling multiplier from the
 * canvas render mode, the canvas scale and a global setting. GetMaterial copies a pattern's
 * preview material and sets its theme tint colors, that multiplier and optional alpha blending.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatternPreviewMaterialHelper
{
    private ThemeSO _theme;
    private float _tilingMultiplicator;
    private bool _allowTransparency;

    public PatternPreviewMaterialHelper(ThemeSO theme, Canvas canvas, float tilingMultiplicator = 1f, bool allowTransparency = false)
    {
        _theme = theme;
        _tilingMultiplicator = tilingMultiplicator;
        // Example: a reference height of 1920 on a 960-pixel-high screen doubles the multiplier.
        if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
        {
            // Adapt scale of pattern to screen (because scale is propagated into UI because of the use of 
            // CanvasScaler with component's reference resolution)
            _tilingMultiplicator *= canvas.transform.GetComponent<CanvasScaler>().referenceResolution.y / Screen.height;
        }

        RectTransform canvasRectTransform = canvas.GetComponent<RectTransform>();
        // m00 is the x scale of the canvas's local-to-world matrix; dividing by it cancels canvas
        // scaling, so a scale of 0.5 doubles the tiling.
        float scale = canvasRectTransform.localToWorldMatrix.m00;
        _tilingMultiplicator /= scale;

        _tilingMultiplicator *= ScriptableObjectsManager.Settings.UIPatternPreviewTilingMultiplicator;
        _allowTransparency = allowTransparency;
    }

    public Material GetMaterial(PatternSO patternSO)
    {
        // A new Material per call, so the pattern's source material is left untouched and each
        // preview is tinted on its own copy.
        var uiPuzzleMaterial = new Material(patternSO.PreviewMaterial);
        // Theme Colors are indexed 0 to 3 from ultra light to dark; variations not listed leave
        // the property as set in the source material.
        var injectDelegate = new System.Action<TintVariationEnum, string>((variationEnum, propertyName) =>
        {
            switch (variationEnum)
            {
                case TintVariationEnum.Invariant:
                    uiPuzzleMaterial.SetColor(propertyName, Color.white);
                    break;
                case TintVariationEnum.ThemeColorUltraLight:
                    uiPuzzleMaterial.SetColor(propertyName, _theme.Colors[0]);
                    break;
                case TintVariationEnum.ThemeColorLight:
                    uiPuzzleMaterial.SetColor(propertyName, _theme.Colors[1]);
                    break;
                case TintVariationEnum.ThemeColor:
                    uiPuzzleMaterial.SetColor(propertyName, _theme.Colors[2]);
                    break;
                case TintVariationEnum.ThemeColorDark:
                    uiPuzzleMaterial.SetColor(propertyName, _theme.Colors[3]);
                    break;
                default:
                    break;
            }
        });
        injectDelegate(patternSO.BGTintVariation, "_BackgroundColor");
        injectDelegate(patternSO.Tex1TintVariation, "_Tint");
        // Texture 1 uses "_Tint", and textures 2 up to _NbTextures use "_Tint2", "_Tint3" and so
        // on; with _NbTextures at 1 or less the loop does not run.
        int nbAdditionalTextures = uiPuzzleMaterial.GetInt("_NbTextures");
        for (int i = 2; i <= nbAdditionalTextures; ++i)
        {
            injectDelegate(patternSO.GetTintVariationEnumForTexture(i), "_Tint" + i);
        }
        uiPuzzleMaterial.SetFloat("_TilingMultiplicator", _tilingMultiplicator);

        // When false, the blend properties keep the values of the source material.
        if (_allowTransparency)
        {
            uiPuzzleMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            uiPuzzleMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
        }
        return uiPuzzleMaterial;
    }
}
