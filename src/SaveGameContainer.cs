/*
 * Where a saved object is kept: a file in the save folder or a PlayerPrefs key.
 */
public enum SaveGameContainer
{
    File,
    PlayerPrefs
}
