using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads a scene of the example from a clean engine and empty PlayerPrefs, as a player starts it.</summary>
public static class Play
{
    public static void Load(string scene, int frames = 1)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        Reload(scene, frames);
    }

    /// <summary>Loads a scene as the game does, keeping what DontDestroyOnLoad and PlayerPrefs keep.</summary>
    public static void Reload(string scene, int frames = 1)
    {
        SceneManager.LoadScene(scene);
        Engine.Step(frames);
    }

    /// <summary>Activates the sign-in stand-in and signs the player in, as the menu does at start.</summary>
    public static void SignIn()
    {
        GooglePlayGames.PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ok => { });
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    public static GameManager Gm => Find("GameManager").GetComponent<GameManager>();
    public static GameObject Ball => Find("Ball");
    public static Rigidbody2D Body => Ball.GetComponent<Rigidbody2D>();
    public static BallScript BallScript => Ball.GetComponentInChildren<BallScript>();
    public static GameObject Hole(int index) => Gm.listLevels[index];
    public static T Child<T>(GameObject hole, string name) => hole.transform.Find(name).GetComponent<T>();

    /// <summary>Puts a finger on the ball and moves it by offset screen pixels, a frame each; returns where it is.</summary>
    public static Vector3 Aim(Vector3 offset)
    {
        Vector3 ball = Scenes.ToScreen(Ball.transform.position);
        Input.touches.Add(new Touch { phase = TouchPhase.Began, position = ball });
        Engine.Step();
        Input.touches.Add(new Touch { phase = TouchPhase.Moved, position = ball + offset });
        Engine.Step();
        return ball + offset;
    }

    /// <summary>Lifts the finger, and one frame more for the push.</summary>
    public static void Release(Vector3 at)
    {
        Input.touches.Add(new Touch { phase = TouchPhase.Ended, position = at });
        Engine.Step(2);
    }

    /// <summary>A drag from the ball by (dx, dy) world units; the shot goes the other way.</summary>
    public static void Shoot(float dx, float dy) => Release(Aim(new Vector3(dx * 100, dy * 100, 0)));

    /// <summary>Steps until the condition holds, at most max frames; returns the frames it took.</summary>
    public static int Until(System.Func<bool> condition, int max = 2000)
    {
        int frames = 0;
        while (!condition() && frames < max) { Engine.Step(); frames++; }
        Assert.True(condition(), "not reached in " + max + " frames");
        return frames;
    }
}
