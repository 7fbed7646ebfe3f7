/*
 * Outcome of a virtual money transaction attempt.
 */
public enum AttemptTransacResultEnum
{
    Success,
    NotEnoughVirtualMoney,
    ExceedMaximum,
    MaximumAlreadyReached
}
