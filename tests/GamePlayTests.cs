/*
 * Drives the example's GamePlay scene through Program.Start and Program.Press and checks the
 * objects, PlayerPrefs and printed lines that result. SceneTest sends the console into a writer of
 * its own before loading, so every printed line (shown or hidden, text, sound, ad, scene) can be
 * asserted. Each test loads with key=value prefs, then presses buttons or runs frames with "wait
 * N", which runs round(N / 0.02) frames. Expected values follow from Program.BuildGamePlay's
 * formulas: level i spawns at (10i, 0, 0), lasts 30 + 5i seconds and uses cargo set i % 2.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's GamePlay scene and records what it prints.
/// </summary>
public class SceneTest
{
    /// <summary>
    /// Each test object has its own writer, so Lines holds only what was printed from this test's
    /// Load onward.
    /// </summary>
    StringWriter output = new StringWriter();

    protected TruckGamePlay Game => Program.GamePlay;

    /// <summary>
    /// Counts the active objects among Star0 to Star2, the three children that BuildGamePlay puts
    /// under gameCompleteStars.
    /// </summary>
    protected int StarsShown => Enumerable.Range(0, 3).Count(i => this.Game.gameCompleteStars.transform.GetChild(i).gameObject.activeSelf);

    /// <summary>
    /// Each vehicle's children are Cargo, WheelCollider and Wheel, in that order, so child 1 is the
    /// object that carries the driven WheelCollider.
    /// </summary>
    protected WheelCollider DriveWheel => (WheelCollider)this.Game.SelectedRickShaw.transform.GetChild(1).gameObject.GetComponent(typeof(WheelCollider));

    /// <summary>
    /// The output ends with a newline, so the last entry is empty; this is why the tests that read
    /// the latest line skip empty entries.
    /// </summary>
    protected string[] Lines => this.output.ToString().Split(Environment.NewLine);

    /// <summary>
    /// The writer is set before Start, so the PlayerPrefs lines and everything the scene prints
    /// while loading are captured.
    /// </summary>
    protected void Load(params string[] prefs)
    {
        Console.SetOut(this.output);
        Program.Start(prefs);
    }

    protected void Press(params string[] lines)
    {
        foreach (string line in lines)
            Program.Press(line);
    }
}

public class GamePlayTests : SceneTest
{
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void LevelStartKeepsTheLevelAndVehicleAndShowsItsTargets(int level)
    {
        // Vehicle 1 is chosen, so the other vehicle, RickShaw0, is expected to be destroyed.
        this.Load("SelectedTask=" + level, "SelectedVehicle=1");

        // Only the chosen level's object is expected to remain; every other entry of TLevels
        // should be null after the load.
        Assert.Equal(new[] { "Level" + level }, this.Game.TLevels.Where(obj => obj != null).Select(obj => obj.name));
        Assert.Contains("destroyed: RickShaw0", this.Lines);
        Assert.Same(this.Game.RickShaws[1], this.Game.SelectedRickShaw);
        // Level i's spawn sits at (10i, 0, 0), so level 2 puts the vehicle at (20, 0, 0).
        Assert.Equal(this.Game.Levels[level].RickShawPosition.transform.position, this.Game.SelectedRickShaw.transform.position);
        Assert.False(this.Game.GameCompleteController.activeSelf || this.Game.GameOverController.activeSelf || this.Game.PausedController.activeSelf);
        Assert.True(this.Game.HelpTextController.activeSelf);
        Assert.Equal("Help for level " + level, this.Game.ObjectiveText.text);
        Assert.Equal("Objective of level " + level, this.Game.MainObjectiveText.text);
        // The level type follows i % 3: 0 is object collection, 1 is photo and 2 is checkpoint, so
        // each case should show exactly one target.
        Assert.Equal(level == 0, this.Game.ObjectTarget.activeSelf);
        Assert.Equal(level == 1, this.Game.PhotoTarget.activeSelf);
        Assert.Equal(level == 2, this.Game.CheckPointTarget.activeSelf);
        Assert.Equal(level == 0, this.Game.fLevelTCollider.activeSelf);
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(2, false)]
    public void LevelStartShowsTheLevelsEnvironment(int level, bool offroad)
    {
        this.Load("SelectedTask=" + level);

        // IsOffroadTrack is i % 4 < 2, which is true for level 0 and false for level 2.
        Assert.Equal(offroad, this.Game.OffroadTrack.activeSelf);
        Assert.Equal(!offroad, this.Game.HillyEnv.activeSelf);
    }

    [Fact]
    public void FreeModeStartPlacesTheVehicleAtAFreePosition()
    {
        this.Load("FreeMode=1", "SelectedVehicle=1");

        Assert.Null(this.Game.RickShaws[0]);
        // The free positions lie at (0, 0, 50), (100, 0, 50), (200, 0, 50) and (300, 0, 50), and
        // the vehicle must stand on one of them.
        Assert.Contains(this.Game.FreePositions.Take(4), obj => obj.transform.position.Equals(this.Game.SelectedRickShaw.transform.position));
        Assert.Null(this.Game.ObjectiveText.text);
        Assert.All(this.Game.TLevels, Assert.NotNull);
        Assert.False(this.Game.timerControler.activeSelf || this.Game.pakingController.activeSelf);
    }

    [Fact]
    public void CameraFollowsTheVehicle()
    {
        this.Load("SelectedTask=3");
        Transform camera = this.Game.cameraSelection.transform;

        this.Press("wait 0.02");
        // Level 3 spawns at (30, 0, 0), and the camera offset (0, 3, -6) gives (30, 3, -6). One
        // frame is needed so that LateUpdate moves the camera. After the vehicle moves to (5, 1,
        // 2), the next frame gives (5, 4, -4).
        Assert.Equal(new Vector3(30, 3, -6), camera.position);
        this.Game.SelectedRickShaw.transform.position = new Vector3(5, 1, 2);
        this.Press("wait 0.02");
        Assert.Equal(new Vector3(5, 4, -4), camera.position);
    }

    [Fact]
    public void DriveButtonsWorkGearAndAccelerator()
    {
        this.Load("SelectedTask=0");
        
        // Each button press is followed by one frame so that RickShawController.Update writes the
        // new torque to the wheel: 400, then -400 in reverse, then 0 once the accelerator is
        // released.
        this.Press("RacePressed", "wait 0.02");
        Assert.Equal(400, this.DriveWheel.motorTorque);
        this.Press("TgleGear", "wait 0.02");
        Assert.Equal(-400, this.DriveWheel.motorTorque);
        this.Press("RaceUnPressed", "wait 0.02");
        Assert.Equal(0, this.DriveWheel.motorTorque);
        // Every button name must reach a method on TruckGamePlay; otherwise SendMessage prints a
        // line saying it has no receiver.
        Assert.DoesNotContain(this.Lines, line => line.Contains("no receiver"));
    }

    [Fact]
    public void LevelTimerRunsOutIntoTimesUp()
    {
        this.Load("SelectedTask=2");

        // The checkpoint timer starts 2 s in with the level's 40 s.
        this.Press("wait 41.9");
        // Level 2 has 30 + 5 * 2 = 40 s, so the timer ends 42 s after load. A wait of 41.9 s is
        // 2095 frames; the further 0.2 s, ten frames, passes 42.
        Assert.False(this.Game.TimesUpController.activeSelf);
        this.Press("wait 0.2");
        Assert.True(this.Game.TimesUpController.activeSelf);
    }

    [Fact]
    public void HelpPromptShowsTenSecondsInUntilCameraSwitch()
    {
        this.Load("SelectedTask=0");

        // The prompt is expected to appear between 9.5 and 10.5 seconds after load.
        this.Press("wait 9.5");
        Assert.False(this.Game.help.activeSelf);
        this.Press("wait 1");
        Assert.True(this.Game.help.activeSelf);

        this.Press("CameraSwitch");
        Assert.False(this.Game.help.activeSelf);
        Assert.NotEqual(0, PlayerPrefs.GetInt("firsttimeHelp"));

        // Restart reloads the scene without clearing PlayerPrefs, so the stored firsttimeHelp
        // should keep the prompt hidden even after 11 seconds.
        this.Press("RestartClick", "wait 11");
        Assert.False(this.Game.help.activeSelf);
    }

    [Fact]
    public void ControllSwitchSwapsArrowsAndSteering()
    {
        this.Load("SelectedTask=0");

        // Each press is expected to swap all four objects: the visible control and its icon change
        // places.
        this.Press("ControllSwitch");
        Assert.Equal(new[] { false, true, true, false }, new[] { this.Game.Arrow.activeSelf, this.Game.Steering.activeSelf, this.Game.ArrowIcon.activeSelf, this.Game.SteeringIcon.activeSelf });
        this.Press("ControllSwitch");
        Assert.Equal(new[] { true, false, false, true }, new[] { this.Game.Arrow.activeSelf, this.Game.Steering.activeSelf, this.Game.ArrowIcon.activeSelf, this.Game.SteeringIcon.activeSelf });
    }

    [Fact]
    public void CargoVehicleCountsTheLevelsCargoSet()
    {
        this.Load("SelectedTask=1", "SelectedVehicle=1");
        Transform sets = this.Game.SelectedRickShaw.transform.GetChild(0);

        // Level 1 uses cargo set 1 % 2 = 1, which BuildGamePlay gives 3 + 1 = 4 pieces, so the
        // count starts full at 4 / 4.
        Assert.Equal("4 / 4", this.Game.TargetText.text);
        Assert.Equal(new[] { false, true, false, true }, new[] { sets.GetChild(0).gameObject.activeSelf, sets.GetChild(1).gameObject.activeSelf, this.Game.assetsIcon[0].activeSelf, this.Game.assetsIcon[1].activeSelf });
    }

    [Fact]
    public void LosingTheLastCargoEndsTheRun()
    {
        this.Load("SelectedTask=0", "SelectedVehicle=1");

        // Level 0 uses set 0, which has 3 pieces. After two losses the count is 1 / 3 and the run
        // goes on; the third loss should end it.
        this.Press("ResetTarget", "ResetTarget");
        Assert.Equal("1 / 3", this.Game.TargetText.text);
        Assert.False(this.Game.GameOverController.activeSelf);

        this.Press("ResetTarget");
        Assert.Equal("0 / 3", this.Game.TargetText.text);
        Assert.True(this.Game.GameOverController.activeSelf);
    }

    [Fact]
    public void LevelCompleteGivesStarsByTheCargoHeldAndKeepsTheBest()
    {
        this.Load("SelectedTask=1", "SelectedVehicle=1");

        // Losing one of the four pieces leaves 3 / 4, which should earn two stars and 500 coins.
        // The wait runs 100 frames before the checks.
        this.Press("ResetTarget", "JeepGameCompleted", "wait 2");
        Assert.Equal(2, PlayerPrefs.GetInt("Star1"));
        Assert.Equal(2, this.StarsShown);
        Assert.Equal(500, PlayerPrefs.GetInt("TotalCoins"));

        // On a replay that ends with 1 / 4, one star is shown, but Star1 keeps the better score of
        // 2, while the coins add up to 1000.
        this.Press("RestartClick", "ResetTarget", "ResetTarget", "ResetTarget", "JeepGameCompleted", "wait 2");
        Assert.Equal(1, this.StarsShown);
        Assert.Equal(2, PlayerPrefs.GetInt("Star1"));
        Assert.Equal(1000, PlayerPrefs.GetInt("TotalCoins"));
    }

    [Fact]
    public void LevelCompleteWithVehicleZeroGivesThreeStarsAndCoins()
    {
        this.Load("SelectedTask=0", "SelectedVehicle=0", "TotalCoins=100");

        this.Press("JeepGameCompleted", "wait 2");

        Assert.True(this.Game.GameCompleteController.activeSelf);
        Assert.Equal(3, this.StarsShown);
        Assert.Equal("500", this.Game.EarnedCoinText.text);
        // The reward is added to the stored 100 coins: 100 + 500 = 600.
        Assert.Equal(600, PlayerPrefs.GetInt("TotalCoins"));
        Assert.Equal(3, PlayerPrefs.GetInt("Star0"));
        // lockFrom starts unset, which GetInt reads as 0, and it is expected to become 1.
        Assert.Equal(1, PlayerPrefs.GetInt("lockFrom"));
        Assert.Contains("ad: game complete", this.Lines);
        Assert.Equal(0.01f, Time.timeScale);
    }

    [Theory]
    [InlineData(3, 3, 4)]
    [InlineData(0, 5, 5)]
    [InlineData(9, 9, 9)]
    public void LevelCompleteUnlocksTheNextLevelOnlyFromTheLockBelowNine(int level, int lockFrom, int unlocked)
    {
        // The cases: level 3 with lock 3 unlocks level 4; level 0 with lock 5 leaves the lock at
        // 5; level 9 with lock 9 stays at 9.
        this.Load("SelectedTask=" + level, "lockFrom=" + lockFrom);

        this.Press("JeepGameCompleted", "wait 2");

        Assert.Equal(unlocked, PlayerPrefs.GetInt("lockFrom"));
    }

    [Theory]
    [InlineData("GameOver", "GameOverController")]
    [InlineData("OutOfFuel", "OutOfFuelController")]
    [InlineData("TimesUp", "TimesUpController")]
    public void FailureShowsItsScreenAndNearlyFreezesTime(string button, string screen)
    {
        this.Load("SelectedTask=0");

        this.Press(button);

        Assert.Contains("shown: " + screen, this.Lines);
        Assert.Contains("ad: game failed", this.Lines);
        // Failure sets timeScale to 0.000001, so any later wait would advance game time by almost
        // nothing.
        Assert.Equal(0.000001f, Time.timeScale);
    }

    [Theory]
    [InlineData(0, "ad: game paused")]
    [InlineData(1, "ad: game failed")]
    public void PauseAndResume(int freeMode, string ad)
    {
        this.Load("FreeMode=" + freeMode);

        this.Press("PausedClick");
        Assert.True(this.Game.PausedController.activeSelf);
        // In free mode the pause is expected to show the failure ad, not the pause ad.
        Assert.Contains(ad, this.Lines);
        Assert.Equal(0.0001f, Time.timeScale);

        this.Press("ResumedClick");
        Assert.False(this.Game.PausedController.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // The two presses together should print exactly two button click sounds.
        Assert.Equal(2, this.Lines.Count(line => line == "sound: ButtonClick"));
    }

    [Fact]
    public void RestartLoadsTheSameLevelAgain()
    {
        this.Load("SelectedTask=4");
        TruckGamePlay before = this.Game;

        this.Press("PausedClick", "RestartClick");

        // The old TruckGamePlay still exists after the reload, because LoadScene here only drops
        // behaviours from the frame lists; its loading screen is expected to be shown.
        Assert.True(before.loading.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotSame(before, this.Game);
        // SelectedTask stays in PlayerPrefs through the reload, so the new instance reads level 4
        // again.
        Assert.Equal(4, this.Game.LevelNo);
    }

    [Theory]
    [InlineData(4, 5)]
    [InlineData(19, 19)]
    public void NextLoadsTheNextLevelUpToNineteen(int level, int next)
    {
        this.Load("SelectedTask=" + level);

        this.Press("NextClick");

        // Level 19 is the last of the 20 levels, so Next is expected to stay on 19.
        Assert.Equal(next, PlayerPrefs.GetInt("SelectedTask"));
        Assert.Equal(next, this.Game.LevelNo);
        Assert.Equal("Help for level " + next, this.Game.ObjectiveText.text);
    }

    [Fact]
    public void HomeLoadsTheMainMenuWithItsAd()
    {
        this.Load("SelectedTask=0");

        this.Press("PausedClick", "HomeClick");

        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("ad: back to main menu", this.Lines);
        Assert.Contains("scene loaded: MainMenu", this.Lines);
        // Loading MainMenu reaches Program's sceneLoaded handler, which prints the scene line and
        // ends the run.
        Assert.True(Program.Ended);
    }

    [Fact]
    public void PhotoPlaysThePhotoSound()
    {
        this.Load("SelectedTask=1");

        this.Press("TuKhichMeriPhoto");

        // The photo sound must be the last line printed.
        Assert.Equal("sound: PhotoClick", this.Lines.Last(line => line != ""));
    }

    [Fact]
    public void SoundControllerHasASourceForEachClipAndButtonClickPlays()
    {
        this.Load("SelectedTask=0");
        SoundController sounds = this.Game.GameSounds;

        Assert.Same(sounds.ButtonAudioClip, sounds.ButtonAudioSource.clip);
        Assert.Same(sounds.photoAudioClip, sounds.photoAudioSource.clip);
        // Both audio sources are expected on the SoundController's own object.
        Assert.Same(sounds.gameObject, sounds.photoAudioSource.gameObject);
        sounds.ButtonClick();
        Assert.Equal("sound: ButtonClick", this.Lines.Last(line => line != ""));
    }

    [Fact]
    public void WheelTurnsByRpmAndStandsBelowItsCollider()
    {
        this.Load("SelectedTask=0");
        WheelCollider collider = this.DriveWheel;
        // Child 2 is the Wheel object, whose WheelColliderSync tracks the driven collider.
        Transform wheel = this.Game.SelectedRickShaw.transform.GetChild(2);
        collider.rpm = 30;
        collider.suspensionDistance = 0.5f;
        collider.transform.position = new Vector3(1, 2, 3);

        // 30 rpm for half a second is a quarter turn about x, which tips the wheel's up onto z.
        this.Press("wait 0.5");

        Assert.Equal(0, wheel.up.y, 3);
        Assert.Equal(1, wheel.up.z, 3);
        // The wheel is expected at the collider's position, lowered on y by suspensionDistance:
        // (1, 2 - 0.5, 3).
        Assert.Equal(new Vector3(1, 1.5f, 3), wheel.position);
    }
}
