/*
 * Holds armor, damage bonus, level and experience behind a static handle assigned in Awake.
 */
using UnityEngine;

public class playerStats : MonoBehaviour
{
    public static playerStats pStats;
    public int armor;
    public int damageBonus;
    public int currentLevel;
    public int currentXPAmount;

    void Awake()
    {
        pStats = this;
    }
}
