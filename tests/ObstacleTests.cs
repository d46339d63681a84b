/*
 * Exercises the course obstacles, the in-game menu and the sound manager by loading a course scene
 * and stepping the engine frame by frame. Obstacles are reached through Hole, an index into the
 * GameManager's hole list, then by name. Shots go through Shoot, so the ball moves under the
 * game's own drag-and-release handling. Until waits for a condition and fails the test if it is
 * not met within its frame limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The obstacles of the example's courses, the in-game menu and the sound.</summary>
public class ObstacleTests
{
    [Fact]
    public void ABumperPushesTheBallBackClampedPerAxisAndFlashes()
    {
        Load("SP_1");
        Bumper bumper = Child<Bumper>(Hole(0), "Bumper");
        SpriteRenderer sprite = bumper.GetComponent<SpriteRenderer>();
        // This low cap makes the clamp, not the bounce, decide the push on both axes.
        bumper.maxForce = 20;
        // This vector points from the ball to the bumper. Shoot drags the opposite way, so the
        // shot travels toward the bumper.
        Vector3 aim = (bumper.transform.position - Ball.transform.position).normalized * 1.6f;
        Shoot(-aim.x, -aim.y);
        Rigidbody2D body = Body;
        // The sprite turns to bumping on the frame of contact, which must come within 200 frames.
        Until(() => sprite.sprite.name == "bumping", 200);
        Vector2 bounced = body.velocity;
        Engine.Step();
        // Recovers the push as an acceleration. Multiplying by 1 + step × drag undoes one step of
        // drag damping, and the change from the bounced velocity is then divided by the step. Both
        // axes land on the cap of 20, x positive and y negative.
        Vector2 push = (body.velocity * (1 + Engine.FixedStep * body.drag) - bounced) / Engine.FixedStep;
        Assert.Equal(20f, push.x, 2);
        Assert.Equal(-20f, push.y, 2);
        // Five frames later the flash is over and the sprite is blank again.
        Engine.Step(5);
        Assert.Equal("blank", sprite.sprite.name);
    }

    /// <summary>
    /// Loads a course and steps 520 frames, noting each time the moving obstacle on hole 3 sits
    /// exactly on one of three corners. A corner is added only when it differs from the last entry,
    /// so resting on a point counts once. The start position is the first entry.
    /// </summary>
    static List<Vector3> Corners(int course)
    {
        Load("SP_" + course);
        Transform moving = Hole(2).transform.Find("MovingObstacle");
        Vector3[] corners = { new Vector3(-1.5f, 0, 0), new Vector3(.5f, 0, 0), new Vector3(.5f, 2, 0) };
        List<Vector3> visited = new List<Vector3> { moving.localPosition };
        for (int i = 0; i < 520; i++)
        {
            Engine.Step();
            Vector3 at = moving.localPosition;
            if (corners.Any(c => c == at) && visited.Last() != at) visited.Add(at);
        }
        return visited;
    }

    [Fact]
    public void MovingObstaclesGoBackAndForthOrLoopThroughTheirPoints()
    {
        Vector3 p0 = new Vector3(-1.5f, 0, 0), p1 = new Vector3(.5f, 0, 0), p2 = new Vector3(.5f, 2, 0);
        // Course 1 goes back and forth, p0 p1 p2 p1 p0 p1. Course 2 loops, jumping from p2
        // straight back to p0. Points are compared as formatted strings.
        Assert.Equal(new[] { p0, p1, p2, p1, p0, p1 }.Select(p => p.ToString()), Corners(1).Select(p => p.ToString()));
        Assert.Equal(new[] { p0, p1, p2, p0, p1 }.Select(p => p.ToString()), Corners(2).Select(p => p.ToString()));
    }

    [Fact]
    public void ASwingSweepsBetweenItsAnglesAndBack()
    {
        Load("SP_1");
        Transform swing = Hole(2).transform.Find("Swing");
        // Samples the z angle of hole 3's swing once per frame over 110 frames.
        List<float> angles = Enumerable.Range(0, 110).Select(i => { Engine.Step(); return swing.localEulerAngles.z; }).ToList();
        Assert.All(angles, a => Assert.InRange(a, -45f, 45f));
        // The highest sample lies near +45 and later samples reach near -45, so the swing crosses
        // its full range in one sweep.
        int top = angles.IndexOf(angles.Max());
        Assert.InRange(angles[top], 43f, 45f);
        Assert.InRange(angles.Skip(top).Min(), -45f, -43f);
    }

    [Fact]
    public void IceSlidesCracksIntoWaterAndComesBackOnReset()
    {
        Load("SP_1");
        // Setting currentLevel to 1 and resetting puts the ball on hole 2, which holds the ice.
        Gm.currentLevel = 1;
        Gm.ResetLevel();
        GameObject ice = Hole(1).transform.Find("Ice").gameObject;
        Rigidbody2D body = Body;
        // A downward drag of 1.4 units, so the ball travels the opposite way.
        Shoot(0, -1.4f);
        // Drag drops to .5 on the ice and the ice gets the Crack trigger. Drag later becomes .75,
        // and within 60 frames the ice is tagged water.
        Until(() => body.drag == .5f, 200);
        Assert.Equal("Crack", ice.GetComponent<Animator>().lastTrigger);
        Until(() => body.drag == .75f, 200);
        Until(() => ice.tag == "water", 60);

        // The reset button restores the floor tag and clears the trigger.
        Find("GameManager").GetComponent<IGMenu>().ClicOnResetButton();
        Assert.Equal("iceFloor", ice.tag);
        Assert.Null(ice.GetComponent<Animator>().lastTrigger);
    }

    [Fact]
    public void DetailsSplashAtRandomIntervals()
    {
        Load("SP_1");
        Animator detail = Child<Animator>(Hole(2), "Detail");
        // Until returns the frames taken, so each splash must come 49 to 150 frames after the
        // previous one.
        Assert.InRange(Until(() => detail.lastTrigger == "splash", 160), 49, 150);
        // Clearing the trigger lets the next splash be seen as new.
        detail.lastTrigger = null;
        Assert.InRange(Until(() => detail.lastTrigger == "splash", 160), 49, 150);
    }

    [Fact]
    public void TheInGameMenuOpensSwitchesSoundAndQuits()
    {
        Load("SP_1");
        IGMenu menu = Find("GameManager").GetComponent<IGMenu>();
        // One button opens and closes the menu panel and the reset text together.
        menu.ClicOnIGMenu();
        Assert.True(menu.igmenu.activeSelf && menu.textReset.activeSelf);
        menu.ClicOnIGMenu();
        Assert.False(menu.igmenu.activeSelf || menu.textReset.activeSelf);

        menu.ClicOnSFXButton();
        // The SFX button mutes both effect sources and stores off. Pressing it again unmutes them
        // and stores on, switching the button sprite each time.
        Assert.True(SoundManager.instance.sfxSource.mute && SoundManager.instance.sfx2Source.mute);
        Assert.Equal("off", PlayerPrefs.GetString("sfx"));
        Assert.Equal("sfxOFF", menu.buttonSFX.GetComponent<UnityEngine.UI.Image>().sprite.name);
        menu.ClicOnSFXButton();
        Assert.False(SoundManager.instance.sfxSource.mute);
        Assert.Equal("on", PlayerPrefs.GetString("sfx"));
        Assert.Equal("sfxON", menu.buttonSFX.GetComponent<UnityEngine.UI.Image>().sprite.name);

        menu.ClicOnMusicButton();
        Assert.False(SoundManager.instance.musicSource.isPlaying);
        Assert.Equal("off", PlayerPrefs.GetString("music"));
        // After a reload, which keeps PlayerPrefs, the music button shows its saved off state.
        Reload("SP_1");
        menu = Find("GameManager").GetComponent<IGMenu>();
        Assert.Equal("musicOFF", menu.buttonMusic.GetComponent<UnityEngine.UI.Image>().sprite.name);
        menu.ClicOnMusicButton();
        Assert.True(SoundManager.instance.musicSource.isPlaying);
        Assert.Equal("on", PlayerPrefs.GetString("music"));

        menu.ClicOnQuitButton();
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OneSoundManagerPlaysOnTwoSourcesAndEachCourseItsMusic()
    {
        Load("MainMenu");
        // Reload keeps objects that survive scene loads, so afterwards the same single
        // SoundManager plays the second course's song.
        SoundManager sound = SoundManager.instance;
        Assert.Equal("song_world1", sound.musicSource.clip.name);
        Reload("SP_2");
        Assert.Same(sound, Assert.Single(UnityEngine.Object.FindObjectsOfType<SoundManager>()));
        Assert.Same(sound, SoundManager.instance);
        Assert.Equal("song_world2", sound.musicSource.clip.name);
        Assert.True(sound.musicSource.isPlaying);

        // Without the third argument the effect plays on the first source at pitch 1.
        sound.PlaySFX("hitWall", .4f);
        Assert.Equal(1f, sound.sfxSource.pitch);
        // With it, the effect goes to the second source at a pitch between .5 and 1.5, and the
        // first source's clip is left alone.
        sound.PlaySFX("gem", .5f, true);
        Assert.Equal("hitWall", sound.sfxSource.clip.name);
        Assert.Equal("gemCollect", sound.sfx2Source.clip.name);
        Assert.InRange(sound.sfx2Source.pitch, .5f, 1.5f);
        Engine.Step(30);
        // An unknown name leaves the first source's clip as it was.
        sound.PlaySFX("unknown", .5f);
        Assert.Equal("hitWall", sound.sfxSource.clip.name);
    }
}
