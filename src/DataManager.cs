using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Global data that persists across sessions, such as the first-play flags of the games. It is
/// kept in a file in the persistent data folder, one "key=value" a line.
/// </summary>
public class DataManager
{
    public static DataManager instance = new DataManager();

    static string GlobleDataPath
    {
        get { return Path.Combine(Application.persistentDataPath, "GlobleData.txt"); }
    }

    Dictionary<string, string> LoadGlobleData()
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        if (File.Exists(GlobleDataPath))
        {
            foreach (string line in File.ReadAllLines(GlobleDataPath))
            {
                int split = line.IndexOf('=');
                data[line.Substring(0, split)] = line.Substring(split + 1);
            }
        }
        return data;
    }

    public bool ContainsGlobleData(string key)
    {
        return LoadGlobleData().ContainsKey(key);
    }

    public void SaveGlobleData(string key, object value)
    {
        Dictionary<string, string> data = LoadGlobleData();
        data[key] = value.ToString();
        List<string> lines = new List<string>();
        foreach (KeyValuePair<string, string> pair in data)
        {
            lines.Add(pair.Key + "=" + pair.Value);
        }
        File.WriteAllLines(GlobleDataPath, lines);
    }
}
