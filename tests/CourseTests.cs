/*
 * Plays holes 1.1 and 1.2 of SP_1 through the static Play helpers. Each test loads the scene,
 * feeds touches or drags, advances frames with Engine.Step or Until, and reads back the level
 * counters, HUD texts, PlayerPrefs keys, sound clips and the recorded ads and achievements. Aim
 * and Shoot take a pull, so the ball travels opposite to the vector given. Hole 1.2 is index 1;
 * tests reach it through the LevelPicked preference or by setting currentLevel and calling
 * ResetLevel, which puts the ball at (20, -4) without a reload. Assert.Equal compares vectors
 * exactly through Equals, while the explicit == checks allow the 1e-5 of the approximate operator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Monetization;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

/// <summary>The course scenes SP_1 and SP_2 as the example builds them.</summary>
public class CourseTests
{
    [Fact]
    public void StartShowsTheFirstHoleOrThePickedOne()
    {
        Load("SP_1");
        // With no LevelPicked key, index 0 is used, which is hole 1.1: par 2 with 5 strokes to
        // spend.
        Assert.Equal(0, Gm.currentLevel);
        Assert.Equal("1.1", Text("HoleName"));
        Assert.Equal("Par 2", Text("Par"));
        Assert.Equal("5", Text("StrokesLeft"));

        Load("MainMenu");
        // A picked value of 2 opens hole 1.2, the same hole that index 1 gives in the other tests,
        // with 6 strokes, the ball at (20, -4) and the camera centred above it.
        PlayerPrefs.SetInt("LevelPicked", 2);
        Reload("SP_1");
        Assert.Equal("1.2", Text("HoleName"));
        Assert.Equal("6", Text("StrokesLeft"));
        Assert.Equal(new Vector3(20, -4, 0), Ball.transform.position);
        Assert.Equal(new Vector3(20, 0, -10), Camera.main.transform.position);
        // The key is removed once read, so a later plain load starts from the first hole again.
        Assert.False(PlayerPrefs.HasKey("LevelPicked"));
    }

    [Fact]
    public void ADragAimsAndTheReleaseShootsCountingAStroke()
    {
        Load("SP_1");
        // Aim returns the release point for the drag of 100 pixels down from the ball. The spawned
        // line must then end at (0, -3, 0) and its last colour key must be (1, .5, .5).
        Vector3 end = Aim(new Vector3(0, -100, 0));
        LineRenderer line = Find("Line(Clone)").GetComponent<LineRenderer>();
        Assert.Equal(new Vector3(0, -3, 0), line.GetPosition(1));
        Assert.Equal(new Color(1, .5f, .5f), line.colorGradient.colorKeys[1].color);

        // The release removes the line and launches the ball opposite the pull. The downward drag
        // gives an upward speed above 4, one shot counted and strokes left going from 5 to 4. The
        // swing clip name may carry a suffix, hence StartsWith.
        Release(end);
        Assert.Null(Find("Line(Clone)"));
        Assert.Equal(1, Gm.nbShot);
        Assert.Equal("4", Text("StrokesLeft"));
        Assert.StartsWith("swing", SoundManager.instance.sfxSource.clip.name);
        Assert.True(Body.velocity.y > 4f);

        // While the ball rolls, or over the in-game menu button, a touch starts nothing.
        Shoot(0, -1);
        Assert.Equal(1, Gm.nbShot);
        // Waiting for a full stop means the following drag can only be refused because it starts
        // at screen point (1000, 1840), not because the ball is still moving.
        Until(() => Body.velocity.magnitude == 0f);
        Scenes.Drag(new Vector2(1000, 1840), new Vector2(1000, 1700));
        Assert.Equal(1, Gm.nbShot);

        // A tap with no drag after a shot does not push the ball with that shot's force.
        Vector3 at = Scenes.ToScreen(Ball.transform.position);
        // Press and release happen at the same screen point one frame apart, so the drag has zero
        // length and must leave the ball still.
        Input.touches.Add(new Touch { phase = TouchPhase.Began, position = at });
        Engine.Step();
        Release(at);
        Assert.Equal(Vector2.zero, Body.velocity);
    }

    [Fact]
    public void TheBallBouncesOffAWallAtNinetyPercentThenStops()
    {
        Load("SP_1");
        Shoot(-2, 0);
        // Shoot(-2, 0) sends the ball toward +x. The loop steps frame by frame until the x speed
        // is no longer positive, and before keeps the velocity of the last frame ahead of the
        // bounce.
        Vector2 before;
        do { before = Body.velocity; Engine.Step(); } while (Body.velocity.x > 0);
        // The bounce keeps 90% of the speed, checked to 3 decimals; for example 5 units/s before
        // gives 4.5 after. The wall sound uses the second source, sfx2Source.
        Assert.Equal(before.magnitude * .9f, Body.velocity.magnitude, 3);
        Assert.Equal("hitWall", SoundManager.instance.sfx2Source.clip.name);

        // Once rolling ends, the speed must reach exactly zero, with the ball resting at an x
        // between -3 and 3.
        Until(() => Body.velocity.magnitude == 0f);
        Assert.InRange(Ball.transform.position.x, -3f, 3f);
    }

    [Fact]
    public void ASlopeMakesTheBallJumpOverItsCollider()
    {
        Load("SP_1");
        // Index 1 is hole 1.2; ResetLevel moves the ball to its start without loading the scene
        // again.
        Gm.currentLevel = 1;
        Gm.ResetLevel();
        Shoot(-1, -1);
        CircleCollider2D collider = Play.BallScript.GetComponent<CircleCollider2D>();
        // In the air, altitude rises past 1 while the ball's own CircleCollider2D is off and its
        // scale grows beyond 1.1. It must then land with altitude exactly 0 and the collider back
        // on.
        Until(() => Play.BallScript.altitude > 1f && !collider.enabled, 100);
        Assert.True(Ball.transform.localScale.x > 1.1f);
        Until(() => Play.BallScript.altitude == 0f && collider.enabled, 500);
    }

    [Fact]
    public void WaterSendsTheBallBackToTheShotStartOrRestartsTheHole()
    {
        Load("SP_1");
        Gm.currentLevel = 1;
        Gm.ResetLevel();
        // A short first shot moves the ball off the hole start, so the splash below can show
        // whether the ball returns to the shot start or to the hole start.
        Shoot(0, .2f);
        Until(() => Body.velocity.magnitude == 0f);
        Vector3 secondStart = Ball.transform.position;
        Assert.NotEqual(new Vector3(20, -4, 0), secondStart);
        // This aims 1.2 units of travel from the resting ball toward (18, -2), where the test
        // expects water. The vector is negated because Shoot takes the pull, not the travel.
        Vector3 toWater = (new Vector3(18, -2, 0) - secondStart).normalized * 1.2f;
        Shoot(-toWater.x, -toWater.y);
        Until(() => Find("Splash(Clone)") != null, 300);
        // After a second shot, the splash puts the ball back where that shot began and keeps both
        // shots counted.
        Assert.Equal(secondStart, Ball.transform.position);
        Assert.Equal(2, Gm.nbShot);
        Assert.Equal("waterSplash", SoundManager.instance.sfxSource.clip.name);
        // The splash object is expected to be gone 55 frames after it appeared.
        Engine.Step(55);
        Assert.Null(Find("Splash(Clone)"));

        // On the first shot the hole starts over, strokes included.
        Gm.ResetLevel();
        // From the start (20, -4), a pull of (1.2, -1.2) sends the ball up and left toward (18,
        // -2). With no earlier shot, the splash restores the start, with nbShot 0 and 6 strokes.
        Shoot(1.2f, -1.2f);
        Until(() => Find("Splash(Clone)") != null, 300);
        Assert.Equal(new Vector3(20, -4, 0), Ball.transform.position);
        Assert.Equal(0, Gm.nbShot);
        Assert.Equal(6, Gm.nbStrokeLeft);
    }

    [Fact]
    public void AHoleInOneSavesMedalGemAndAchievementsWithConfetti()
    {
        Load("SP_1");
        SignIn();
        Shoot(0, -1.5f);
        // A straight-up pull stronger than the one in the gem tests reaches the cup of hole 1.1 in
        // one stroke, which opens the win panel.
        Until(() => Gm.panelWinLevel.activeInHierarchy, 300);
        Assert.Equal("HOLE IN ONE", Gm.panelWinLevel.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        // Results are saved under keys built from the hole name. "1.1" holds 1 after this
        // one-stroke finish, "1.1_Medal" holds the medal, and "1.1_gem" marks the gem that lies on
        // this straight path.
        Assert.Equal(1, PlayerPrefs.GetInt("1.1"));
        Assert.Equal("gold", PlayerPrefs.GetString("1.1_Medal"));
        Assert.Equal("got", PlayerPrefs.GetString("1.1_gem"));
        Assert.NotNull(Hole(0).transform.Find("confettisDroite(Clone)"));
        Assert.NotNull(Hole(0).transform.Find("confettisGauche(Clone)"));
        // After SignIn, both achievement ids are reported in this order and achv_1 is set to 1;
        // the finished ball object is removed.
        Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_1", "YOUR_ACHIEVEMENT_ID_2" }, GooglePlayGames.PlayGamesPlatform.Instance.achievements);
        Assert.Equal(1, PlayerPrefs.GetInt("achv_1"));
        Assert.Null(Find("Ball"));

        // The camera shakes around its place and comes back to it; the win word pulses between its sizes.
        TMPro.TextMeshProUGUI word = Gm.panelWinLevel.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
        // Over 20 frames, the camera must leave (0, 0, -10) but never move more than .11 away. The
        // word's fontSizeMax must stay within 60 to 80 and take more than 10 distinct values.
        List<(Vector3 camera, float size)> frames = Enumerable.Range(0, 20).Select(i => { Engine.Step(); return (Camera.main.transform.position, word.fontSizeMax); }).ToList();
        Assert.Contains(frames, f => f.camera != new Vector3(0, 0, -10));
        Assert.All(frames, f => Assert.InRange((f.camera - new Vector3(0, 0, -10)).magnitude, 0f, .11f));
        // This uses the approximate Vector3 ==, so the shake may end within 1e-5 of its home
        // instead of exactly on it.
        Assert.True(frames.Last().camera == new Vector3(0, 0, -10));
        Assert.All(frames, f => Assert.InRange(f.size, 60f, 80f));
        Assert.True(frames.Select(f => f.size).Distinct().Count() > 10);
    }

    [Fact]
    public void NextMovesToTheNextHoleAndAfterTheLastToTheMenu()
    {
        Load("SP_1");
        // The hole is marked finished at two strokes without a shot being played. NextLevel then
        // has to clear the count, show the ball again at hole 1.2's start and hide the win panel.
        Gm.nbShot = 2;
        Gm.HoleFinished();
        Gm.NextLevel();
        Assert.Equal("1.2", Text("HoleName"));
        Assert.Equal("Par 3", Text("Par"));
        Assert.Equal("6", Text("StrokesLeft"));
        Assert.Equal(0, Gm.nbShot);
        Assert.True(Ball.activeSelf);
        Assert.Equal(new Vector3(20, -4, 0), Ball.transform.position);
        Assert.False(Gm.panelWinLevel.activeSelf);
        // After 10 frames the camera x lies between the two holes' 0 and 20, so it travels instead
        // of jumping. Until then waits for it to settle over (20, 0, -10) within 1e-5.
        Engine.Step(10);
        Assert.InRange(Camera.main.transform.position.x, 0.1f, 19.9f);
        Until(() => Camera.main.transform.position == new Vector3(20, 0, -10), 300);

        // From 1.2, one call reaches 1.3 and the next goes past the end of SP_1 back to the
        // MainMenu scene.
        Gm.NextLevel();
        Gm.NextLevel();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find("MainMenu"));
    }

    [Fact]
    public void ResetRestoresTheHoleAndEveryFifthShowsAnAd()
    {
        Load("SP_1");
        // Hole 1.1's gem starts at local (0, 0, 0) and lies on the straight-up path of the
        // following shot.
        Vector3 gemStart = new Vector3(0, 0, 0);
        Shoot(0, -.8f);
        Until(() => Body.velocity.magnitude == 0f);
        Assert.NotEqual(gemStart, Hole(0).transform.Find("Gem").localPosition);

        IGMenu menu = Find("GameManager").GetComponent<IGMenu>();
        // The reset puts the ball back at (0, -4) with 5 strokes and 0 shots and restores the gem.
        // Finishing right after it therefore saves no gem key.
        menu.ClicOnResetButton();
        Assert.Equal(new Vector3(0, -4, 0), Ball.transform.position);
        Assert.Equal("5", Text("StrokesLeft"));
        Assert.Equal(0, Gm.nbShot);
        Assert.Equal(gemStart, Hole(0).transform.Find("Gem").localPosition);
        Gm.HoleFinished();
        Assert.False(PlayerPrefs.HasKey("1.1_gem"));

        // Together with the first reset, these make resets one to four, and none of them shows an
        // ad or changes the panel or ball. The fifth call shows the "video" placement.
        for (int i = 2; i <= 4; i++) menu.ClicOnResetButton();
        Assert.Empty(Monetization.shown);
        Assert.False(Gm.panelWinLevel.activeSelf);
        Assert.True(Ball.activeSelf);
        menu.ClicOnResetButton();
        Assert.Equal(new[] { "video" }, Monetization.shown);

        // A hole change counts too, and when it reaches the fifth the next reset shows the ad.
        for (int i = 1; i <= 4; i++) menu.ClicOnResetButton();
        Gm.NextLevel();
        menu.ClicOnResetButton();
        Assert.Equal(new[] { "video", "video" }, Monetization.shown);
    }

    [Fact]
    public void OutOfStrokesOpensTheFailPanelAndAWatchedAdRefills()
    {
        Load("SP_1");
        // With one stroke left, a single shot spends it. Once the ball has stopped and one more
        // frame has run, the fail box is active and its animator's isOpen is true.
        Gm.nbStrokeLeft = 1;
        Shoot(0, .5f);
        Until(() => Body.velocity.magnitude == 0f);
        Engine.Step();
        Animator fail = Gm.panelFailBox.GetComponent<Animator>();
        Assert.True(Gm.panelFailBox.activeSelf);
        Assert.True(fail.GetBool("isOpen"));

        // A skipped rewarded video grants nothing, leaving 0 strokes and the box open.
        Monetization.result = ShowResult.Skipped;
        Gm.WatchAnAd();
        Assert.Equal(0, Gm.nbStrokeLeft);
        Assert.True(fail.GetBool("isOpen"));

        // A finished one refills to 5 strokes and closes the box; both attempts requested
        // "rewardedVideo".
        Monetization.result = ShowResult.Finished;
        Gm.WatchAnAd();
        Assert.Equal(new[] { "rewardedVideo", "rewardedVideo" }, Monetization.shown);
        Assert.Equal(5, Gm.nbStrokeLeft);
        Assert.False(fail.GetBool("isOpen"));
    }

    [Fact]
    public void GemsBobAreTakenAndShowDimmedOnceCollected()
    {
        Load("SP_1");
        GameObject gem = Hole(0).transform.Find("Gem").gameObject;
        // An uncollected gem draws fully opaque.
        Assert.Equal(1f, gem.GetComponent<SpriteRenderer>().color.a);
        // Within 100 frames, the gem's local y must reach both +.05 and -.05 to 3 decimals, so at
        // least one full bob fits in that time.
        List<float> ys = Enumerable.Range(0, 100).Select(i => { Engine.Step(); return gem.transform.localPosition.y; }).ToList();
        Assert.Equal(.05f, ys.Max(), 3);
        Assert.Equal(-.05f, ys.Min(), 3);

        // Once taken, the gem ends at local (0, -6, 0) and the gemCollect sound plays.
        Shoot(0, -.8f);
        Until(() => gem.transform.localPosition == new Vector3(0, -6, 0), 200);
        Assert.Equal("gemCollect", SoundManager.instance.sfxSource.clip.name);

        // A saved "got" under "1.1_gem" makes the reloaded gem draw at alpha .6.
        PlayerPrefs.SetString("1.1_gem", "got");
        Reload("SP_1");
        Assert.Equal(.6f, Hole(0).transform.Find("Gem").GetComponent<SpriteRenderer>().color.a);

        // Where no GameManager was found, the ball passes over a gem and nothing is taken.
        Engine.Reset();
        // This builds a bare scene of a Ball with a Rigidbody2D and a child BallSprite carrying
        // BallCollect, both at the origin over a trigger gem tagged collectible. The gem must
        // still be at the origin two frames later.
        GameObject ball = new GameObject("Ball", typeof(Rigidbody2D));
        new GameObject("BallSprite", typeof(CircleCollider2D), typeof(BallCollect)).transform.SetParent(ball.transform);
        GameObject lone = new GameObject("Gem", typeof(CircleCollider2D));
        lone.tag = "collectible";
        lone.GetComponent<CircleCollider2D>().isTrigger = true;
        Engine.Step(2);
        Assert.Equal(Vector3.zero, lone.transform.position);
    }
}
