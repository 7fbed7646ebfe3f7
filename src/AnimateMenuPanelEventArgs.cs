/*
 * Event data naming which menu panel animation to run, with an optional money type (Coin by
 * default), added amount (0 by default) and pack ID (null by default).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AnimateMenuPanelEventArgs : EventArgs
{
    public AnimateMenuPanelEventArgsEnum AnimateMenuPanelType;
    public VirtualMoneyTypeEnum VirtualMoneyType;
    public int AddedValue;
    public string PatternPackID;

    public AnimateMenuPanelEventArgs(AnimateMenuPanelEventArgsEnum animateMenuPanelType, VirtualMoneyTypeEnum virtualMoneyType = VirtualMoneyTypeEnum.Coin, int addedValue = default(int), string patternPackID = null)
    {
        AnimateMenuPanelType = animateMenuPanelType;
        VirtualMoneyType = virtualMoneyType;
        AddedValue = addedValue;
        PatternPackID = patternPackID;
    }
}
