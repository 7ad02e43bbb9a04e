/*
 * Plays the game through Program.Run command strings and checks three things: the printed output,
 * objects found by path, and PlayerPrefs. Engine, Input, PlayerPrefs and the game's statics last
 * for the whole process, so the constructor resets them and calls Program.Start, which rebuilds
 * the menu as level 0 for each test. Find sees only active objects under active parents, so Shown
 * also serves as a visibility check.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Collects everything printed since the constructor, so a Contains check can match output from
    /// any earlier command in the same test.
    /// </summary>
    readonly StringWriter screen = new StringWriter();

    /// <summary>
    /// Program.Start loads level 0, which clears the scene, timers and contacts; Input needs no
    /// reset here because every Run clears it.
    /// </summary>
    public GameTests()
    {
        Console.SetOut(screen);
        PlayerPrefs.DeleteAll();
        Menu.car = 0;
        CarUserControl.GameOver = false;
        Time.timeScale = 1;
        Engine.quit = false;
        Program.Start();
    }

    string Run(params string[] commands)
    {
        foreach (var c in commands)
        {
            Program.Run(c);
        }
        return screen.ToString();
    }

    static GameObject Find(string path) => GameObject.Find(path);
    static bool Shown(string path) => Find(path) != null;
    static string Text(string path) => Find(path).GetComponent<Text>().text;
    static string Pref(string key) => PlayerPrefs.GetString(key);
    static Vector3 At(string path) => Find(path).transform.position;
    static TransformCarController Car => Find("PlayerCar").GetComponent<TransformCarController>();
    static CarUserControl Driver => Find("PlayerCar").GetComponent<CarUserControl>();

    [Fact]
    public void MenuStoresFirstStartDefaultsAndKeepsStoredValues()
    {
        // The menu's Start is only sent in the first frame, so the stored Car3Locked 0 is in place
        // before it runs; the other keys are expected at their first-start values.
        Run("pref Car3Locked 0", "frames 1");
        Assert.Equal(new[] { 0, 1, 1, 1, 0 }, new[] { "Car3Locked", "Car4Locked", "Level3Lock", "Level4Lock", "ShowAd" }.Select(PlayerPrefs.GetInt));
        Assert.Equal("isTilt", Pref("Controller"));
    }

    [Fact]
    public void TogglesStoreModeTiltWinningAndNeitherKeepingIt()
    {
        Run("Settings", "toggle Swipe");
        Assert.Equal("isTilt", Pref("Controller"));
        Run("toggle Tilt");
        Assert.Equal("isAnalog", Pref("Controller"));
        Run("toggle Swipe");
        Assert.Equal("isAnalog", Pref("Controller"));
    }

    [Fact]
    public void CarChoiceWrapsAndGoesOnUnlessLocked()
    {
        Run("pref Car4Locked 0", "StartGame");
        Assert.Equal(1, PlayerPrefs.GetInt("ShowAd"));
        Run("pref ShowAd 0", "StartGame", "NextCar", "NextCar", "CarNext");
        Assert.True(PlayerPrefs.GetInt("ShowAd") == 0 && Menu.car == 2 && Shown("Cars") && Shown("CarSelection") && !Shown("MainMenu"));
        Run("NextCar", "NextCar", "PrevCar", "CarNext");
        Assert.True(Menu.car == 3 && Shown("EnvSelection") && !Shown("Cars"));
        Run("EnvBack");
        Assert.True(Shown("Cars") && !Shown("EnvSelection"));
        Run("CarBack");
        Assert.True(Shown("MainMenu") && !Shown("CarSelection"));
    }

    [Fact]
    public void SettingsOpenAndEscapeCloses()
    {
        Run("Settings");
        Assert.True(Shown("SettingsImage") && !Shown("Buttons"));
        Run("key escape", "frames 1");
        Assert.True(!Shown("SettingsImage") && Shown("Buttons"));
    }

    [Theory]
    [InlineData("Env1", "01", 1)]
    [InlineData("Env2", "03", 1)]
    [InlineData("Env3", "04", 0)]
    [InlineData("Env4", "02", 0)]
    [InlineData("Env3", "", 1)]
    [InlineData("Env4", "", 1)]
    public void TrackChoiceStoresTrackAndLoadsRoadUnlessLocked(string button, string env, int locked)
    {
        // A track button sets a pending level that the same command's frame loads at its start, so
        // loadedLevel is already 1. A row with an empty env is a refused press: no track is stored
        // and the level stays 0.
        var shown = Run($"pref Level3Lock {locked}", $"pref Level4Lock {locked}", button);
        Assert.Equal(env != "", shown.Contains("[loading indicator: Large]"));
        Assert.True(Pref("SelectedEnv") == env && Application.loadedLevel == (env == "" ? 0 : 1));
    }

    [Fact]
    public void MoreGamesOpensStoreAndQuitEnds()
    {
        Assert.Contains("[open] https://play.google.com/store/apps/", Run("MoreGames"));
        Assert.Contains("[quit]", Run("ApQuit"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void DrivingMovesCarScoreAndPivotsCountsTimesAndSideVibrates()
    {
        Run("Env1", "frames 50");
        Assert.Equal(0, Driver.SpeedTime);
        // From the 0.2 speed floor, 0.01 a step needs 60 steps to reach MaxSpeed 0.8, so 70 frames
        // leave a margin.
        Run("drive 0 1 70");
        Assert.True(Car.velo == Car.MaxSpeed && Driver.SpeedTime > 0 && Driver.TimeDuration > 2);
        var z = At("PlayerCar").z;
        Assert.Equal(z, Car.distanceCovered, 3);
        Assert.Equal(new[] { z - 5, z + 90, z + 190 }, new[] { "EnvStartPivot", "CarsSpawnPoint", "EnvEndPivot" }.Select(p => At(p).z));
        Assert.Equal(((int)Car.distanceCovered).ToString(), Text("ScoreTxt"));
        Assert.Equal("0", Text("CoinsText"));
        // Steering at 0.1 a step reaches the 4.5 clamp in 45 steps. There the car is 1.5 from the
        // wall at x 6, under the 2 its half-width and the wall's add up to, so it touches the wall
        // while health stays 100.
        Assert.Contains("[vibrate]", Run("drive 0 -1 100", "drive 1 0 100"));
        Assert.Equal((Car.MinSpeed, Car.RoadHalfWidth, 100f), (Car.velo, At("PlayerCar").x, Car.health));
    }

    [Fact]
    public void HudShowsSpeedDistanceAndHealth()
    {
        Run("Env1", "drive 0 1 70");
        var gauge = Find("Speedometer").GetComponent<GUIText>();
        Assert.Equal($"167 km/h \n \n{Car.distanceCovered / 100:0.0} km", gauge.text);
        Assert.Equal((54, "Health: 100%"), (gauge.fontSize, Text("Htxt")));
    }

    [Fact]
    public void CameraFollowsCarWithOffsets()
    {
        Run("Env1", "drive 1 1 30");
        Assert.Equal(At("PlayerCar") + new Vector3(0, 3, -8), At("Camera"));
    }

    [Fact]
    public void CrashCostsHealthHoldsMinSpeedSparksVibratesAndSounds()
    {
        // The AICar at (0, 4) and the car near z 0 are both 4 long and share x 0, so they overlap
        // once their centres are under 4 apart on z; the assertions expect 25 health lost.
        var shown = Run("pref Sound 1", "Env1", "aicar 0 4", "drive 0 1 1");
        Assert.True(shown.Contains("[vibrate]") && shown.Contains("[sound] crash") && Shown("CenterSpark"));
        Assert.Equal(("Health: 75%", 0.75f), (Text("Htxt"), Find("HealthBar").GetComponent<Image>().fillAmount));
        Run("drive 0 1 40");
        Assert.True(Car.velo < 0.22f && !Shown("CenterSpark"));
        Run("drive 0 1 20");
        Assert.True(Car.velo > 0.25f);
    }

    [Theory]
    [InlineData(1.5f, "RightSpark")]
    [InlineData(-1.5f, "LeftSpark")]
    public void SideSparkByWhereOtherCarIsAndOutOnLeaving(float x, string spark)
    {
        Assert.DoesNotContain("[sound] crash", Run("Env1", $"aicar {x} 0", "frames 1"));
        Assert.True(Shown(spark) && !Shown("CenterSpark"));
        Run("frames 22");
        Assert.False(Shown(spark));
    }

    [Fact]
    public void NearMissShowsPopupAndTing()
    {
        // The AICar at x 3 misses the car, since 3 is not under 2, but its 5-wide zone reaches it,
        // since 3 is under (5 + 2) / 2 = 3.5.
        var shown = Run("Env1", "aicar 3 10", "frames 40");
        Assert.True(shown.Contains("[log] Close Miss") && shown.Contains("[sound] ting") && Car.health == 100);
        Assert.Equal("Near Miss +100", Text("CarConvas/PopupText(Clone)"));
        Run("frames 100");
        Assert.False(Shown("PopupText(Clone)"));
    }

    [Fact]
    public void GameOverShowsResultsCreditsCashOnceRestartsAndGoesHome()
    {
        Run("Env1", "drive 0 1 30");
        Car.health = 20;
        Run("aicar 0 15", "frames 10");
        var score = int.Parse(Text("txtScore"));
        Assert.True(Car.isDestroyed && Car.velo == 0 && !Shown("gui") && PlayerPrefs.GetInt("Score") >= (int)Car.distanceCovered);
        Assert.Equal(Mathf.Round(Car.distanceCovered / 100) + " KM", Text("CDtxt"));
        Assert.Equal(Mathf.Round(Driver.TimeDuration) + " sec", Text("Timetxt"));
        Assert.Equal(("$ " + score / 15, score / 15), (Text("Cashtxt"), PlayerPrefs.GetInt("Cash")));
        Run("click 300 850", "frames 1");
        Assert.True(Application.loadedLevel == 1 && Car.health == 100 && !Shown("GameOverGUI"));
        Car.health = 10;
        Run("aicar 0 4", "frames 2", "click 1500 850", "frames 1");
        Assert.Equal((0, 1), (Application.loadedLevel, PlayerPrefs.GetInt("ShowAd")));
    }

    [Fact]
    public void PauseStopsAndMutesThenResumes()
    {
        Run("Env1", "PauseGame", "frames 10");
        // With timeScale 0, Frame skips FixedUpdate and collisions, so the car keeps the z from
        // the first road frame, under 0.3.
        Assert.True(At("PlayerCar").z < 0.3f && Find("PlayerCar").GetComponent<AudioSource>().mute);
        Run("PauseGame");
        Assert.True(At("PlayerCar").z > 0.3f && !Find("PlayerCar").GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void ShotMarksCarAheadForThreeSeconds()
    {
        Run("Env1", "aicar 0 30", "key space");
        // The boxes at z 30 are 4 long, so the ray along x 0 enters them at z 28, where the mark's
        // clone is placed.
        Assert.Equal(new Vector3(0, 0, 28), At("BulletMark(Clone)"));
        // 150 frames at 0.02 each make 3 seconds.
        Run("frames 150");
        Assert.False(Shown("BulletMark(Clone)"));
    }

    [Fact]
    public void NoMarkWhenNothingOrSomethingElseIsHitFirst()
    {
        // The AICar at x 3 spans x 2 to 4 and its zone 0.5 to 5.5, so the ray along x 0 misses
        // both.
        Run("Env1", "aicar 3 30", "key space");
        // This bare 1-unit box at z 20 is nearer than the later AICar's face at z 28, so it is
        // what the ray hits.
        new GameObject("Wall").AddComponent<Collider>().transform.position = new Vector3(0, 0, 20);
        Run("aicar 0 30", "key space");
        Assert.False(Shown("BulletMark(Clone)"));
    }
}
