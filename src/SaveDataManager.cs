using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Writes and reads save objects as JSON files (JsonUtility's format: the public fields). The slot
/// folders live under Application.dataPath/Save: AutoSaveData for slot 0 and SaveData{n} for slot n.
/// </summary>
public class SaveDataManager : SingletonMonobehaviour<SaveDataManager>
{
    /// <summary>
    /// Slots the save menu shows: slot 0, the autosave (load only), and slots 1..9. The debug default
    /// writer's SaveData20 stays outside the list.
    /// </summary>
    public int _save_slot_count = 10;

    /// <summary> Writes the object as JSON at path, making its folder when missing. </summary>
    public void Save(SaveData saveData, string path)
    {
        string directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }

        string json = JsonUtility.ToJson(saveData, true);
        File.WriteAllText(path, json, new UTF8Encoding(false));
    }

    /// <summary> Reads back the object saved at path. Throws FileNotFoundException when there is none. </summary>
    public T Load<T>(string path) where T : SaveData
    {
        string json = File.ReadAllText(path, Encoding.UTF8);
        return JsonUtility.FromJson<T>(json);
    }
}
