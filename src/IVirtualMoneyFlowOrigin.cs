using UnityEngine;

public interface IVirtualMoneyFlowOrigin
{
    Vector3 FlowOriginPosition { get; }

    void PlayFlowOriginAnimation(int offsetValue, float duration);
}
