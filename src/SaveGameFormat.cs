/*
 * How a saved object is serialized: binary formatter or JSON text.
 */
public enum SaveGameFormat
{
    Binary,
    Json
}
