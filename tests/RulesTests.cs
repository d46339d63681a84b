/*
 * Checks the rules the GameManager applies when a hole ends: the word for a score against par, the
 * best score and medal kept per hole, achievements reported once the player is signed in, and the
 * cap on a shot's drag. Finish sets a shot count, ends the hole and resets it, so several finishes
 * can run in a row on one hole.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules that the courses rest on: score words, medals, achievements, the shot's cap.</summary>
public class RulesTests
{
    [Fact]
    public void ScoreWordsFollowTheParAndAHoleInOneBeatsThemAll()
    {
        Load("SP_1");
        // At par 4, shots 1 to 8 each move one word down until Triple Bogey, which also covers 8.
        // One shot is HOLE IN ONE even where Eagle would fit.
        Assert.Equal(new[] { "HOLE IN ONE", "Eagle", "Birdie", "PAR", "Bogey", "Double Bogey", "Triple Bogey", "Triple Bogey" },
            Enumerable.Range(1, 8).Select(shots => Gm.GetStringScore(shots, 4)));
        // Albatros needs par 5, and one shot on par 5 is still HOLE IN ONE.
        Assert.Equal("Albatros", Gm.GetStringScore(2, 5));
        Assert.Equal("HOLE IN ONE", Gm.GetStringScore(1, 5));
    }

    static void Finish(int shots)
    {
        Gm.nbShot = shots;
        Gm.HoleFinished();
        Gm.ResetLevel();
    }

    [Fact]
    public void TheBestScoreKeepsItsMedalAndConfettiComeUnderPar()
    {
        Load("SP_1");
        Gm.currentLevel = 1;
        Finish(4);
        // With currentLevel 1 the keys are 1.2, and four shots give bronze with no confetti.
        Assert.Equal((4, "bronze"), (PlayerPrefs.GetInt("1.2"), PlayerPrefs.GetString("1.2_Medal")));
        Assert.Null(Hole(1).transform.Find("confettisDroite(Clone)"));
        // A worse score keeps the stored score and medal.
        Finish(5);
        Assert.Equal((4, "bronze"), (PlayerPrefs.GetInt("1.2"), PlayerPrefs.GetString("1.2_Medal")));
        Finish(3);
        Assert.Equal((3, "silver"), (PlayerPrefs.GetInt("1.2"), PlayerPrefs.GetString("1.2_Medal")));
        // With par set to 4, three shots earn gold although the stored score stays 3, and confetti
        // is spawned under the hole.
        Hole(1).GetComponent<HoleScript>().par = 4;
        Gm.nbShot = 3;
        Gm.HoleFinished();
        Assert.Equal((3, "gold"), (PlayerPrefs.GetInt("1.2"), PlayerPrefs.GetString("1.2_Medal")));
        Assert.NotNull(Hole(1).transform.Find("confettisDroite(Clone)"));
        Gm.ResetLevel();
        // Reset plus one frame removes the confetti.
        Engine.Step();
        Assert.Null(Hole(1).transform.Find("confettisDroite(Clone)"));
    }

    /// <summary>
    /// Strips the prefix so reported ids compare as bare numbers.
    /// </summary>
    static string[] Reported => PlayGamesPlatform.Instance.achievements.Select(a => a.Replace("YOUR_ACHIEVEMENT_ID_", "")).ToArray();

    [Fact]
    public void CourseAchievementsNeedEveryMedalEveryGoldAndTheListedGems()
    {
        Load("SP_1");
        // Every hole but 1 gets a medal, hole 18 only silver, and five gems are marked.
        for (int i = 2; i <= 18; i++) PlayerPrefs.SetString("1." + i + "_Medal", i == 18 ? "silver" : "gold");
        foreach (int i in new[] { 8, 12, 14, 15, 17 }) PlayerPrefs.SetString("1." + i + "_gem", "got");

        // The player is not signed in, so nothing is reported and no achv key is saved.
        Finish(2);
        Assert.Empty(Reported);
        Assert.False(PlayerPrefs.HasKey("achv_3"));

        SignIn();
        Gm.GotGem(Hole(0).GetComponent<HoleScript>().gem.GetComponent<GemScript>());
        Finish(2);
        // Once signed in, with the hole 1 gem collected, two achievements are reported.
        Assert.Equal(new[] { "3", "2" }, Reported);
        PlayerPrefs.SetString("1.18_gem", "got");
        PlayerPrefs.SetString("1.18_Medal", "gold");
        Gm.GotGem(Hole(0).GetComponent<HoleScript>().gem.GetComponent<GemScript>());
        Finish(1);
        // Gold and the gem on hole 18 add three more reports, and each reported id has its achv
        // key.
        Assert.Equal(new[] { "3", "2", "1", "4", "5" }, Reported);
        Assert.True(new[] { 1, 2, 3, 4, 5 }.All(a => PlayerPrefs.HasKey("achv_" + a)));
        Finish(1);
        // A repeat finish reports nothing new.
        Assert.Equal(5, Reported.Length);

        PlayerPrefs.DeleteAll();
        // DeleteAll clears the achv keys but not the platform's list, so course two's reports are
        // read after the first five, and 2 is reported again.
        Reload("SP_2");
        for (int i = 1; i <= 18; i++) PlayerPrefs.SetString("2." + i + "_Medal", "gold");
        foreach (int i in new[] { 9, 10, 11, 15, 17, 18 }) PlayerPrefs.SetString("2." + i + "_gem", "got");
        Gm.currentLevel = 1;
        Gm.GotGem(Hole(0).GetComponent<HoleScript>().gem.GetComponent<GemScript>());
        Finish(2);
        Assert.Equal(new[] { "6", "7", "2", "8" }, Reported.Skip(5));
    }

    [Fact]
    public void AShotIsCappedAtTheMaximumDragAndItsLineClampedPerAxis()
    {
        Load("SP_1");
        Vector3 end = Aim(new Vector3(300, -400, 0));
        // Each axis of the line's end is held to 2 in size, though the drag was 3 and 4 units, and
        // the line turns red.
        Assert.Equal(new Vector3(-2, -2, 0), Find("Line(Clone)").GetComponent<LineRenderer>().GetPosition(1));
        Assert.Equal(Color.red, Find("Line(Clone)").GetComponent<LineRenderer>().colorGradient.colorKeys[1].color);
        Release(end);
        // The expected speed is 2 × 250 × step, divided by one step's drag factor 1 + step × .75.
        Assert.Equal(2 * 250 * Engine.FixedStep / (1 + Engine.FixedStep * .75f), Body.velocity.magnitude, 3);
        // The drag (300, -400) normalizes to (.6, -.8) and the shot goes the other way, so x is
        // -.6.
        Assert.Equal(-.6f, Body.velocity.normalized.x, 3);
    }
}
