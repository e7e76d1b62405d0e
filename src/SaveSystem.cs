/*
 * Stores one PlayerSummary per numbered slot as JSON in slot{n}.json under the save folder, with
 * fields included because the summary has no properties. Loading a slot never saved logs an error
 * and returns null, so callers must check.
 */
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Keeps each save slot's summary in slot{n}.json under the save folder.
/// </summary>
public static class SaveSystem
{
    private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    public static void SaveData(PlayerSummary player, int slot)
    {
        File.WriteAllText(Application.persistentDataPath + "/slot" + slot + ".json", JsonSerializer.Serialize(player, options));
    }

    public static PlayerSummary LoadPlayer(int slot)
    {
        string path = Application.persistentDataPath + "/slot" + slot + ".json";
        if (!File.Exists(path))
        {
            Debug.LogError("No slot summary at " + path);
            return null;
        }
        return JsonSerializer.Deserialize<PlayerSummary>(File.ReadAllText(path), options);
    }
}
