using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Writes data as JSON through JsonUtility and reads it back. The data is wrapped in an object so
/// that arrays and lists work at the top level, which JsonUtility does not allow.
/// </summary>
public class SaveSystem
{
    [Serializable]
    private class Wrapper<T>
    {
        public T data;
    }

    public void Save<T>(T data, string path)
    {
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllText(path, JsonUtility.ToJson(new Wrapper<T> { data = data }, true));
    }

    /// <summary>
    /// A missing file gives default (null for classes, arrays and lists).
    /// </summary>
    public T Load<T>(string path)
    {
        if (!File.Exists(path))
        {
            return default;
        }
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(File.ReadAllText(path));
        return wrapper != null ? wrapper.data : default;
    }
}
