/*
 * State of a pack in the collection: not met yet, shards being collected, complete, or newly met.
 */
public enum PatternPackCollectionItemState
{
    Mysterious,
    Collecting,
    Complete,
    New
}
