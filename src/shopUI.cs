using UnityEngine;

/// <summary>
/// Marks a shop panel: item icons under it are shop items.
/// </summary>
public class shopUI : MonoBehaviour
{
}
