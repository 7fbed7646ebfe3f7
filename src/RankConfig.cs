/*
 * Serializable wood and gold chest sizes for a rank.
 */
using System;

[System.Serializable]
public class RankConfig
{
    public int WoodChestSize;
    public int GoldChestSize;
}
