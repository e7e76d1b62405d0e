using UnityEngine;

[System.Serializable]
public class Level
{
    public GameObject tilePrefab; // its name is the stage's name
}

/// <summary>
/// Shows one stage at a time. Stage 7 is the hub.
/// </summary>
public class levelManager : MonoBehaviour
{
    public static levelManager levelMan;
    public Level[] levels;
    public int currentStage;
    private GameObject shownStage;

    void Awake()
    {
        levelMan = this;
    }

    public void StageSelector(int stage)
    {
        if (shownStage != null) { Destroy(shownStage); }
        shownStage = Instantiate(levels[stage].tilePrefab);
        currentStage = stage;
        Debug.Log("stage " + stage + ": " + levels[stage].tilePrefab.name);
    }
}
