/*
 * Serializable wood, gold and coin counts per bought pack.
 */
using System;

[System.Serializable]
public class PerPackBoughtConfig
{
    public int NbWoodPerPack;
    public int NbGoldPerPack;
    public int NbCoinPerPack;
}
