/*
 * Sets stencil comparison 6, Unity's NotEqual, so the image draws only outside its mask.
 */
using UnityEngine;
using UnityEngine.UI;

public class InvertedMaskUIImage : Image
{
    public override Material materialForRendering
    {
        get
        {
            Material result = base.materialForRendering;
            result.SetInt("_StencilComp", 6);
            return result;
        }
    }
}
