/*
 * Plays a scripted session and prints what the screen would show. Scenes.Register must run before
 * the first LoadScene, because the scenes exist only as builders. Every read of the UI comes after
 * an Engine.Step, so the loaded scene or pressed button has had a frame to act. Values are found
 * by object name or by child index, so they depend on the hierarchy that Scenes builds.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short session as a player plays it: the menu, hole 1 of the first course, one shot, the next hole,
/// then back to the menu. Prints what the screen shows at each step.
/// </summary>
public static class Program
{
    static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    static void PrintCourseOne()
    {
        // Child 1 of the world panel is Scroll (child 0 is Title), and its child 0 is Detail.
        // Detail holds Levels at index 0 and Totals at index 1, and the totals line reads GemTotal
        // and MedalTotal at indices 1 and 3.
        Transform detail = GameObject.Find("PanelFirstWorld").transform.GetChild(1).GetChild(0);
        string holes = string.Join(" ", detail.GetChild(0).Cast<Transform>().Select((level, i) =>
        {
            Image medal = level.GetChild(1).GetComponent<Image>();
            // Each level is built with two children, Number and Medal, so any third child counts
            // as a gem.
            string gem = level.childCount > 2 ? "+gem" : "";
            // An unlocked hole 1 with a gold medal and a gem prints as 1:gold+gem. A disabled
            // medal prints -, and a button that is not interactable adds (locked).
            return (i + 1) + ":" + (medal.enabled ? medal.sprite.name : "-") + gem + (level.GetComponent<Button>().interactable ? "" : "(locked)");
        }));
        Console.WriteLine("  course 1: " + holes);
        Console.WriteLine("  gems " + detail.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text
            + ", gold " + detail.GetChild(1).GetChild(3).GetComponent<TextMeshProUGUI>().text);
    }

    static void PrintHole() =>
        Console.WriteLine("  hole " + Text("HoleName") + ", " + Text("Par") + ", strokes left " + Text("StrokesLeft"));

    public static void Main()
    {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        Engine.Step();
        Console.WriteLine("Main menu");
        PrintCourseOne();

        MainMenu menu = GameObject.Find("MainMenu").GetComponent<MainMenu>();
        menu.ClicOnPlayButton();
        Console.WriteLine("Play -> " + GameObject.Find("Canvas").GetComponent<Animator>().lastTrigger + ", hole 1 picked");
        menu.ClicOnButtonLevel(1);
        Engine.Step();
        PrintHole();

        GameObject ball = GameObject.Find("Ball");
        // With the camera at the origin, the ball at (0, -4) maps to screen (540, 560). 150 pixels
        // down is 1.5 units at 100 pixels a unit.
        Vector3 start = Scenes.ToScreen(ball.transform.position);
        Console.WriteLine("Drag from the ball 1.5 units down, away from the hole, and let go");
        Scenes.Drag(start, start + new Vector3(0, -150, 0));
        Console.WriteLine("  strokes left " + Text("StrokesLeft"));
        GameObject win = GameObject.Find("GameManager").GetComponent<GameManager>().panelWinLevel;
        int frames = 0;
        Rigidbody2D rb = ball.GetComponent<Rigidbody2D>();
        // Waits until the win panel shows, 1500 frames pass, or the ball stops. The first ten
        // frames run whatever the velocity, so a ball that has not started moving yet does not end
        // the wait.
        while (!win.activeInHierarchy && frames < 1500 && (frames < 10 || rb.velocity != Vector2.zero))
        {
            Engine.Step();
            frames++;
        }
        Console.WriteLine("  after " + frames + " frames the ball is " + (win.activeInHierarchy ? "in the hole" : "at " + ball.transform.position));
        if (win.activeInHierarchy) Console.WriteLine("  win panel: " + win.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        else PrintHole();

        Console.WriteLine("Next");
        GameObject.Find("GameManager").GetComponent<GameManager>().NextLevel();
        Engine.Step(150);
        PrintHole();
        Console.WriteLine("  camera at " + UnityEngine.Camera.main.transform.position);

        Console.WriteLine("Quit to the menu");
        // IGMenu sits on the GameManager object, next to GameManager, as BuildCourse adds it.
        GameObject.Find("GameManager").GetComponent<IGMenu>().ClicOnQuitButton();
        Engine.Step();
        PrintCourseOne();
    }
}
