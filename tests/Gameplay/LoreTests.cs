/*
 * Drives a level's lore room through its entry buttons. Each test raises the game HUD and a lore
 * manager with an unlock splash, then builds entry buttons whose click calls the entry's Press. It
 * clicks the entries one at a time and checks the quest actions, the save data and the menu that
 * follows.
 */
using BrataDor.Utils;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LoreTests : GameplayTest
{
    static LoreButton Entry(string loreId)
    {
        var button = FlowScene.Make<EnchancedButton>("Entry " + loreId);
        var lore = button.gameObject.AddComponent<LoreButton>();
        lore.button = button;
        lore.usedGameObject = FlowScene.Obj(lore, "Read mark");
        button.onClick.AddListener(lore.Press);
        return lore;
    }

    static void Click(LoreButton entry)
    {
        // A left-button pointer event on the current event system makes the button raise onClick,
        // which reaches LoreButton.Press as Entry wired it.
        entry.button.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
    }

    [Fact]
    public void ReadingEveryEntryMastersTheLoreRoomAndShowsTheReward()
    {
        GameHud();
        StoryData.SetStoryExtraLevel("Lore1");
        var splash = MenuPrefab<StandardMenuView>("LoreUnlockSplash");
        FlowScene.Make<LoreButtonManager>("LoreButtonManager", m => m.UnlockSplashScreen = splash);
        LoreButton first = Entry("LoreScroll1"), second = Entry("LoreScroll2");
        first.Set("LoreScroll1", "Scroll1Used", "lore", "SCROLL_1");
        second.Set("LoreScroll2", "Scroll2Used", "lore", "SCROLL_2");
        EngineLoop.Frame();

        Click(first);
        LoreButtonManager.SelectButton(second.button.gameObject);
        EngineLoop.Frame();
        Assert.True(QuestManager.GetAction("LoreScroll1"));
        Assert.Same(second.button.gameObject, EventSystem.current.currentSelectedGameObject);
        // One entry read out of two is not enough: the room stays unmastered until the second
        // click below.
        Assert.False(StoryData.GetLoreDataSave("Lore1").mastered);

        Click(second);
        LoreButtonManager.SelectButton(first.button.gameObject);
        EngineLoop.Frame();
        Assert.True(StoryData.GetLoreDataSave("Lore1").mastered);
        // Mastery shows in three places at once: the cloud save string under the room's key, the
        // lore achievement stat set to 1, and the splash as the active menu.
        Assert.Contains("\"mastered\":true", ZalteVio.GetCloudStringWithoutInit("LoreDataSaveLore1"));
        Assert.Equal(1f, ZalteVio.GetFloat("Complete the 1st lore room", -1f));
        Assert.IsType<StandardMenuView>(MainMenuCanvas.ActiveMenu);
        Assert.Equal("LoreUnlockSplash(Clone)", MainMenuCanvas.ActiveMenu.name);

        // a client follows the host's entry: only that one can be picked
        LoreButtonManager.RefreshCurrentButton(1);
        Assert.False(first.button.interactable);
        Assert.True(second.button.interactable);
    }
}
