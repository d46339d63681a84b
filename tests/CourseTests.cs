using UnityEngine;
using Xunit;
using static Play;

public class CourseTests
{
    [Fact]
    public void StartShowsTheFirstHoleOrThePickedOne()
    {
        Load("SP_1");
        Assert.Equal(0, Gm.currentLevel);
        Assert.Equal("1.1", Text("HoleName"));
        Assert.Equal("Par 2", Text("Par"));
        Assert.Equal("5", Text("StrokesLeft"));

        Load("MainMenu");
        PlayerPrefs.SetInt("LevelPicked", 2);
        UnityEngine.SceneManagement.SceneManager.LoadScene("SP_1");
        Engine.Step();
        Assert.Equal("1.2", Text("HoleName"));
        Assert.Equal("6", Text("StrokesLeft"));
        Assert.Equal(new Vector3(20, -4, 0), Ball.transform.position);
        Assert.Equal(new Vector3(20, 0, -10), Camera.main.transform.position);
        Assert.False(PlayerPrefs.HasKey("LevelPicked"));
    }
}
