/*
 * Starts a new game, either when an AutoText child appears and later disappears or when NewGame is
 * called. It wipes progress unless optionPanel is set, spawns a persistent transition, and after
 * one second resets savedStage and loads sceneName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Analytics;

public class gameLoader : MonoBehaviour
{
    public GameObject transistion;
    private Canvas myCanvas;
    public string sceneName;

    public bool cutScene;
    private bool startingGame;

    public bool optionPanel;
    private void Update()
    {
        if (GetComponentInChildren<AutoText>() != null && cutScene == false)
        {
            cutScene = true;
        }
        // startingGame makes NewGame run only once after the AutoText child is gone.
        if (cutScene == true && GetComponentInChildren<AutoText>() == null && startingGame == false)
        { NewGame(); }
    }
    public IEnumerator Transistion()
    {
        yield return new WaitForSeconds(1f);
        gameEventManager.geMan.savedStage = 0;
        SceneManager.LoadScene(sceneName);
        Instantiate(transistion);
    }
    public void NewGame()
    {
        startingGame = true;
        if (!optionPanel)
        {
            AnalyticsEvent.GameStart();
            gameEventManager.geMan.WipeProgress();
        }
        GameObject cloner = Instantiate(transistion);
        DontDestroyOnLoad(cloner);
        StartCoroutine(Transistion());
    }
}
