/*
 * Where a flow of coins, wood or gold lands on screen, and the animation it plays there.
 */
using UnityEngine;

public interface IVirtualMoneyFlowDestination
{
    Vector3 FlowDestinationPosition { get; }

    void PlayFlowDestinationAnimation(int offsetValue, float duration);
}
