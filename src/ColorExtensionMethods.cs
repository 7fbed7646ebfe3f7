/*
 * Extension methods that turn a Color into a #RRGGBB string and read or change the alpha of
 * SpriteRenderer, Text, TextMesh, Image and RawImage. Each setter copies the component's colour,
 * changes it and assigns it back, because color is a struct property.
 */
using UnityEngine;
using UnityEngine.UI;
public static class ColorExtensionMethods
{
    public static string ToHex(this Color color)
    {
        Color32 c = color;
        // The implicit Color32 conversion scales 0–1 channels to 0–255 bytes, and each is printed
        // as two uppercase hex digits. For example, (1, 0, 0) gives "#FF0000". Alpha is left out.
        return "#" + string.Format("{0:X2}", c.r) + string.Format("{0:X2}", c.g) + string.Format("{0:X2}", c.b);
    }

    public static float GetAlpha(this SpriteRenderer t)
    {
        return t.color.a;
    }

    public static void SetAlpha(this SpriteRenderer t, float alpha)
    {
        // Assigning t.color.a directly won't compile, since color returns a copy, so the whole
        // struct must be written back.
        Color tempColor = t.color;
        tempColor.a = alpha;
        t.color = tempColor;
    }

    public static void SetColor(this SpriteRenderer t,Color color, float alpha)
    {
        // The color argument is a copy, so the caller's variable keeps its own alpha. The alpha
        // parameter always replaces the alpha in color.
        color.a = alpha;
        t.color = color;
    }

    public static float GetAlpha(this Text t)
    {
        return t.color.a;
    }

    public static void SetAlpha(this Text t, float alpha)
    {
        Color tempColor = t.color;
        tempColor.a = alpha;
        t.color = tempColor;
    }

    public static float GetAlpha(this TextMesh t)
    {
        return t.color.a;
    }

    public static void SetAlpha(this TextMesh t, float alpha)
    {
        Color tempColor = t.color;
        tempColor.a = alpha;
        t.color = tempColor;
    }

    public static void SetColor(this TextMesh t, Color color, float alpha)
    {
        color.a = alpha;
        t.color = color;
    }

    public static void SetColor(this Text t, Color color, float alpha)
    {
        color.a = alpha;
        t.color = color;
    }

    public static float GetAlpha(this Image t)
    {
        return t.color.a;
    }

    public static void SetAlpha(this Image t, float alpha)
    {
        Color tempColor = t.color;
        tempColor.a = alpha;
        t.color = tempColor;
    }

    public static void SetColor(this Image t, Color color, float alpha)
    {
        color.a = alpha;
        t.color = color;
    }

    public static float GetAlpha(this RawImage t)
    {
        return t.color.a;
    }

    public static void SetAlpha(this RawImage t, float alpha)
    {
        Color tempColor = t.color;
        tempColor.a = alpha;
        t.color = tempColor;
    }

    public static void SetColor(this RawImage t, Color color, float alpha)
    {
        color.a = alpha;
        t.color = color;
    }
}
