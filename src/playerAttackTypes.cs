using UnityEngine;

/// <summary>
/// Saved as its number: 1 is fire and 2 is longShot.
/// </summary>
public enum BarkType { normal, fire, longShot }

public class playerAttackTypes : MonoBehaviour
{
    public static playerAttackTypes pat;
    public BarkType attack;

    void Awake()
    {
        pat = this;
    }

    public void PlayerAttackSelector(BarkType bark)
    {
        attack = bark;
        Debug.Log("attack: " + bark);
    }
}
