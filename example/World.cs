/*
 * Builds in code every object the scripts look up, under two holders that start inactive: Scene,
 * the live world, and Prefabs, templates for Instantiate. The engine runs Awake only once an
 * object is active in the hierarchy. While Scene is off, every field and cross-reference can
 * therefore be wired before any script wakes. Activating Scene last wakes them, and its root is
 * returned for the host's name search.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// The scene a Unity editor would hold, built in code: every object the scripts expect, with their
/// fields set before they wake. Prefabs are kept under an inactive holder.
/// </summary>
public static class World
{
    public static GameObject Build()
    {
        // Templates under an inactive holder never wake or update; Instantiate copies a template's
        // own active flag, which is on, so each clone starts live.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject scene = new GameObject("Scene");
        scene.SetActive(false);
        GameObject transition = Add("Transition", prefabs);

        GameObject manager = Add("GameManager", scene);
        gameEventManager geMan = manager.AddComponent<gameEventManager>();
        geMan.coin = Add("Coin", prefabs);
        Add("Coin Sprite", geMan.coin).AddComponent<Animator>();
        geMan.teleportVFX = Add("Teleport", prefabs);
        geMan.damageNumbers = Add("Damage Number", prefabs);
        // The text reference points into the prefab's own child; Instantiate remaps references
        // inside the copy, so each clone writes to its own Number text.
        geMan.damageNumbers.AddComponent<floatingNumbers>().displayNumber = Add("Number", geMan.damageNumbers).AddComponent<TextMeshProUGUI>();
        geMan.itemPickup = Add("Item Pickup", prefabs);
        geMan.itemPickup.AddComponent<itemPickup>();
        manager.AddComponent<statTracker>();
        manager.AddComponent<SettingsManager>();
        manager.AddComponent<playerInfo>();
        manager.AddComponent<AudioSource>();
        sfxController sfx = manager.AddComponent<sfxController>();
        // Twelve clips, sfx0 to sfx11, so SwitchTrack accepts track numbers 0 to 11.
        sfx.tracks = new AudioClip[12];
        for (int i = 0; i < sfx.tracks.Length; i++) { sfx.tracks[i] = new AudioClip { name = "sfx" + i }; }
        string[] stages = { "Meadow", "Forest", "Cave", "River", "Mountain", "Desert", "Castle", "Hub" };
        levelManager levels = manager.AddComponent<levelManager>();
        levels.levels = new Level[stages.Length];
        // Stage index follows this array: StageSelector(0) instantiates Meadow and
        // StageSelector(7) instantiates Hub.
        for (int i = 0; i < stages.Length; i++) { levels.levels[i] = new Level { tilePrefab = Add(stages[i], prefabs) }; }

        UIManager ui = Add("UI", scene).AddComponent<UIManager>();
        ui.statusText = Add("Status", ui.gameObject);
        // Status and Dash start hidden, and Show leaves them out until they are switched on.
        ui.statusText.SetActive(false);
        ui.statusValue = ui.statusText.AddComponent<TextMeshProUGUI>();
        ui.dashButton = Add("Dash", ui.gameObject);
        ui.dashButton.SetActive(false);
        ui.dashButton.AddComponent<Button>();

        GameObject player = Add("Player", scene);
        player.transform.position = new Vector3(3, 1, 0);
        player.AddComponent<playerController>();
        playerStats stats = player.AddComponent<playerStats>();
        stats.currentLevel = 1;
        playerHealthController health = player.AddComponent<playerHealthController>();
        health.playerMaxHealth = health.playerCurrentHealth = 20;
        player.AddComponent<playerAttackTypes>();

        GameObject inventory = Add("Inventory", scene);
        Inventory inv = inventory.AddComponent<Inventory>();
        inventory.AddComponent<ItemDatabase>();
        inventory.AddComponent<Animator>();
        Add("Slot Panel", Add("Inventory Panel", scene));
        inv.inventorySlot = Add("Slot", prefabs);
        inv.inventorySlot.AddComponent<Slot>();
        inv.inventoryItem = Add("Item", prefabs);
        Add("Amount", inv.inventoryItem).AddComponent<Text>(); // child 0: the amount or "E" label
        inv.inventoryItem.AddComponent<ItemData>();
        inv.inventoryItem.AddComponent<CanvasGroup>();
        inv.inventoryItem.AddComponent<Image>();
        inv.toolTip = Add("Tooltip", prefabs);
        GameObject tipText = Add("Tooltip Text", inv.toolTip);
        tipText.AddComponent<ToolTip>();
        tipText.AddComponent<Text>();
        inv.inventoryPrompt = Add("Prompt", prefabs);
        GameObject promptText = Add("Prompt Text", inv.inventoryPrompt);
        promptText.AddComponent<Prompt>();
        promptText.AddComponent<Text>();

        GameObject title = Add("Title", scene);
        gameLoader loader = title.AddComponent<gameLoader>();
        loader.transistion = transition;
        loader.sceneName = "main";
        GameObject intro = Add("Intro", title); // a title button activates it
        intro.SetActive(false);
        intro.AddComponent<Text>();
        intro.AddComponent<AutoText>().lines = new[] { "Long ago, a small dog...", "...heard a call." };

        GameObject removeAds = Add("Remove Ads", scene);
        IAPController iap = removeAds.AddComponent<IAPController>();
        // The panel is the button's own object, so switching the panel off hides the button with
        // it.
        iap.adRemovePanel = removeAds;
        iap.adRemoveButton = removeAds.AddComponent<Button>();

        gameOver over = Add("Game Over", scene).AddComponent<gameOver>();
        over.screenTransition = transition;
        over.messages = new[] { "You fell asleep.", "Try again!", "So close." };
        over.goMessage = Add("Message", over.gameObject).AddComponent<TextMeshProUGUI>();
        over.adVersion = true;
        over.adDisplay = Add("Ad", prefabs);
        over.adDisplay.AddComponent<googleAds>();

        // Sets title as the active scene name before the objects wake; the built objects stay in
        // place.
        SceneManager.LoadScene("title");
        // Awake now runs for each behaviour under Scene that is active in the hierarchy. The order
        // is depth-first by child and, within an object, the order the behaviours were added, so
        // GameManager's handles are set before Player's. Intro stays asleep until it is shown.
        scene.SetActive(true);
        return scene;
    }

    /// <summary>
    /// The new object starts as a world root at the origin; SetParent keeps its world position,
    /// which under a holder at the origin leaves a local position of zero.
    /// </summary>
    static GameObject Add(string name, GameObject parent)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent.transform);
        return g;
    }
}
