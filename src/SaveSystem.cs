/*
 * Writes and reads the save file in persistentDataPath with BinaryWriter and BinaryReader. The
 * layout is the state name as a length-prefixed string, an Int32 count, then that many key strings
 * with Int32 values. Load reads them back in the same order into a new PlayerData.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class SaveSystem
{
    public static void Save(GameDataUpdater dataUpdater)
    {
        string path = Application.persistentDataPath + "/TheLocrian.saveFile";
        Debug.Log(path);
        // The data is read before the file is opened, so a failed read leaves the last save whole.
        PlayerData data = new PlayerData(dataUpdater);
        using FileStream stream = new FileStream(path, FileMode.Create);
        // FileMode.Create truncates any existing save before writing.
        BinaryWriter writer = new BinaryWriter(stream);

        // A null name is written as an empty string and a null dictionary as count 0, so the
        // header keeps the shape Load reads.
        writer.Write(data.currentStateName ?? string.Empty);
        int count = data.storyParams == null ? 0 : data.storyParams.Count;
        writer.Write(count);
        if (data.storyParams != null)
        {
            foreach (KeyValuePair<string, int> storyParam in data.storyParams)
            {
                writer.Write(storyParam.Key);
                writer.Write(storyParam.Value);
            }
        }
        writer.Close();
    }

    public static PlayerData Load()
    {
        string path = Application.persistentDataPath + "/TheLocrian.saveFile";
        if (File.Exists(path))
        {
            using FileStream stream = new FileStream(path, FileMode.Open);
            BinaryReader reader = new BinaryReader(stream);

            string stateName = reader.ReadString();
            int count = reader.ReadInt32();
            Dictionary<string, int> storyParams = new Dictionary<string, int>();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                // The indexer lets a repeated key overwrite the earlier value instead of throwing.
                storyParams[key] = reader.ReadInt32();
            }
            PlayerData data = new PlayerData(stateName, storyParams);
            reader.Close();
            return data;
        }
        else
        {
            // A missing file yields null rather than an exception.
            Debug.LogError("Save file not found in " + path);
            return null;
        }
    }
}
