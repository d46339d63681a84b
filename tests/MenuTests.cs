/*
 * Drives the main menu scene through the Play helpers and checks what a player sees. It covers
 * course panels built from PlayerPrefs medal and gem keys, course two unlocking, canvas triggers
 * and scene loads from the buttons, settings kept across a reload, and the sign-in and
 * achievements buttons. Load resets the engine and empties PlayerPrefs, so keys written after it
 * only show once Reload rebuilds the scene. Reload keeps PlayerPrefs. Menu, Levels and Totals look
 * their objects up afresh on each use, so they stay valid after a reload.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>The main menu as the example builds it.</summary>
public class MenuTests
{
    static MainMenu Menu => Find("MainMenu").GetComponent<MainMenu>();
    /// <summary>
    /// Walks a course panel's hierarchy by child index: child 1, then 0, then 0 holds one button
    /// per hole, in hole order. Reordering the panel's children breaks every lookup built on this.
    /// </summary>
    static Transform Levels(string panel) => Find(panel).transform.GetChild(1).GetChild(0).GetChild(0);
    /// <summary>
    /// Follows the same path but ends at child 1, the totals row whose text children 1 and 3 the
    /// assertions read.
    /// </summary>
    static Transform Totals(string panel) => Find(panel).transform.GetChild(1).GetChild(0).GetChild(1);

    [Fact]
    public void CoursePanelsShowMedalsGemsAndTotals()
    {
        Load("MainMenu");
        // Keys are named course.hole followed by _Medal or _gem, and the Reload below shows them.
        PlayerPrefs.SetString("1.1_Medal", "gold");
        PlayerPrefs.SetString("1.2_Medal", "silver");
        PlayerPrefs.SetString("1.3_Medal", "bronze");
        PlayerPrefs.SetString("1.2_gem", "got");
        PlayerPrefs.SetString("1.3_gem", "got");
        Reload("MainMenu");

        Transform levels = Levels("PanelFirstWorld");
        // Child 1 of each hole button is the medal image, whose sprite is named after the stored
        // medal.
        Assert.Equal(new[] { "gold", "silver", "bronze" }, Enumerable.Range(0, 3).Select(i => levels.GetChild(i).GetChild(1).GetComponent<Image>().sprite.name));
        // Hole 4 has no medal key, so its medal image is disabled rather than removed.
        Assert.False(levels.GetChild(3).GetChild(1).GetComponent<Image>().enabled);
        // Holes 2 and 3 have a gem key and carry one child more, giving counts 2, 3, 3, 2 for
        // holes 1 to 4.
        Assert.Equal(new[] { 2, 3, 3, 2 }, Enumerable.Range(0, 4).Select(i => levels.GetChild(i).childCount));
        // Hole 4 opens because hole 3 has a medal, while hole 5 stays locked because hole 4 has
        // none.
        Assert.True(levels.GetChild(3).GetComponent<Button>().interactable);
        Assert.False(levels.GetChild(4).GetComponent<Button>().interactable);
        Assert.Equal("2/6", Totals("PanelFirstWorld").GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text);
        // Three medals are set but only one is gold, and this total reads 01, padded to two
        // digits.
        Assert.Equal("01/18", Totals("PanelFirstWorld").GetChild(3).GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void CourseTwoOpensOnceHoleEighteenHasAMedal()
    {
        Load("MainMenu");
        // With empty PlayerPrefs every hole of course two is locked, while hole 1 of course one is
        // open.
        Assert.All(Levels("PanelSecondWorld").Cast<Transform>(), l => Assert.False(l.GetComponent<Button>().interactable));
        Assert.True(Levels("PanelFirstWorld").GetChild(0).GetComponent<Button>().interactable);

        // Even a bronze medal on hole 18 of course one opens hole 1 of course two, but not hole 2.
        PlayerPrefs.SetString("1.18_Medal", "bronze");
        Reload("MainMenu");
        Assert.True(Levels("PanelSecondWorld").GetChild(0).GetComponent<Button>().interactable);
        Assert.False(Levels("PanelSecondWorld").GetChild(1).GetComponent<Button>().interactable);
    }

    [Fact]
    public void NavigationTriggersTheCanvasAndLoadsTheSceneOfTheOpenCourse()
    {
        Load("MainMenu");
        Animator canvas = Find("Canvas").GetComponent<Animator>();
        // Each navigation button sets a canvas trigger, read back through lastTrigger.
        Menu.ClicOnSettingsButton();
        Assert.Equal("Settings", canvas.lastTrigger);
        Menu.ClicOnMainMenu();
        Assert.Equal("MainMenu", canvas.lastTrigger);
        Menu.ClicOnPlayButton();
        Assert.Equal("FirstWorld", canvas.lastTrigger);
        Menu.ClicOnSecondWorldButton();
        Assert.Equal("SecondWorld", canvas.lastTrigger);

        // The level button loads the scene of the course last opened, SP_2 after the second-world
        // trigger, and stores the hole in LevelPicked. One frame later the scene names the hole
        // 2.3.
        Menu.ClicOnButtonLevel(3);
        Assert.Equal("SP_2", SceneManager.GetActiveScene().name);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelPicked"));
        Engine.Step();
        Assert.Equal("2.3", Text("HoleName"));

        // Quitting from the game returns to the menu, and Play reopens course one, so level 1
        // loads SP_1.
        Find("GameManager").GetComponent<IGMenu>().ClicOnQuitButton();
        Engine.Step();
        Menu.ClicOnPlayButton();
        Menu.ClicOnButtonLevel(1);
        Assert.Equal("SP_1", SceneManager.GetActiveScene().name);

        Load("MainMenu");
        Menu.ClicOnEditorButton();
        Assert.Equal("EditorScene", SceneManager.GetActiveScene().name);
        Load("MainMenu");
        Menu.ClicOnQuitButton();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SettingsAreSavedRestoredAtStartAndResetAllClearsProgress()
    {
        Load("MainMenu");
        // With no saved settings the FPS counter starts hidden.
        Assert.Equal("FPS Counter OFF", Text("TextFPS"));
        Assert.False(Menu.fPSCounter.activeSelf);
        Menu.ClicOnMusicButton();
        Menu.ClicOnSFXButton();
        Menu.ClicOnFPSButton();
        Assert.Equal(new[] { "Music OFF", "SFX OFF", "FPS Counter ON" }, new[] { Text("TextMusic"), Text("TextSFX"), Text("TextFPS") });
        Assert.False(SoundManager.instance.musicSource.isPlaying);
        Assert.True(SoundManager.instance.sfxSource.mute);
        Assert.True(Menu.fPSCounter.activeSelf);

        // Reload keeps PlayerPrefs, so the new menu restores all three settings when it starts.
        Reload("MainMenu");
        Assert.Equal(new[] { "Music OFF", "SFX OFF", "FPS Counter ON" }, new[] { Text("TextMusic"), Text("TextSFX"), Text("TextFPS") });
        Assert.False(SoundManager.instance.musicSource.isPlaying);
        Assert.True(Menu.fPSCounter.activeSelf);

        Menu.ClicOnMusicButton();
        Menu.ClicOnSFXButton();
        Assert.Equal(new[] { "Music ON", "SFX ON" }, new[] { Text("TextMusic"), Text("TextSFX") });
        Assert.True(SoundManager.instance.musicSource.isPlaying);
        Assert.False(SoundManager.instance.sfxSource.mute);
        // Settings are stored as the strings on and off under keys such as music.
        Assert.Equal("on", PlayerPrefs.GetString("music"));

        PlayerPrefs.SetString("1.1_Medal", "gold");
        // Reset all deletes progress keys and setting keys alike.
        Menu.ClicOnResetAllButton();
        Assert.False(PlayerPrefs.HasKey("1.1_Medal") || PlayerPrefs.HasKey("music"));
    }

    [Fact]
    public void SignInAtStartTheLogButtonAndTheAchievementsScreen()
    {
        // With zero frames stepped, no sign-in has happened yet, so the achievements button shows
        // nothing.
        Load("MainMenu", 0);
        Menu.ClicOnAchievementsButton();
        Assert.Equal(0, PlayGamesPlatform.Instance.achievementsUIShown);
        Engine.Step();
        // Child 1 of the log button is shown only while the player is signed in.
        GameObject signedIn = Find("ButtonSignOut").transform.GetChild(1).gameObject;
        Assert.True(signedIn.activeSelf);
        Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());

        // The log button alternates between signing out and signing back in.
        Menu.ClicOnLogButton();
        Assert.False(signedIn.activeSelf);
        Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
        Menu.ClicOnLogButton();
        Assert.True(signedIn.activeSelf);

        Menu.ClicOnAchievementsButton();
        Assert.Equal(1, PlayGamesPlatform.Instance.achievementsUIShown);
    }
}
