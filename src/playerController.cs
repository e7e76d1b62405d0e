/*
 * Publishes the player's last movement vector through a handle set in Awake.
 */
using UnityEngine;

public class playerController : MonoBehaviour
{
    public static playerController pCon;
    public Vector3 lastMove;

    void Awake()
    {
        pCon = this;
    }
}
