/*
 * Runs the game-over screen: it saves stats and shows a random message. On the first click
 * (showing an ad when adVersion is set) or after GameOverButton's 1.3 s delay, it loads
 * "firstDeath" on the first death and "main" otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Analytics;

public class gameOver : MonoBehaviour
{
    public GameObject screenTransition;
    public string[] messages;
    public TextMeshProUGUI goMessage;

    private bool messageUp;
    private bool transitioning;

    public bool adVersion;

    public GameObject adDisplay;

    private void Start()
    {
        statTracker.st.saveStats();
        goMessage.text = messages[Random.Range(0, messages.Length)];
    }
    private void Update()
    {
        if (Input.GetMouseButtonDown(0) && !messageUp)
        {
            if(adVersion)
            {
                GameObject currentAD = Instantiate(adDisplay);
                currentAD.transform.localScale = new Vector3(1,1,1);
            }
            messageUp = true;
            Transistion();
        }
    }

    private void Transistion()
    {
        Instantiate(screenTransition, gameObject.transform.position, Quaternion.identity);

        // On the first death, health is refilled and flag 35 set before Save, so the saved file
        // records both.
        if(gameEventManager.geMan.EventChecker(35) == false) // gives healthpack on first death
        {
            playerHealthController.hp.playerCurrentHealth = playerHealthController.hp.playerMaxHealth;
            gameEventManager.geMan.EventSetter(35);
            gameEventManager.geMan.Save();

            gameEventManager.geMan.pauseToggle = false;
            SceneManager.LoadScene("firstDeath");
        }
        else
        {
            SceneManager.LoadScene("main"); // works underneath
        }
    }

    public void GameOverButton()
    {
        if (!transitioning)
        {
            transitioning = true;
            // Invoke calls Transistion by name, so renaming that method breaks this delay.
            Invoke("Transistion", 1.3f);
        }
    }
}
