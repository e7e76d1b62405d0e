using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cutscene text: shows each line for lineTime seconds, then removes its GameObject.
/// </summary>
public class AutoText : MonoBehaviour
{
    public string[] lines;
    public float lineTime = 1f;

    void Start()
    {
        StartCoroutine(ShowLines());
    }

    private IEnumerator ShowLines()
    {
        foreach (string line in lines)
        {
            GetComponent<Text>().text = line;
            yield return new WaitForSeconds(lineTime);
        }
        Destroy(gameObject);
    }
}
