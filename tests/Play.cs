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
        SceneManager.LoadScene(scene);
        Engine.Step(frames);
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    public static GameManager Gm => Find("GameManager").GetComponent<GameManager>();
    public static GameObject Ball => Find("Ball");
    public static Rigidbody2D Body => Ball.GetComponent<Rigidbody2D>();
    public static BallScript BallScript => Ball.GetComponentInChildren<BallScript>();
    public static GameObject Hole(int index) => Gm.listLevels[index];
    public static T Child<T>(GameObject hole, string name) => hole.transform.Find(name).GetComponent<T>();

    /// <summary>A touch drag starting on the ball and going by (dx, dy) world units, and one frame for the push; the shot goes the other way.</summary>
    public static void Shoot(float dx, float dy)
    {
        Vector3 from = Scenes.ToScreen(Ball.transform.position);
        Scenes.Drag(from, from + new Vector3(dx * 100, dy * 100, 0));
        Engine.Step();
    }

    /// <summary>Steps until the condition holds, at most max frames; returns the frames it took.</summary>
    public static int Until(System.Func<bool> condition, int max = 2000)
    {
        int frames = 0;
        while (!condition() && frames < max) { Engine.Step(); frames++; }
        Assert.True(condition(), "not reached in " + max + " frames");
        return frames;
    }
}
