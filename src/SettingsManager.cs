/*
 * Holds the current settings, including the save slot in use, behind a static handle set in Awake.
 */
using UnityEngine;

[System.Serializable]
public class Settings
{
    public int currentSaveSlot;
}

public class SettingsManager : MonoBehaviour
{
    public static SettingsManager sm;
    public Settings currentSettings = new Settings();

    void Awake()
    {
        sm = this;
    }
}
