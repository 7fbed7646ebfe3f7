/*
 * Where a flow of coins, wood or gold starts on screen, and the animation it plays there.
 */
using UnityEngine;

public interface IVirtualMoneyFlowOrigin
{
    Vector3 FlowOriginPosition { get; }

    void PlayFlowOriginAnimation(int offsetValue, float duration);
}
