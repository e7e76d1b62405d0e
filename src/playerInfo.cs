using UnityEngine;

/// <summary>
/// The summary a save slot shows, written by SaveSystem.
/// </summary>
[System.Serializable]
public class PlayerSummary
{
    public BarkType currentBark;
    public int maxHp;
    public int level;
    public int xp;
    public int armor;
    public int damageBonus;
    public string currentStage;
}

public class playerInfo : MonoBehaviour
{
    public static playerInfo pi;
    public PlayerSummary player = new PlayerSummary();

    void Awake()
    {
        pi = this;
    }
}
