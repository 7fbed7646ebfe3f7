/*
 * Supplies the patchwork controller, and SetActivePatchworkController returns the triangle
 * patchwork controller fetched from the same object in Awake.
 */
using UnityEngine;

public class PatchworkPickerController : MonoBehaviour
{
    private TrianglePatchworkController _regularTrianglePC = null;

    private void Awake()
    {
        _regularTrianglePC = GetComponent<TrianglePatchworkController>();
    }

    public IPatchworkController SetActivePatchworkController(PatchworkTypeEnum patchworkType)
    {
        return _regularTrianglePC;
    }
}
