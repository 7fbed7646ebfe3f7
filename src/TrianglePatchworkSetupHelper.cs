/*
 * Chooses a triangle grid size for a puzzle. Each candidate has a tile count and a width-to-height
 * ratio. GetPreferredSize keeps the candidates whose tile count falls in a window derived from the
 * desired shape count, widening the window if none fit, and then picks by comparing ratios with
 * the screen ratio.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrianglePatchworkSize
{
    public TrianglePatchworkSize(int nbBaseTriangle, int nbLines)
    {
        NbBaseTriangle = nbBaseTriangle;
        NbLine = nbLines;
        // Each line holds twice the base count minus one triangles: 3 base triangles over 5 lines
        // give 5 times 5, so 25 tiles.
        NbTile = ((NbBaseTriangle * 2) - 1) * NbLine;
        // For 3 base triangles and 5 lines the ratio is 0.6.
        Ratio = (float)NbBaseTriangle / (float)NbLine;
    }

    public int NbTile { get; private set; }
    public float Ratio { get; private set; }

    public int NbBaseTriangle;
    public int NbLine;
}

public static class TrianglePatchworkSetupHelper
{
    /// <summary>
    /// Computed once when the class is first used, so later changes of screen size are not
    /// reflected.
    /// </summary>
    public static float ScreenRatio = (float)Screen.width / (float)Screen.height;

    /// <summary>
    /// Tile counts here run from 12 for 2x4 up to 210 for 8x14.
    /// </summary>
    public static List<TrianglePatchworkSize> UseableTrianglePatchworkSizes = new List<TrianglePatchworkSize>
    {
        new TrianglePatchworkSize(2, 4),
        new TrianglePatchworkSize(2, 5),
        new TrianglePatchworkSize(3, 4),
        new TrianglePatchworkSize(3, 5),
        new TrianglePatchworkSize(3, 6),
        new TrianglePatchworkSize(3, 7),
        new TrianglePatchworkSize(4, 6),
        new TrianglePatchworkSize(4, 7),
        new TrianglePatchworkSize(4, 8),
        new TrianglePatchworkSize(4, 9),
        new TrianglePatchworkSize(4, 10),
        new TrianglePatchworkSize(5, 7),
        new TrianglePatchworkSize(5, 8),
        new TrianglePatchworkSize(5, 9),
        new TrianglePatchworkSize(5, 10),
        new TrianglePatchworkSize(5, 11),
        new TrianglePatchworkSize(5, 12),
        new TrianglePatchworkSize(6, 8),
        new TrianglePatchworkSize(6, 9),
        new TrianglePatchworkSize(6, 10),
        new TrianglePatchworkSize(6, 11),
        new TrianglePatchworkSize(6, 12),
        new TrianglePatchworkSize(6, 13),
        new TrianglePatchworkSize(6, 14),
        new TrianglePatchworkSize(6, 15),
        new TrianglePatchworkSize(7, 10),
        new TrianglePatchworkSize(7, 11),
        new TrianglePatchworkSize(7, 12),
        new TrianglePatchworkSize(7, 13),
        new TrianglePatchworkSize(7, 14),
        new TrianglePatchworkSize(7, 15),
        new TrianglePatchworkSize(7, 16),
        new TrianglePatchworkSize(8, 11),
        new TrianglePatchworkSize(8, 12),
        new TrianglePatchworkSize(8, 13),
        new TrianglePatchworkSize(8, 14)
    };

    public static TrianglePatchworkSize GetPreferredSize(int nbDesiredShapes)
    {
        // Fewer than 10 desired shapes always gives the fixed 2x5 grid of 15 tiles.
        if (nbDesiredShapes < 10) return new TrianglePatchworkSize(2, 5);

        // Example: 30 desired shapes give an increment of 10 and a window from 40 to 60 tiles.
        float increment = (float)nbDesiredShapes / 3f;
        int nbMinShape = (int)Mathf.Floor(nbDesiredShapes + increment);
        int nbMaxShape = Mathf.CeilToInt(nbDesiredShapes + (2f * increment) + 10f);
        List<TrianglePatchworkSize> result = UseableTrianglePatchworkSizes.FindAll(e =>
        {
            return (e.NbTile >= nbMinShape && e.NbTile <= nbMaxShape);
        }).OrderBy(e => e.Ratio).ToList();

        DebugHelper.Log(string.Format("CURRENT RATIO : {0}", ScreenRatio));
        foreach (var element in result)
        {
            DebugHelper.Log(string.Format("AVAILABLE PatchworkSize {0}x{1}, ratio {2}", element.NbBaseTriangle, element.NbLine, element.Ratio));
        }

        // Only the upper bound grows, by 5 per pass, until a candidate fits or the bound reaches
        // 200.
        while (result.Count == 0 && nbMaxShape < 200)
        {
            nbMaxShape += 5;
            result = UseableTrianglePatchworkSizes.FindAll(e =>
            {
                return (e.NbTile >= nbMinShape && e.NbTile <= nbMaxShape);
            }).OrderBy(e => e.Ratio).ToList();
        }

        // No size reaches the minimum tile count, so the largest one is taken.
        if (result.Count == 0)
        {
            return UseableTrianglePatchworkSizes.OrderBy(e => e.NbTile).Last();
        }

        int i = 0;
        // Scans ascending ratios up to the first one above the screen ratio; with ratios 0.5, 0.6
        // and 0.75 and a screen ratio of 0.56 it stops at index 1 and returns 0.5; if every ratio
        // is above the screen, the narrowest is used.
        for (; i < result.Count && result[i].Ratio <= ScreenRatio; ++i) ;

        if (i > 0)
        {
            return result[i - 1];
        }
        else
        {
            return result[0];
        }
    }
};
