/*
 * Tags an object with a slot number, read through id.
 */
using UnityEngine;

public class Slot : MonoBehaviour
{
    public int id;
}
