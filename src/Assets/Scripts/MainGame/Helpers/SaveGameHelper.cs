using System;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

// Saves and loads the user's data: a format (Binary, Json) in a container (a file under persistentDataPath, or PlayerPrefs)
public static class SaveGameHelper
{
    #region Private members

    private static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { IncludeFields = true };

    #endregion



    #region Public methods

    // Called at boot and again on each resume: the save folder is there
    public static void Init()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    // On pause and quit: PlayerPrefs go to disk
    public static void Exit()
    {
        PlayerPrefs.Save();
    }

    // null when nothing is saved under that name or it can't be read
    public static T Load<T>(SaveGameFormat format, SaveGameContainer container, string filenameOrKey) where T : class
    {
        try
        {
            if (container == SaveGameContainer.File)
            {
                string path = GetFilePath(filenameOrKey);
                if (!File.Exists(path))
                {
                    return null;
                }
                byte[] bytes = File.ReadAllBytes(path);
                return format == SaveGameFormat.Binary ? BinarySaveSerializer.Deserialize<T>(bytes) : FromJson<T>(Encoding.UTF8.GetString(bytes));
            }

            if (!PlayerPrefs.HasKey(filenameOrKey))
            {
                return null;
            }
            string text = PlayerPrefs.GetString(filenameOrKey);
            return format == SaveGameFormat.Binary ? BinarySaveSerializer.Deserialize<T>(Convert.FromBase64String(text)) : FromJson<T>(text);
        }
        catch (Exception exception)
        {
            DebugHelper.LogWarning("Can't load " + typeof(T).Name + " from " + container + " " + filenameOrKey + ": " + exception.Message);
            return null;
        }
    }

    public static bool Save<T>(T data, SaveGameFormat format, SaveGameContainer container, string filenameOrKey)
    {
        try
        {
            byte[] bytes = format == SaveGameFormat.Binary ? BinarySaveSerializer.Serialize(data) : null;
            string json = format == SaveGameFormat.Json ? JsonSerializer.Serialize(data, JSON_OPTIONS) : null;

            if (container == SaveGameContainer.File)
            {
                File.WriteAllBytes(GetFilePath(filenameOrKey), bytes ?? Encoding.UTF8.GetBytes(json));
            }
            else
            {
                PlayerPrefs.SetString(filenameOrKey, json ?? Convert.ToBase64String(bytes));
                PlayerPrefs.Save();
            }
            return true;
        }
        catch (Exception exception)
        {
            DebugHelper.LogError("Can't save " + typeof(T).Name + " to " + container + " " + filenameOrKey + ": " + exception.Message);
            return false;
        }
    }

    // No cloud backend in this build
    public static bool IsCloudAvailable()
    {
        return false;
    }

    // No cloud backend: there is nothing to load or merge, the local save stays the reference
    public static void LoadFromCloud(SaveGameFormat format, string filenameOrKey)
    {
        DebugHelper.Log("No cloud save to load for " + filenameOrKey);
    }

    #endregion



    #region Private methods

    private static string GetFilePath(string filename)
    {
        return Path.Combine(Application.persistentDataPath, filename);
    }

    private static T FromJson<T>(string json) where T : class
    {
        return JsonSerializer.Deserialize<T>(json, JSON_OPTIONS);
    }

    #endregion
}
