/*
 * Acts as the single persistent game manager: a singleton kept across scene loads that holds 50
 * event flags, spawns common effects, and writes and reads save files. Save packs player stats,
 * stage, position, the flags and the inventory into a PlayerData serialized with BinaryFormatter,
 * encoding flags and inventory as "*"-separated strings. Load reverses this by emptying the
 * inventory, rebuilding it through Inventory.AddItem and EquipItem, then restoring stats. Slot 0
 * uses playerInfo.dat and slot n uses playerInfo{n}.dat. pauseToggle is a shared flag flipped by
 * PauseEverything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;
using TMPro;

public class gameEventManager : MonoBehaviour
{
    /// <summary>
    /// Static instance; Awake keeps the first one and destroys any later copy.
    /// </summary>
    public static gameEventManager geMan;

    public bool pauseToggle;
    public bool saveExists;
    public int savedStage;
    public bool loading;

    [SerializeField]
    private bool[] savedEventTriggers = new bool[50];

    [Header("Common Objects")]
    public GameObject hpDrop;
    public GameObject coin;
    public GameObject dustBurst;
    public GameObject itemPickUpVFX;
    public GameObject teleportVFX;
    public GameObject damageNumbers;
    public GameObject circleTransition;
    public GameObject enemyDeathEffect;
    public GameObject exclamation;
    public GameObject itemPickup;

    /// <summary>
    /// Scratch strings reused by Save and Load to build or split the encoded flags and inventory.
    /// </summary>
    private string tempIDString;
    private string tempInventoryData;
    private string tempAmountString;
    private float distance;
    private string tempTriggerString;
    /// <summary>
    /// Stage left when teleporting into the hub, used to return there; it starts at 0, so leaving
    /// the hub before ever entering it goes to stage 0.
    /// </summary>
    private int savedTPStage;

    private void Awake()
    {
        if (geMan == null)
        {
            // Keeps this manager alive across scene loads so the flags and savedStage survive
            // them.
            DontDestroyOnLoad(gameObject);
            geMan = this;
        }
        else if (geMan != this)
        {
            Destroy(gameObject);
        }
        // Only the slot-0 file name is checked here; when it exists, flags 19 and 29 are set and
        // savedStage is read from it.
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            saveExists = true;
            savedEventTriggers[19] = true;
            savedEventTriggers[29] = true;

            BinaryFormatter bf = new BinaryFormatter();
            // The binder limits what the stream may deserialize to PlayerData.
            bf.Binder = new PlayerDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
            PlayerData data = (PlayerData)bf.Deserialize(file);
            savedStage = data.currentStage;
            file.Close();
        }
        else
        {
            saveExists = false;
        }
    }

    public void EventSetter(int eventID)
    {
        // Rejects -1 and any ID past the last index with a logged error instead of writing.
        if (eventID > savedEventTriggers.Length - 1 || eventID == -1)
        {
            Debug.LogError("Event ID " + eventID + " Out of range.");
            return;
        }
        Debug.Log("setting event " + eventID);
        savedEventTriggers[eventID] = true;
    }

    public bool EventChecker(int eventID)
    {
        // Out-of-range IDs log an error and read as false.
        if (eventID >= savedEventTriggers.Length || eventID == -1)
        {
            Debug.LogError("ID call " + eventID + " Out of range. Event length is " + savedEventTriggers.Length + ".");
            return false;
        }

        if (savedEventTriggers[eventID] == true) { return true; }
        return false;
    }
    /// <summary>
    /// Spawns count separate pickups at the same position, each set up with the same item ID.
    /// </summary>
    public void ItemDropper(int id, Vector3 placement, int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject item = Instantiate(itemPickup);
            item.GetComponent<itemPickup>().ItemSetup(id);
            item.transform.position = placement;
            item.transform.localScale = new Vector3(2f, 2f, 0);
        }
    }
    /// <summary>
    /// The first PauseEverything toggles pause on and the second toggles it back, so calls must
    /// stay paired. The slide moves one step a frame.
    /// </summary>
    public IEnumerator TeleportToStage()
    {
        PauseEverything();
        sfxController.sfxCon.SwitchTrack(2, 0.73f);
        GameObject tp = Instantiate(teleportVFX, new Vector3(0f, playerController.pCon.transform.position.y, 0), Quaternion.Euler(Vector3.zero));
        // The effect starts at x = 0 at the player's height and moves 0.1 right per frame until it
        // reaches the player's x. Example: a player at x = 2.05 takes 21 frames; a player at x = 0
        // or less skips the loop.
        while (tp.transform.position.x < playerController.pCon.gameObject.transform.position.x)
        {
            Debug.Log("Moving");
            tp.transform.position += new Vector3(0.1f, 0f, 0);
            yield return null;
        }
        PauseEverything();
        // Leaving the hub returns to savedTPStage; from any other stage that stage is stored
        // first, then the hub is loaded.
        if (levelManager.levelMan.currentStage == 7) //telport from hub
        {
            levelManager.levelMan.StageSelector(savedTPStage);
        }
        else
        {
            savedTPStage = levelManager.levelMan.currentStage; //to remember where you came from
            levelManager.levelMan.StageSelector(7); // warp to hub
        }
        Destroy(tp);

        yield return null;
    }
    /// <summary>
    /// Spawns coinCount coins one after another, each arcing from 0.4 above startPos through a
    /// raised midpoint to a random landing spot before the next one starts.
    /// </summary>
    public IEnumerator CoinSpawn(Vector3 startPos, int coinCount = 1, float waitTime = 0.05f)
    {
        startPos += new Vector3(0, .4f, 0);
        for (int i = 0; i < coinCount; i++)
        {
            float count = 0f;
            GameObject spawnedCoin = Instantiate(coin, startPos, Quaternion.Euler(Vector3.zero));
            spawnedCoin.GetComponentInChildren<Animator>().speed = Random.Range(0.8f, 1f);
            // Random.Range with int arguments excludes the max, so the x offset is -1, 0 or 1; the
            // y offset lies between -1 and -2.5.
            Vector3 endPos = startPos + new Vector3(Random.Range(-1, 2), Random.Range(-1f, -2.5f), 0);
            Vector3 midPoint = ((startPos + (endPos - startPos) / 2) + Vector3.up);
            while (spawnedCoin.transform.position != endPos)
            {
                // Lerp clamps t at 1, so once count passes 1, m1 is the midpoint and m2 the
                // landing spot. MoveTowards then returns the landing spot exactly once count
                // reaches their distance, which ends the loop.
                count += 0.1f + Time.deltaTime;
                Vector3 m1 = Vector3.Lerp(startPos, midPoint, count);
                Vector3 m2 = Vector3.Lerp(midPoint, endPos, count);
                spawnedCoin.transform.position = Vector3.MoveTowards(m1, m2, count);

                yield return new WaitForSeconds(0.001f);
                // Stops animating a coin that was destroyed mid-flight.
                if (spawnedCoin == null) { break; }
            }

            sfxController.sfxCon.SwitchTrack(7, 0.73f);

            // Only the default delay is randomized; the draw is stored back into waitTime, so
            // later coins reuse it unless it equals 0.05 again.
            if (waitTime == 0.05f) { waitTime = Random.Range(0.05f, 0.1f); }
            yield return new WaitForSeconds(waitTime);
        }
    }
    public void PauseEverything()
    {
        // Each call flips the flag, so callers must pair calls to restore the earlier state.
        pauseToggle = !pauseToggle;
        Debug.Log("pause: " + pauseToggle + ".------------------------------");
    }
    public void XPFloatingNumbers(int xpToGive = 100)
    {
        // Adds 2 per player level to the shown amount. Example: the default 100 at level 5 shows
        // 110. The method only spawns and configures the number display.
        xpToGive += playerStats.pStats.currentLevel * 2;
        GameObject damageNums = Instantiate(damageNumbers, FindObjectOfType<playerStats>().transform.position, Quaternion.Euler(Vector3.zero));
        damageNums.GetComponent<floatingNumbers>().damageNumber = xpToGive;
        damageNums.GetComponent<floatingNumbers>().optionalText = "xp";
        damageNums.GetComponent<floatingNumbers>().displayNumber.color = new Color(1f, 206f / 255f, 0);
    }

    public void WipeProgress()
    {
        string savePath = Application.persistentDataPath + "/playerInfo.dat";

        // Same slot-to-file rule as Save and Load; File.Delete does not throw when the file is
        // absent.
        if (SettingsManager.sm.currentSettings.currentSaveSlot != 0)
        {
            savePath = Application.persistentDataPath + "/playerInfo" + SettingsManager.sm.currentSettings.currentSaveSlot + ".dat";
        }

        File.Delete(savePath); // wipe progress
        savedStage = 0;
        // Clears every flag along with savedStage and coinCollected; player stats are left as they
        // are.
        for (int i = 0; i < savedEventTriggers.Length; i++)
        {
            savedEventTriggers[i] = false;
        }
        statTracker.st.coinCollected = 0;

        Debug.Log("Wiped player info. (stats remain)");
    }
    public void Save()
    {
        int saveSlot = SettingsManager.sm.currentSettings.currentSaveSlot;
        statTracker.st.saveStats();
        saveExists = true;
        BinaryFormatter bf = new BinaryFormatter();

        FileStream file;
        // File.Create overwrites any existing file for this slot.
        if (saveSlot == 0) { file = File.Create(Application.persistentDataPath + "/playerInfo.dat"); }
        else { file = File.Create(Application.persistentDataPath + "/playerInfo" + saveSlot + ".dat"); }

        PlayerData data = new PlayerData();
        data.attack = (int)playerAttackTypes.pat.attack;
        data.health = playerHealthController.hp.playerCurrentHealth;
        data.maxHealth = playerHealthController.hp.playerMaxHealth;
        data.level = playerStats.pStats.currentLevel;
        data.exp = playerStats.pStats.currentXPAmount;
        data.armor = playerStats.pStats.armor;
        data.damageBonus = playerStats.pStats.damageBonus;

        // Mirrors the same values into the save-slot record that SaveSystem writes at the end.
        playerInfo.pi.player.currentBark = playerAttackTypes.pat.attack;
        playerInfo.pi.player.maxHp = playerHealthController.hp.playerMaxHealth;
        playerInfo.pi.player.level = playerStats.pStats.currentLevel;
        playerInfo.pi.player.xp = playerStats.pStats.currentXPAmount;
        playerInfo.pi.player.armor = playerStats.pStats.armor;
        playerInfo.pi.player.damageBonus = playerStats.pStats.damageBonus;

        // Stage and position are recorded only in the "main" scene; elsewhere they keep
        // PlayerData's default of 0.
        if (SceneManager.GetActiveScene().name == "main")
        {
            data.currentStage = levelManager.levelMan.currentStage;
            savedStage = levelManager.levelMan.currentStage;
            data.playerPosX = playerController.pCon.transform.position.x;
            data.playerPosY = playerController.pCon.transform.position.y;
        }

        tempTriggerString = string.Empty;
        // Writes one "t*" or "f*" per flag, so 50 flags give 100 characters ending in "*".
        for (int i = 0; i < savedEventTriggers.Length; i++)
        {
            if (savedEventTriggers[i] == true)
            {
                tempTriggerString += "t*";
            }
            else if (savedEventTriggers[i] == false)
            {
                tempTriggerString += "f*";
            }
        }

        data.savedTriggers = tempTriggerString;
        Debug.Log("Event Triggers Saved: " + data.savedTriggers);

        tempIDString = string.Empty;
        tempInventoryData = string.Empty;
        // Empty slots are skipped, so tokens are packed in slot order. Each held slot adds "ID*"
        // to inv and either "E*" when equipped or "amount*" to invAmount. Example: 2 units of ID 3
        // and an equipped ID 5 give inv "3*5*" and invAmount "2*E*".
        for (int i = 0; i < Inventory.inv.slots.Count; i++)
        {

            if (Inventory.inv.items[i].ID != -1)
            {
                tempIDString = tempIDString + Inventory.inv.slots[i].transform.GetComponentInChildren<ItemData>().item.ID + "*";

                if (Inventory.inv.slots[i].transform.GetComponentInChildren<Text>().text == "E")
                {
                    tempInventoryData = tempInventoryData + Inventory.inv.slots[i].transform.GetComponentInChildren<Text>().text + "*";
                }
                else
                {
                    tempInventoryData = tempInventoryData + Inventory.inv.slots[i].GetComponentInChildren<ItemData>().amount + "*";
                }
            }
        }
        data.invAmount = tempInventoryData;
        data.inv = tempIDString;

        Debug.Log("Inventory amounts saved: " + data.invAmount + "    Inventory data string: " + data.inv);

        bf.Serialize(file, data);
        file.Close();

        // These fields build strings by appending; Save starts them from empty.
        tempInventoryData = string.Empty;
        tempIDString = string.Empty;
        tempTriggerString = string.Empty;

        UIManager.uiMan.statusText.SetActive(true);
        UIManager.uiMan.statusValue.text = "Progress Saved";

        // save slot information
        playerInfo.pi.player.currentStage = levelManager.levelMan.levels[levelManager.levelMan.currentStage].tilePrefab.name; // name of current stage
        SaveSystem.SaveData(playerInfo.pi.player, SettingsManager.sm.currentSettings.currentSaveSlot);
    }

    public void Load()
    {
        // loading is true only while Load runs.
        loading = true;
        int saveSlot = SettingsManager.sm.currentSettings.currentSaveSlot;

        string savePath = Application.persistentDataPath + "/playerInfo.dat";

        if (saveSlot > 0)
        {
            savePath = Application.persistentDataPath + "/playerInfo" + saveSlot + ".dat";
            Debug.Log("loading file: " + saveSlot);
        }
        //if save
        if (File.Exists(savePath))
        {
            if (SceneManager.GetActiveScene().name != "main")
            {
                SceneManager.LoadScene("main");
            }

            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new PlayerDataBinder();
            FileStream file;
            if (saveSlot != 0)
            {
                file = File.Open(Application.persistentDataPath + "/playerInfo" + saveSlot + ".dat", FileMode.Open);
            }
            else { file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open); }
            PlayerData data = (PlayerData)bf.Deserialize(file);
            // The stage is selected before flags, inventory and stats are restored.
            levelManager.levelMan.StageSelector(data.currentStage);
            Debug.Log("loading data: stage " + data.currentStage + " " + levelManager.levelMan.levels[data.currentStage].tilePrefab.name + ".");

            tempTriggerString = data.savedTriggers;
            Debug.Log(tempTriggerString);
            // The trailing "*" yields an empty last token, which matches neither case and is
            // skipped.
            var triggerArray = tempTriggerString.Split("*".ToCharArray());

            // Token index equals event ID. Flags saved off are cleared, so earlier play leaves none.
            for (int i = 0; i < triggerArray.Length; i++)
            {
                if (triggerArray[i] == "t")
                {
                    EventSetter(i);
                }
                else if (triggerArray[i] == "f")
                {
                    savedEventTriggers[i] = false;
                }
            }

            // gameOver sets flag 35 on the first death; once it is set, loading shows the dash
            // button.
            if (EventChecker(35))
            { UIManager.uiMan.dashButton.SetActive(true); }
            // loginventory/equip/armor stats/dmgbonus/hp

            tempIDString = data.inv;
            tempAmountString = data.invAmount;
            var idArray = tempIDString.Split("*".ToCharArray());
            var amountArray = tempAmountString.Split("*".ToCharArray());

            Debug.Log(data.inv);
            Debug.Log(data.invAmount);
            // Unequips before removing, so the item's stat bonuses are taken off first. RemoveItem
            // drops only one from a stack, so each slot is emptied in turn.
            for (int i = 0; i < Inventory.inv.items.Count; i++) // check existing inv and delete
            {
                while (Inventory.inv.items[i].ID != -1) // if something has a time and is atively in inventory
                {
                    if (Inventory.inv.EquipmentCheck(Inventory.inv.items[i].ID)) // if item is equipped
                    {
                        Debug.Log("Removing Equipped item: " + Inventory.inv.items[i].Title);
                        Inventory.inv.EquipItem(Inventory.inv.items[i].ID); // deequip it
                    }
                    Inventory.inv.RemoveItem(Inventory.inv.items[i].ID);
                }
            }

            // Length - 1 skips the empty token after the last "*". A numeric amount adds the item
            // that many times, and "E" adds one and equips it. Example: "3*5*" with "2*E*" adds ID
            // 3 twice, then adds and equips ID 5.
            for (int i = 0; i < idArray.Length - 1; i++)
            {
                if (i >= amountArray.Length) { break; }
                bool check = int.TryParse(amountArray[i], out int amount);

                if (check)
                {
                    for (int y = 1; y <= amount; y++)
                    {
                        Inventory.inv.AddItem(int.Parse(idArray[i]));
                    }
                }
                if (amountArray[i] == "E")
                {
                    Inventory.inv.AddItem(int.Parse(idArray[i]));
                    Inventory.inv.EquipItem(int.Parse(idArray[i]));
                }
            }

            // These saved totals replace whatever EquipItem added while the inventory was rebuilt,
            // so stats come from the file instead of being summed again.
            playerStats.pStats.currentLevel = data.level;
            playerStats.pStats.currentXPAmount = data.exp;

            playerHealthController.hp.playerMaxHealth = data.maxHealth;
            playerHealthController.hp.playerCurrentHealth = data.health;

            playerStats.pStats.damageBonus = data.damageBonus;
            playerStats.pStats.armor = data.armor;

            // check if toggling newgame+
            if(!EventChecker(38))
            {
                //if not true, update new save fields to reflect old maxhp
                playerInfo.pi.player.xp = data.exp;
                playerInfo.pi.player.level = data.level;
                playerInfo.pi.player.maxHp = data.maxHealth;
                playerInfo.pi.player.damageBonus = data.damageBonus;
                playerInfo.pi.player.armor = data.armor;
            }

            switch (data.attack)
            {
                // Attack 0 is normal, 1 is fire and 2 is longShot. Any other value leaves the
                // current attack unchanged.
                case 0:
                    playerAttackTypes.pat.PlayerAttackSelector(BarkType.normal);
                    playerInfo.pi.player.currentBark = BarkType.normal;
                    break;
                case 1:
                    playerAttackTypes.pat.PlayerAttackSelector(BarkType.fire);
                    playerInfo.pi.player.currentBark = BarkType.fire; // update player bark to save
                    break;
                case 2:
                    playerAttackTypes.pat.PlayerAttackSelector(BarkType.longShot);
                    playerInfo.pi.player.currentBark = BarkType.longShot;
                    break;
                default:
                    break;
            }

            
            // The position is applied by LatePlayerMover two seconds later, not here.
            StartCoroutine(LatePlayerMover(data.playerPosX, data.playerPosY));

            file.Close();

            UIManager.uiMan.statusText.SetActive(true);
            UIManager.uiMan.statusValue.text = "Game Loaded";

            // Replaces the in-memory slot record with the one SaveSystem loads for this slot.
            playerInfo.pi.player = SaveSystem.LoadPlayer(saveSlot);
        }
        else
        {
            // With no file, only an error is logged and nothing changes apart from the loading
            // flag.
            Debug.LogError("No save file exists at " + savePath);
        }
        loading = false;
    }

    private IEnumerator LatePlayerMover(float x, float y)
    {
        // Applying the position after the delay overrides any placement made in those two seconds;
        // lastMove is set to the same point.
        yield return new WaitForSeconds(2f);
        Vector3 pos = new Vector3(x, y, 0);
        playerController.pCon.lastMove = pos;
        playerController.pCon.transform.position = pos;
    }

    /// <summary>
    /// True only when the player is strictly closer than 12 units; exactly 12 returns false.
    /// </summary>
    public bool PlayerInRange(Vector3 objPos)
    {
        distance = Vector3.Distance(objPos, playerStats.pStats.gameObject.transform.position);
        if (distance < 12) { return true; }

        return false;
    }
}

/// <summary>
/// Fields written by Save and read by Load and Awake; inv, invAmount and savedTriggers hold the
/// "*"-separated encodings.
/// </summary>
[System.Serializable]
class PlayerData
{
    public int health; // player hp
    public int level; //player level
    public int exp; // current exp amount
    public int currentStage; // level manager stage index
    public float playerPosX; // player x
    public float playerPosY; // player y
    public int damageBonus; // equipment power value
    public int armor; // equipment def total
    public string inv; // inventory data
    public string invAmount; // inventory amounts
    public int maxHealth; // maximum hp
    public string savedTriggers; // event stuff for this script
    public int attack; // current attack type
}

/// <summary>
/// Resolves only PlayerData by its full type name; any other type in the stream throws
/// SerializationException, so Deserialize fails instead of building it.
/// </summary>
sealed class PlayerDataBinder : SerializationBinder
{
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(PlayerData).FullName) { return typeof(PlayerData); }
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }
}
