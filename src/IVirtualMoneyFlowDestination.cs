using UnityEngine;

public interface IVirtualMoneyFlowDestination
{
    Vector3 FlowDestinationPosition { get; }

    void PlayFlowDestinationAnimation(int offsetValue, float duration);
}
