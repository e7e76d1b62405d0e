/*
 * Holds the player's current and maximum health behind a static handle set in Awake.
 */
using UnityEngine;

public class playerHealthController : MonoBehaviour
{
    public static playerHealthController hp;
    public int playerCurrentHealth;
    public int playerMaxHealth;

    void Awake()
    {
        hp = this;
    }
}
