/*
 * Initialization status of the in-app purchase manager.
 */
public enum IAPManagerInitStatusEnum
{
    Uninitialized,
    Initialized,
    InitializeFailed
}
