/*
 * Holds the serialized material list and hands out a new array of the same material references, so
 * callers can rearrange their set without touching the serialized one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialPickerController : MonoBehaviour
{
    [SerializeField]
    private Material[] Materials = null;

    public Material[] GetInitialMaterialSet()
    {
        Material[] materials = new Material[Materials.Length];
        Materials.CopyTo(materials, 0);

        return materials;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
