/*
 * Kinds of patchwork tiling a pattern can use.
 */
public enum PatchworkTypeEnum
{
    RegularTriangles
}
