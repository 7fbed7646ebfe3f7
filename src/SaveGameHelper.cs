/*
 * Saves and loads objects either as files under Application.persistentDataPath or as PlayerPrefs
 * strings, in binary (BinaryFormatter, Base64 inside PlayerPrefs) or JSON form. For files loaded
 * with hasBackup, a ".lock" file beside the save takes priority: if it parses, it is copied over
 * the main file and deleted. When the main file fails to parse, it is moved to the lock name
 * instead. Load and save failures are logged and signalled through the static events rather than
 * thrown, and Save throws if Init has not been called.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class SaveGameHelper
{
    /// <summary>
    /// Appended to the full filename, so "save.dat" pairs with "save.dat.lock" in the same folder.
    /// </summary>
    private const string LOCK_EXTENSION = ".lock";

    public static event EventHandler<EventArgs> OnLoadErrorEvent;

    public static event EventHandler<EventArgs> OnLoadErrorLoadedLock;

    public static event EventHandler<EventArgs> OnSaveErrorEvent;

    /// <summary>
    /// Only Save checks this flag; Load, Delete and DoesSaveGameExist work without Init.
    /// </summary>
    private static bool _isInitialized = false;
    public static bool IsInitialized => _isInitialized;

    /// <summary>
    /// Repeated calls leave the flag true.
    /// </summary>
    public static void Init()
    {
        if (!_isInitialized)
        {
            _isInitialized = true;
        }
    }

    public static void Exit()
    {
        _isInitialized = false;
    }

    /// <summary>
    /// Returns default(T) when nothing is saved, when loading fails, or when a binary file is
    /// empty; the return value alone does not tell these apart, only the events do.
    /// </summary>
    public static T Load<T>(SaveGameFormat format, SaveGameContainer container, string filenameOrPlayerPrefsKey, bool hasBackup = false, bool notifyIfException = false)
    {
        if (container == SaveGameContainer.File)
        {
            // check if a lock file exists
            string path = GetSavePath(filenameOrPlayerPrefsKey);
            string lockFilename = filenameOrPlayerPrefsKey + LOCK_EXTENSION;
            string pathLock = GetSavePath(lockFilename);
            T objectToReturn = default;
            // The lock file is consulted only when hasBackup is true, and it is preferred over the
            // main file, for example when an earlier failed load moved the main file's content
            // there.
            if (hasBackup && DoesSaveGameExist(SaveGameContainer.File, lockFilename))
            {
                // check if lock file is not corrupted
                try
                {
                    if (format == SaveGameFormat.Binary)
                    {
                        var binaryFormatter = new BinaryFormatter();
                        using (var file = new FileStream(pathLock, FileMode.Open))
                        {
                            // An empty file leaves objectToReturn at default without raising any
                            // error.
                            if (file.Length > 0L)
                            {
                                objectToReturn = (T)binaryFormatter.Deserialize(file);
                            }
                        }
                    }
                    else if (format == SaveGameFormat.Json)
                    {
                        string fileContents = File.ReadAllText(pathLock, System.Text.Encoding.UTF8);
                        objectToReturn = JsonUtility.FromJson<T>(fileContents);
                    }
                    else
                    {
                        throw new Exception("format unknown");
                    }

                    // copy lock file to original file
                    File.Copy(pathLock, path, true);

                    // delete lock file
                    File.Delete(pathLock);

                    return objectToReturn;
                }
                catch (Exception)
                {
                    // Any failure here, including in the copy or delete, raises
                    // OnLoadErrorLoadedLock whatever notifyIfException says; the lock file stays
                    // if the failure came before deletion.
                    DebugHelper.LogWarning("Load error while loading lock file " + lockFilename);
                    RaiseLoadErrorLoadedLock();
                    return default;
                }
            }
            else if (DoesSaveGameExist(SaveGameContainer.File, filenameOrPlayerPrefsKey))
            {
                // check if original file is not corrupted
                try
                {
                    if (format == SaveGameFormat.Binary)
                    {
                        var binaryFormatter = new BinaryFormatter();
                        using (var file = new FileStream(path, FileMode.Open))
                        {
                            if (file.Length > 0L)
                            {
                                objectToReturn = (T)binaryFormatter.Deserialize(file);
                            }
                        }
                    }
                    else if (format == SaveGameFormat.Json)
                    {
                        string fileContents = File.ReadAllText(path, System.Text.Encoding.UTF8);
                        objectToReturn = JsonUtility.FromJson<T>(fileContents);
                    }
                    else
                    {
                        throw new Exception("format unknown");
                    }

                    return objectToReturn;
                }
                catch (Exception e)
                {
                    DebugHelper.LogError("Error while loading " + filenameOrPlayerPrefsKey + " : " + e.Message);
                    if (hasBackup)
                    {
                        // erase original file with the broken content
                        File.Move(path, pathLock);
                    }
                    // File load errors raise OnLoadErrorEvent only when requested, while
                    // PlayerPrefs load errors below always raise it.
                    if (notifyIfException)
                    {
                        RaiseLoadError();
                    }
                    return default;
                }
            }
            else
            {
                return default;
            }
        }
        else if (container == SaveGameContainer.PlayerPrefs)
        {
            if (!DoesSaveGameExist(SaveGameContainer.PlayerPrefs, filenameOrPlayerPrefsKey))
            {
                return default;
            }
            try
            {
                string serializedData = PlayerPrefs.GetString(filenameOrPlayerPrefsKey);
                return Deserialize<T>(format, serializedData);
            }
            catch (Exception e)
            {
                DebugHelper.LogError("Error while loading " + filenameOrPlayerPrefsKey + " : " + e.Message);
                RaiseLoadError();
                return default;
            }
        }
        else
        {
            throw new Exception("container unknown");
        }
    }

    /// <summary>
    /// Returns true on success; all errors after the initialization check, including unknown format
    /// or container, are caught, logged, raise OnSaveErrorEvent and return false.
    /// </summary>
    public static bool Save(object objectToSave, SaveGameFormat format, SaveGameContainer container, string filenameOrPlayerPrefsKey)
    {
        if (!_isInitialized)
        {
            throw new Exception("SaveGameHelper is not initialized but we're trying to save an object");
        }

        try
        {
            // Computed for both containers but used only by the file branches.
            string path = GetSavePath(filenameOrPlayerPrefsKey);
            if (format == SaveGameFormat.Binary)
            {
                var binaryFormatter = new BinaryFormatter();
                if (container == SaveGameContainer.File)
                {
                    // FileMode.Create truncates an existing file, so the save is written over the
                    // main file directly and no lock file is produced here.
                    using (var file = new FileStream(path, FileMode.Create))
                    {
                        binaryFormatter.Serialize(file, objectToSave);
                    }
                }
                else if (container == SaveGameContainer.PlayerPrefs)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        binaryFormatter.Serialize(stream, objectToSave);
                        byte[] objectDataAsArray = stream.ToArray();
                        string objectDataAsString = Convert.ToBase64String(objectDataAsArray);
                        PlayerPrefs.SetString(filenameOrPlayerPrefsKey, objectDataAsString);
                        // Binary PlayerPrefs writes are flushed at once, while the JSON
                        // PlayerPrefs write below is not followed by PlayerPrefs.Save.
                        PlayerPrefs.Save();
                    }
                }
                else
                {
                    throw new Exception("container unknown");
                }
            }
            else if (format == SaveGameFormat.Json)
            {
                string content = JsonUtility.ToJson(objectToSave);
                if (container == SaveGameContainer.PlayerPrefs)
                {
                    PlayerPrefs.SetString(filenameOrPlayerPrefsKey, content);
                }
                else if (container == SaveGameContainer.File)
                {
                    File.WriteAllText(path, content);
                }
                else
                {
                    throw new Exception("container unknown");
                }
            }
            else
            {
                throw new Exception("format unknown");
            }
        }
        catch (Exception e)
        {
            DebugHelper.LogError("Error while saving " + filenameOrPlayerPrefsKey + " : " + e.Message);
            RaiseSaveError();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false instead of throwing on any failure, including an unknown container;
    /// File.Delete does not throw for a missing file, so deleting a save that does not exist still
    /// returns true.
    /// </summary>
    public static bool Delete(SaveGameContainer container, string filenameOrPlayerPrefsKey)
    {
        try
        {
            if (container == SaveGameContainer.File)
            {
                File.Delete(GetSavePath(filenameOrPlayerPrefsKey));
            }
            else if (container == SaveGameContainer.PlayerPrefs)
            {
                PlayerPrefs.DeleteKey(filenameOrPlayerPrefsKey);
                PlayerPrefs.Save();
            }
            else
            {
                throw new Exception("container unknown");
            }
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    public static bool DoesSaveGameExist(SaveGameContainer container, string filenameOrPlayerPrefsKey)
    {
        if (container == SaveGameContainer.File)
        {
            return File.Exists(GetSavePath(filenameOrPlayerPrefsKey));
        }
        else if (container == SaveGameContainer.PlayerPrefs)
        {
            return PlayerPrefs.HasKey(filenameOrPlayerPrefsKey);
        }
        else
        {
            throw new Exception("container unknown");
        }
    }

    private static string GetSavePath(string filename)
    {
        return Path.Combine(Application.persistentDataPath, filename);
    }

    /// <summary>
    /// Binary PlayerPrefs data is the Base64 text written by Save, so it is decoded before
    /// deserializing.
    /// </summary>
    private static T Deserialize<T>(SaveGameFormat format, string data)
    {
        if (format == SaveGameFormat.Binary)
        {
            byte[] dataAsByteArray = Convert.FromBase64String(data);
            var binaryFormatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream(dataAsByteArray))
            {
                return (T)binaryFormatter.Deserialize(stream);
            }
        }
        else if (format == SaveGameFormat.Json)
        {
            return JsonUtility.FromJson<T>(data);
        }
        throw new Exception("format unknown");
    }

    private static void RaiseLoadError()
    {
        // The static events are raised with a null sender.
        if (OnLoadErrorEvent != null) OnLoadErrorEvent(null, new EventArgs());
    }

    private static void RaiseLoadErrorLoadedLock()
    {
        if (OnLoadErrorLoadedLock != null) OnLoadErrorLoadedLock(null, new EventArgs());
    }

    private static void RaiseSaveError()
    {
        if (OnSaveErrorEvent != null) OnSaveErrorEvent(null, new EventArgs());
    }
}
