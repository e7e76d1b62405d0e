/*
 * Plays the game end to end through xUnit tests, each in a fresh world whose persistent data path
 * points at a temporary folder of its own. The constructor sends console output into a log before
 * building, so tests can count messages such as "game_start" or "Scene main loaded" from startup
 * on. Time moves only through Run, which calls Engine.Frame in fixed 0.02-second steps, so a wait
 * such as Run(1.9f) decides which timed step has already happened. Dispose resets the engine and
 * the store's paid answer, restores the console and deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's world in its own save folder and plays the game through it.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// A fresh GUID per test instance keeps each test's save files apart, and Dispose deletes the
    /// folder recursively.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Taken before the constructor swaps Console.Out, so Dispose can put the real console back.
    /// </summary>
    readonly TextWriter console = Console.Out;

    public GameTests()
    {
        // Set before NewWorld, so the save files the tests look for end up under dir.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
        Console.SetOut(log);
        NewWorld();
    }

    public void Dispose()
    {
        Engine.Reset();
        // RemoveAdsNeedsAPaidPurchase switches the store to answer paid; this puts it back so the
        // next test starts with failing purchases.
        Store.AnswerPaid(false);
        Console.SetOut(console);
        Directory.Delete(dir, true);
    }

    static void NewWorld()
    {
        // Also called partway through tests to act as a restart: the engine is reset but dir is
        // left alone, so a save made before it is still found afterwards.
        Engine.Reset();
        World.Build();
        Run(0.02f);
    }

    static void Run(float seconds)
    {
        // Runs about seconds / 0.02 frames; float addition can add one more. Run(0.02f) gives
        // exactly one frame, because t becomes 0.02f, which is not below 0.02f.
        for (float t = 0; t < seconds; t += 0.02f) { Engine.Frame(0.02f); }
    }

    static gameEventManager Game => gameEventManager.geMan;
    static Inventory Inv => Inventory.inv;
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Null while the status text is hidden, so asserting a message also checks that it is showing.
    /// </summary>
    static string Status => UIManager.uiMan.statusText.activeSelf ? UIManager.uiMan.statusValue.text : null;
    /// <summary>
    /// Per the tests, this text holds a stack count such as "2", "E" for an equipped item, or ""
    /// otherwise.
    /// </summary>
    static string Label(int slot) => Inv.slots[slot].transform.GetChild(0).GetChild(0).GetComponent<Text>().text;
    /// <summary>
    /// Matches root names exactly, so instantiated prefabs must be looked up with their "(Clone)"
    /// suffix.
    /// </summary>
    static GameObject[] Roots(string name) => SceneManager.GetActiveScene().GetRootGameObjects().Where(g => g.name == name).ToArray();
    /// <summary>
    /// Escapes the text so dots and parentheses match literally; the count covers the whole log
    /// since the constructor, including earlier NewWorld calls.
    /// </summary>
    int Count(string text) => Regex.Matches(log.ToString(), Regex.Escape(text)).Count;

    static ItemData Icon(string name)
    {
        ItemData icon = GameObject.Find(name).GetComponent<ItemData>();
        Run(0.02f); // its Start
        return icon;
    }

    [Fact]
    public void StartUpReadsSlotZeroSaveAndKeepsOneManager()
    {
        Assert.False(Game.saveExists);
        SceneManager.LoadScene("main");
        levelManager.levelMan.StageSelector(3);
        Game.Save();
        NewWorld();
        Assert.True(Game.saveExists);
        Assert.Equal(3, Game.savedStage);
        Assert.True(Game.EventChecker(19) && Game.EventChecker(29));

        gameEventManager first = Game;
        GameObject copy = new GameObject("Copy");
        copy.AddComponent<gameEventManager>();
        // UnityEngine.Object converts to false once destroyed, so this shows the duplicate removed
        // itself.
        Assert.False(copy);
        Assert.Same(first, Game);
    }

    [Fact]
    public void NewGameWipesTheSlotThenLoadsTheScene()
    {
        Game.EventSetter(5);
        statTracker.st.coinCollected = 9;
        Game.Save();
        GameObject.Find("Title").GetComponent<gameLoader>().NewGame();
        // Set after NewGame returns; the 0 asserted once main has loaded shows it is written again
        // during the scene switch.
        Game.savedStage = 4;
        Assert.Equal(1, Count("game_start"));
        Assert.False(File.Exists(dir + "/playerInfo.dat"));
        Assert.False(Game.EventChecker(5));
        Assert.Equal(0, statTracker.st.coinCollected);
        Assert.Single(Roots("Transition(Clone)"));
        Run(0.9f);
        Assert.Equal("title", Scene);
        Run(0.2f);
        Assert.Equal("main", Scene);
        Assert.Equal(0, Game.savedStage);
    }

    [Fact]
    public void OptionsPanelNewGameKeepsTheSave()
    {
        Game.EventSetter(5);
        Game.Save();
        gameLoader loader = GameObject.Find("Title").GetComponent<gameLoader>();
        loader.optionPanel = true;
        loader.NewGame();
        Run(1.1f);
        Assert.Equal(0, Count("game_start"));
        Assert.True(File.Exists(dir + "/playerInfo.dat"));
        Assert.True(Game.EventChecker(5));
        Assert.Equal("main", Scene);

        NewWorld();
        // The log still holds the first half's "Scene main loaded", so the total of 2 below leaves
        // one for the cutscene.
        loader = GameObject.Find("Title").GetComponent<gameLoader>();
        loader.optionPanel = true;
        loader.transform.Find("Intro").gameObject.SetActive(true);
        Run(4f);
        Assert.Equal(2, Count("Scene main loaded")); // the cutscene's end starts it once
    }

    [Fact]
    public void IntroCutsceneEndsInOneNewGame()
    {
        GameObject title = GameObject.Find("Title");
        title.transform.Find("Intro").gameObject.SetActive(true);
        Run(0.1f);
        Assert.True(title.GetComponent<gameLoader>().cutScene);
        Assert.Equal(0, Count("game_start"));
        Run(2f);
        Assert.Null(GameObject.Find("Intro"));
        Run(2f);
        Assert.Equal(1, Count("game_start"));
        Assert.Equal("main", Scene);
    }

    [Fact]
    public void SaveWritesSlotFileStatsAndSummary()
    {
        SceneManager.LoadScene("main");
        levelManager.levelMan.StageSelector(2);
        Inv.AddItem(0);
        Inv.AddItem(0);
        Inv.AddItem(2);
        Inv.EquipItem(2);
        Game.EventSetter(3);
        statTracker.st.coinCollected = 7;
        Game.Save();
        Assert.Contains("Event Triggers Saved: f*f*f*t*f*", log.ToString());
        Assert.Contains("Inventory amounts saved: 2*E*    Inventory data string: 0*2*", log.ToString());
        Assert.True(File.Exists(dir + "/playerInfo.dat"));
        // stats.txt holds only the collected coin count, written on each save.
        Assert.Equal("7", File.ReadAllText(dir + "/stats.txt"));
        Assert.Equal("Progress Saved", Status);
        // Stage 2 is stored under the name "Cave", and LoadPlayer(0) reads that same slot back.
        Assert.Equal("Cave", SaveSystem.LoadPlayer(0).currentStage);
    }

    [Fact]
    public void LoadRestoresTheSavedGame()
    {
        SceneManager.LoadScene("main");
        levelManager.levelMan.StageSelector(5);
        playerController.pCon.transform.position = new Vector3(7, -2, 0);
        for (int i = 0; i < 3; i++) { Inv.AddItem(1); }
        Inv.AddItem(3);
        Inv.EquipItem(3);
        playerStats.pStats.currentLevel = 6;
        playerStats.pStats.currentXPAmount = 40;
        playerAttackTypes.pat.PlayerAttackSelector(BarkType.longShot);
        Game.EventSetter(35);
        Game.Save();

        NewWorld();
        for (int i = 0; i < 3; i++) { Inv.AddItem(1); } // a held stack is emptied, not added to
        Game.EventSetter(6); // not in the save
        Game.Load();
        Assert.Equal("main", Scene);
        Assert.Equal(5, levelManager.levelMan.currentStage);
        Assert.Single(Roots("Desert(Clone)"));
        Assert.True(Game.EventChecker(35));
        Assert.False(Game.EventChecker(6));
        Assert.True(UIManager.uiMan.dashButton.activeSelf);
        Assert.Equal("3", Label(0));
        Assert.Equal("E", Label(1));
        // Armor 1, damage 3 and max health 30 come from equipping item 3, the same bonuses
        // EquipTogglesStats checks.
        Assert.Equal((30, 30, 1, 3, 6, 40), (playerHealthController.hp.playerMaxHealth, playerHealthController.hp.playerCurrentHealth,
            playerStats.pStats.armor, playerStats.pStats.damageBonus, playerStats.pStats.currentLevel, playerStats.pStats.currentXPAmount));
        Assert.Equal(BarkType.longShot, playerAttackTypes.pat.attack);
        Assert.Equal("Game Loaded", Status);
        Assert.Equal("Desert", playerInfo.pi.player.currentStage);
        // The player is still at (3,1,0) after 1.9 s and is moved to the saved spot by 2.1 s, with
        // lastMove set to match.
        Run(1.9f);
        Assert.Equal(new Vector3(3, 1, 0), playerController.pCon.transform.position);
        Run(0.2f);
        Assert.Equal(new Vector3(7, -2, 0), playerController.pCon.transform.position);
        Assert.Equal(new Vector3(7, -2, 0), playerController.pCon.lastMove);
    }

    [Fact]
    public void SaveBuildsInventoryStringsFromEmpty()
    {
        Game.Save();
        Game.Load(); // an empty inventory loads
        Inv.AddItem(0);
        Game.Save();
        Game.Load();
        Inv.AddItem(4);
        Game.Save();
        Assert.EndsWith("Inventory amounts saved: 1*1*    Inventory data string: 0*4*",
            log.ToString().Split('\n').Last(l => l.Contains("Inventory amounts saved")).TrimEnd());
    }

    [Fact]
    public void SaveOutsideMainKeepsNoStageOrPosition()
    {
        levelManager.levelMan.StageSelector(4);
        Game.Save();
        Game.Load();
        Assert.Equal(0, levelManager.levelMan.currentStage);
        Run(2.1f);
        Assert.Equal(Vector3.zero, playerController.pCon.transform.position);
    }

    [Fact]
    public void SlotsUseTheirOwnFilesAndAMissingSlotLoadsNothing()
    {
        SettingsManager.sm.currentSettings.currentSaveSlot = 2;
        Game.Save();
        Assert.True(File.Exists(dir + "/playerInfo2.dat"));
        Assert.True(File.Exists(dir + "/slot2.json"));
        Assert.False(File.Exists(dir + "/playerInfo.dat"));

        SettingsManager.sm.currentSettings.currentSaveSlot = 3;
        playerStats.pStats.currentLevel = 9;
        Game.Load();
        Assert.Contains("Error: No save file exists at " + dir + "/playerInfo3.dat", log.ToString());
        Assert.Equal(9, playerStats.pStats.currentLevel);
        Assert.Equal("title", Scene);
    }

    [Fact]
    public void StoryFlagsRefuseIdsOutOfRange()
    {
        Game.EventSetter(12);
        Assert.True(Game.EventChecker(12));
        Assert.False(Game.EventChecker(13));
        Game.EventSetter(-1);
        Game.EventSetter(50);
        Assert.Contains("Error: Event ID -1 Out of range.", log.ToString());
        Assert.Contains("Error: Event ID 50 Out of range.", log.ToString());
        Assert.False(Game.EventChecker(50));
        Assert.False(Game.EventChecker(-1));
        Assert.Contains("Error: ID call 50 Out of range. Event length is 50.", log.ToString());
    }

    [Fact]
    public void ItemsStackFillSlotsAndEmptyThem()
    {
        Inv.AddItem(0);
        Inv.AddItem(0);
        Inv.AddItem(4);
        Assert.Equal("2", Label(0));
        Assert.Equal(4, Inv.items[1].ID);
        Assert.Equal("Old Key", GameObject.Find("Old Key").GetComponent<Image>().sprite.name);
        Inv.RemoveItem(0);
        Assert.Equal("1", Label(0));
        Inv.RemoveItem(0);
        Assert.Equal(-1, Inv.items[0].ID);
        Assert.Equal(0, Inv.slots[0].transform.childCount);
        Assert.Null(GameObject.Find("Bone"));
    }

    [Fact]
    public void FullInventoryStillStacksButDropsNewItems()
    {
        Inv.AddItem(0);
        for (int i = 0; i < 11; i++) { Inv.AddItem(4); }
        Inv.AddItem(0);
        Inv.AddItem(2);
        Assert.Equal("2", Label(0));
        Assert.False(Inv.CheckIfItemIsInInventory(new Item { ID = 2 }));
        Assert.Null(GameObject.Find("Leather Collar"));
    }

    [Fact]
    public void EquipTogglesStatsAndUnequipKeepsHealthAboveZero()
    {
        Inv.AddItem(3);
        Inv.EquipItem(3);
        Assert.True(Inv.EquipmentCheck(3));
        Assert.Equal("E", Label(0));
        Assert.Equal((1, 3, 30, 30), (playerStats.pStats.armor, playerStats.pStats.damageBonus,
            playerHealthController.hp.playerMaxHealth, playerHealthController.hp.playerCurrentHealth));
        Inv.EquipItem(3);
        Assert.False(Inv.EquipmentCheck(3));
        Assert.Equal((0, 0, 20, 20), (playerStats.pStats.armor, playerStats.pStats.damageBonus,
            playerHealthController.hp.playerMaxHealth, playerHealthController.hp.playerCurrentHealth));

        Inv.EquipItem(3);
        playerHealthController.hp.playerCurrentHealth = 8;
        Inv.EquipItem(3);
        Assert.Equal((20, 8), (playerHealthController.hp.playerMaxHealth, playerHealthController.hp.playerCurrentHealth));

        // Two collars take slots 1 and 2. Only the first is marked "E", and armor counts the
        // collar's 2 once.
        Inv.AddItem(2);
        Inv.AddItem(2);
        Inv.EquipItem(2); // equips the first of two copies
        Assert.Equal((2, "E", ""), (playerStats.pStats.armor, Label(1), Label(2)));
    }

    [Fact]
    public void InventoryOpensAndClosingRemovesTheTooltip()
    {
        Animator anim = GameObject.Find("Inventory").GetComponent<Animator>();
        Inv.InventoryToggle();
        Assert.Equal("inventoryOpen", anim.state);
        Inv.AddItem(0);
        Icon("Bone").OnPointerEnter(new PointerEventData());
        Inv.InventoryToggle();
        Assert.Equal("inventoryClose", anim.state);
        Assert.Null(Object.FindObjectOfType<ToolTip>());
    }

    [Fact]
    public void IconShowsTooltipPromptAndDragsBackToItsSlot()
    {
        Inv.AddItem(0);
        Inv.AddItem(2);
        ItemData icon = Icon("Leather Collar");
        icon.OnPointerEnter(new PointerEventData());
        Assert.Equal("Leather Collar\nDefense: 2\nVitality: 5\nPower: 1", Object.FindObjectOfType<ToolTip>().GetComponent<Text>().text);
        icon.OnPointerExit(new PointerEventData());
        Assert.Null(Object.FindObjectOfType<ToolTip>());

        icon.OnPointerClick(new PointerEventData());
        Assert.Equal("Use Leather Collar?", Object.FindObjectOfType<Prompt>().GetComponent<Text>().text);
        Assert.Contains("Sound sfx11 at volume 0.73", log.ToString());

        Vector3 home = Inv.slots[1].transform.position;
        icon.OnBeginDrag(new PointerEventData { position = new Vector2(40, 30) });
        icon.OnDrag(new PointerEventData { position = new Vector2(50, 35) });
        Assert.Equal(home + new Vector3(10, 5), icon.transform.position);
        Assert.False(icon.GetComponent<CanvasGroup>().blocksRaycasts);
        icon.OnEndDrag(new PointerEventData());
        Assert.Same(Inv.slots[1].transform, icon.transform.parent);
        Assert.Equal(home, icon.transform.position);
        Assert.True(icon.GetComponent<CanvasGroup>().blocksRaycasts);
    }

    [Fact]
    public void ShopIconsAskToBuyAndDoNotDrag()
    {
        GameObject shop = new GameObject("Shop");
        shop.AddComponent<shopUI>();
        GameObject copy = Object.Instantiate(Inv.inventoryItem);
        copy.transform.SetParent(shop.transform);
        ItemData icon = copy.GetComponent<ItemData>();
        icon.item = GameObject.Find("Inventory").GetComponent<ItemDatabase>().FetchItemByID(1);
        Run(0.02f);
        icon.OnPointerClick(new PointerEventData());
        Assert.Equal("Buy Health Potion?", Object.FindObjectOfType<Prompt>().GetComponent<Text>().text);
        icon.OnBeginDrag(new PointerEventData { position = new Vector2(40, 30) });
        icon.OnDrag(new PointerEventData { position = new Vector2(50, 35) });
        Assert.Same(shop.transform, icon.transform.parent);
        Assert.Equal(Vector3.zero, icon.transform.position);
    }

    [Fact]
    public void ItemDropperSpawnsSetUpPickups()
    {
        Game.ItemDropper(3, new Vector3(4, 5, 0), 2);
        GameObject[] pickups = Roots("Item Pickup(Clone)");
        Assert.Equal(2, pickups.Length);
        Assert.All(pickups, p => Assert.Equal((3, new Vector3(4, 5, 0), new Vector3(2, 2, 0)),
            (p.GetComponent<itemPickup>().itemID, p.transform.position, p.transform.localScale)));
    }

    [Fact]
    public void TeleportGoesToTheHubAndBack()
    {
        levelManager.levelMan.StageSelector(2);
        Game.StartCoroutine(Game.TeleportToStage());
        Run(1f);
        Assert.Equal(7, levelManager.levelMan.currentStage);
        Assert.Single(Roots("Hub(Clone)"));
        Assert.Empty(Roots("Teleport(Clone)"));
        Assert.Contains("Sound sfx2 at volume 0.73", log.ToString());
        Assert.Contains("Moving", log.ToString());
        Assert.Equal((1, 1), (Count("pause: True"), Count("pause: False")));
        Assert.False(Game.pauseToggle);
        Game.StartCoroutine(Game.TeleportToStage());
        Run(1f);
        Assert.Equal(2, levelManager.levelMan.currentStage);

        NewWorld();
        levelManager.levelMan.StageSelector(7);
        Game.StartCoroutine(Game.TeleportToStage());
        Run(1f);
        Assert.Equal(0, levelManager.levelMan.currentStage);
    }

    [Fact]
    public void CoinsBurstOneAfterAnother()
    {
        Game.StartCoroutine(Game.CoinSpawn(new Vector3(1, 1, 0), 3));
        Run(0.1f);
        Assert.Single(Roots("Coin(Clone)"));
        Run(3f);
        GameObject[] coins = Roots("Coin(Clone)");
        Assert.Equal(3, coins.Length);
        Assert.Equal(3, Count("Sound sfx7"));
        Assert.All(coins, c => Assert.True(new[] { 0f, 1f, 2f }.Contains(c.transform.position.x)
            && c.transform.position.y >= -1.1f && c.transform.position.y <= 0.4f));
    }

    [Fact]
    public void PauseFlipsEachCall()
    {
        Game.PauseEverything();
        Assert.True(Game.pauseToggle);
        Game.PauseEverything();
        Assert.False(Game.pauseToggle);
    }

    [Fact]
    public void XPPopupAddsTwiceTheLevel()
    {
        playerStats.pStats.currentLevel = 5;
        Game.XPFloatingNumbers();
        Run(0.02f);
        GameObject popup = Roots("Damage Number(Clone)").Single();
        Assert.Equal(new Vector3(3, 1, 0), popup.transform.position);
        Assert.Equal("110xp", popup.GetComponentInChildren<TextMeshProUGUI>().text);
    }

    [Fact]
    public void PlayerInRangeUnderTwelveUnits()
    {
        Assert.True(Game.PlayerInRange(new Vector3(3, 12.9f, 0)));
        Assert.False(Game.PlayerInRange(new Vector3(3, 13, 0)));
    }

    [Fact]
    public void GameOverRefillsOnFirstDeathAndReloadsMainLater()
    {
        gameOver over = GameObject.Find("Game Over").GetComponent<gameOver>();
        Assert.Contains(over.goMessage.text, over.messages);
        Assert.True(File.Exists(dir + "/stats.txt"));
        playerHealthController.hp.playerCurrentHealth = 0;
        Game.pauseToggle = true;
        Engine.Click();
        Run(0.02f);
        Assert.Single(Roots("Ad(Clone)"));
        Assert.Single(Roots("Transition(Clone)"));
        Assert.Equal("firstDeath", Scene);
        Assert.Equal(20, playerHealthController.hp.playerCurrentHealth);
        Assert.True(Game.EventChecker(35));
        Assert.True(File.Exists(dir + "/playerInfo.dat"));
        Assert.False(Game.pauseToggle);

        over.GameOverButton();
        over.GameOverButton();
        Run(1.2f);
        Assert.Equal("firstDeath", Scene);
        Run(1f);
        Assert.Equal("main", Scene);
        Assert.Equal(1, Count("Scene main loaded"));
    }

    [Fact]
    public void RemoveAdsNeedsAPaidPurchase()
    {
        IAPController iap = GameObject.Find("Remove Ads").GetComponent<IAPController>();
        iap.AdRemoveOnClick();
        Assert.Equal("purchase failed", Status);
        Assert.False(iap.adsRemoved);
        Assert.True(iap.adRemovePanel.activeSelf);

        Store.AnswerPaid(true);
        iap.AdRemoveOnClick();
        Assert.Equal("purchase complete!", Status);
        Assert.True(iap.adsRemoved);
        Assert.Null(GameObject.Find("Remove Ads"));

        GameObject panel = new GameObject("Panel");
        panel.SetActive(false);
        panel.AddComponent<IAPController>().adsRemoved = true;
        panel.GetComponent<IAPController>().adRemovePanel = panel;
        panel.SetActive(true);
        Assert.False(panel.activeSelf);
    }
}
