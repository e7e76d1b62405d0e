/*
 * Keeps the coin count in stats.txt as a bare integer. Awake sets the static handle and loads the
 * count if the file exists, leaving 0 otherwise. saveStats writes the count back, overwriting the
 * file.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Tracked stats, kept in stats.txt under the save folder.
/// </summary>
public class statTracker : MonoBehaviour
{
    public static statTracker st;
    public int coinCollected;

    void Awake()
    {
        st = this;
        if (File.Exists(Application.persistentDataPath + "/stats.txt"))
        {
            coinCollected = int.Parse(File.ReadAllText(Application.persistentDataPath + "/stats.txt"));
        }
    }

    public void saveStats()
    {
        File.WriteAllText(Application.persistentDataPath + "/stats.txt", coinCollected.ToString());
    }
}
