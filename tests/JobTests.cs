/*
 * xUnit tests drive the scene from Example.Scene through Engine.Frame one frame at a time, feeding
 * touches and keys into Input and then reading the fields of mainSceneScript and CarControl and
 * the PlayerPrefs. Each test rebuilds the scene and clears the prefs first, because engine state
 * is static and carries over between tests. For that reason tests run one at a time, and any
 * static setting a test changes, such as the platform or the axes, is restored in a finally.
 * Console output is captured to check what the ad and music objects print.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// One frame is run here so every Start has filled the scene before the test looks at it. The
    /// clock stays frozen until Go is touched.
    /// </summary>
    static mainSceneScript Scene(int gameMode = 0)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("gameMode", gameMode);
        var main = Example.Scene();
        Engine.Frame();
        return main;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    /// <summary>
    /// Touches are set again for each frame, since a frame clears them when it ends.
    /// </summary>
    static void Touch(float x, float y, TouchPhase phase, int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
            Engine.Frame();
        }
    }

    /// <summary>
    /// Every GUI element is centred on the 1280 by 720 screen, so touching (640, 360) lands on the
    /// GO button.
    /// </summary>
    static void Go() { Touch(640, 360, TouchPhase.Began); }

    static void Escape()
    {
        Input.keys.Add(KeyCode.Escape);
        Engine.Frame();
    }

    static string Output(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        // The console is restored even if the action throws, so a failing test does not silence
        // the ones after it.
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    static CarControl Car(GameObject car) { return car.GetComponent<CarControl>(); }

    [Fact]
    public void MusicStartsARandomClipAndAnotherWhenItEnds()
    {
        Scene();
        var music = GameObject.Find("music");
        var source = music.GetComponent<AudioSource>();
        Assert.True(source.isPlaying);
        Assert.Contains(source.clip, music.GetComponent<musicScript>().musicClips);
        // Running two frames past the clip's length in real time, for example 202 frames for a 4
        // second clip, must have started a following clip.
        Assert.Contains("music: ", Output(() => Frames((int)(source.clip.length / 0.02f) + 2)));
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void StartSpawnsTheSavedCarAndFourBotsAndLaysOutTheHud()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("carIndex", 2);
        PlayerPrefs.SetInt("gameMode", 1);
        var main = Example.Scene();
        Assert.Contains("interstitial loaded", Output(Engine.Frame));
        var player = main.currentVhicle;
        Assert.Equal("car2(Clone)", player.name);
        // The player takes spawn point 0, and bot i takes point i + 1.
        Assert.Equal(main.playerResps[0].transform.position, player.transform.position);
        Assert.Equal(Color.green, Car(player).marker.renderer.material.color);
        Assert.Equal(Car(player).PoV.position, main.camera.transform.position);
        for (int i = 0; i < 4; i++)
        {
            var bot = Car(main.bots[i]);
            Assert.Equal(main.playerResps[i + 1].transform.position, bot.transform.position);
            Assert.Equal(Color.red, bot.marker.renderer.material.color);
            Assert.Same(GameObject.Find("bot" + (i + 1) + "health"), bot.carHealth);
            Assert.Same(player, bot.target[0]);
            Assert.Equal(0, bot.currentWaypoint);
        }
        Assert.Equal(256, main.buttonUp.pixelInset.width);
        Assert.Equal(182, main.buttonDown.pixelInset.width);
        Assert.True(main.timer.gameObject.activeSelf);
    }

    [Fact]
    public void InGameModeZeroTheCountdownHidesAndEachBotHasItsOwnTargets()
    {
        var main = Scene();
        Assert.False(main.timer.gameObject.activeSelf);
        foreach (var bot in main.bots)
        {
            // Each bot's list holds the player first, then the other three bots in order.
            Assert.Equal(new[] { main.currentVhicle }.Concat(main.bots.Where(b => b != bot)), Car(bot).target);
            Assert.InRange(Car(bot).currentWaypoint, 0, 3);
        }
    }

    [Fact]
    public void GoStartsTheClockAndCollapses()
    {
        var main = Scene();
        Frames(5);
        // With the time scale at 0, waiting frames add no game time.
        Assert.Equal(0, Time.timeSinceLevelLoad);
        Go();
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, main.buttonGo.pixelInset.width);
        Frames(5);
        Assert.True(Time.timeSinceLevelLoad > 0);
    }

    [Fact]
    public void TouchZonesAndEditorAxesDriveThePlayersCar()
    {
        var main = Scene();
        var car = Car(main.currentVhicle);
        Go();
        // Holding (1100, 100) should raise torque above 1 and move the car at least one unit
        // forward along +z.
        Touch(1100, 100, TouchPhase.Stationary, 20);
        Assert.True(car.inputTorque > 1);
        Assert.True(car.transform.position.z > main.playerResps[0].transform.position.z + 1);
        var torque = car.inputTorque;
        Frames(1);
        // With no touch, torque is expected to fall by exactly 0.1 in one frame.
        Assert.Equal(torque - 0.1f, car.inputTorque, 4);
        // (100, 100) steers left, (900, 100) reverses, and (400, 100) steers right, each held
        // until the input nears full.
        Touch(100, 100, TouchPhase.Stationary, 20);
        Assert.True(car.inputSteer < -0.9f);
        Assert.True(car.transform.forward.x < -0.1f);
        Touch(900, 100, TouchPhase.Stationary, 30);
        Assert.True(car.inputTorque < -0.9f);
        Touch(400, 100, TouchPhase.Stationary, 30);
        Assert.True(car.inputSteer > 0.9f);
        try
        {
            Application.platform = RuntimePlatform.WindowsEditor;
            Input.axes["Vertical"] = 1;
            Touch(100, 100, TouchPhase.Stationary);
            // In the editor, a Vertical axis of 1 is expected to give torque 0.9 while the touch
            // at (100, 100) no longer steers fully left.
            Assert.Equal(0.9f, car.inputTorque, 4);
            Assert.True(car.inputSteer < 0.9f);
        }
        finally
        {
            Application.platform = RuntimePlatform.Android;
            Input.axes.Clear();
        }
    }

    [Fact]
    public void PauseMenuFreezesResumesWithAnAdAndExitsToTheGarage()
    {
        var main = Scene();
        Go();
        // Escape pauses the round and collapses the driving buttons; a second Escape resumes it
        // and shows an ad.
        Escape();
        Assert.True(main.isPaused);
        Assert.Equal(0, Time.timeScale);
        Assert.True(main.pausedMenu.pixelInset.width > 0);
        Assert.Equal(0, main.buttonUp.pixelInset.width);
        Assert.Contains("interstitial shown", Output(Escape));
        Assert.False(main.isPaused);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(256, main.buttonUp.pixelInset.width);
        // Holding the pause button at (1200, 600) pauses; (800, 240) on the menu resumes, and
        // (470, 240) leaves for the garage.
        Touch(1200, 600, TouchPhase.Stationary);
        Assert.True(main.isPaused);
        Assert.Contains("interstitial shown", Output(() => Touch(800, 240, TouchPhase.Began)));
        Assert.False(main.isPaused);
        Touch(1200, 600, TouchPhase.Stationary);
        Assert.Contains("interstitial shown", Output(() => Touch(470, 240, TouchPhase.Began)));
        Assert.Equal("garage", Application.loadedLevelName);
    }

    [Fact]
    public void PauseButtonAnswersOnlyAHeldTouchAndPausedTouchesDoNotDrive()
    {
        var main = Scene();
        Go();
        // A touch that has only just begun does not pause; the touch must be held in place.
        Touch(1200, 600, TouchPhase.Began);
        Assert.False(main.isPaused);
        Touch(1200, 600, TouchPhase.Stationary);
        // Throttle touches made while paused must leave torque at 0.
        Touch(1100, 100, TouchPhase.Stationary, 5);
        Assert.True(main.isPaused);
        Assert.Equal(0, Car(main.currentVhicle).inputTorque);
    }

    [Fact]
    public void BotsChaseTheirTargetsAndContactsCostHitPoints()
    {
        var main = Scene(1);
        var player = main.currentVhicle;
        Go();
        var before = main.bots.Select(b => (b.transform.position - player.transform.position).magnitude).ToList();
        Frames(50);
        for (int i = 0; i < 4; i++)
            Assert.True((main.bots[i].transform.position - player.transform.position).magnitude < before[i] - 5);
        var bot = Car(main.bots[0]);
        // Placing the bot on top of the player is a single contact costing each car 50 hit points:
        // 1000 - 50 = 950.
        bot.transform.position = player.transform.position;
        Frames(2);
        Assert.Equal(950, Car(player).hitPoints);
        Assert.Equal(950, bot.hitPoints);
        Assert.Equal("950", bot.carHealth.GetComponent<GUIText>().text);
        Assert.Equal(20, main.healthBarColor.pixelInset.width, 3);
    }

    [Fact]
    public void AWreckedCarStopsAndTakesNoMoreDamage()
    {
        var main = Scene();
        Go();
        var bot = Car(main.bots[0]);
        // With 50 hit points the bot is wrecked by one contact, reaching exactly 0.
        bot.hitPoints = 50;
        bot.transform.position = main.currentVhicle.transform.position;
        Frames(1);
        Assert.False(bot.isAlife);
        var wreck = bot.transform.position;
        Frames(20);
        Assert.Equal(wreck, bot.transform.position);
        main.bots[1].transform.position = wreck;
        Frames(1);
        // A wreck takes no further damage, but a live car that touches it still loses hit points.
        Assert.Equal(0, bot.hitPoints);
        Assert.True(Car(main.bots[1]).hitPoints < 1000);
    }

    [Fact]
    public void ABotMovesOnFromAWreckedTarget()
    {
        var main = Scene(1);
        Go();
        Car(main.currentVhicle).isAlife = false;
        Frames(1);
        // In game mode 1 every bot starts on the player, so the player's wreck moves each bot on
        // to waypoint 1.
        Assert.All(main.bots, b => Assert.Equal(1, Car(b).currentWaypoint));
    }

    [Fact]
    public void EachContactOfThePlayerPaysFiveAndShowsTheBadgeForTwoSeconds()
    {
        var main = Scene();
        Go();
        var bot = Car(main.bots[0]);
        // A wrecked bot still makes contact, so the player earns 5 without the bot hitting back.
        bot.isAlife = false;
        bot.transform.position = main.currentVhicle.transform.position;
        Frames(1);
        Assert.Equal(5, Car(main.currentVhicle).roundMoney);
        Assert.True(main.fivePoints.gameObject.activeSelf);
        // The badge is still shown after 96 frames (1.92 s) and gone by 106 frames (2.12 s).
        Frames(95);
        Assert.True(main.fivePoints.gameObject.activeSelf);
        Frames(10);
        Assert.False(main.fivePoints.gameObject.activeSelf);
    }

    [Fact]
    public void TheLastCarWinsAndIsPaidOnce()
    {
        var main = Scene();
        Go();
        PlayerPrefs.SetInt("playerMoney", 1000);
        Car(main.currentVhicle).roundMoney = 20;
        main.bots.ForEach(b => Car(b).isAlife = false);
        Frames(5);
        Assert.True(main.isGameOver);
        Assert.True(main.playerWin.gameObject.activeSelf);
        // 1000 saved + 150 for the win + 20 earned in the round = 1170, and running more frames
        // must not pay again.
        Assert.Equal(1170, PlayerPrefs.GetInt("playerMoney"));
        Assert.Equal("Bonus: +20$", main.roundMoneyText.text);
    }

    [Theory]
    [InlineData(0, "playerLoose", 0)]
    [InlineData(2, "thirdPlace", 50)]
    [InlineData(3, "secondPlace", 100)]
    public void AWreckedPlayerIsPaidByPlace(int wreckedBots, string panel, int bonus)
    {
        var main = Scene();
        Go();
        Car(main.currentVhicle).roundMoney = 10;
        main.bots.Take(wreckedBots).ToList().ForEach(b => Car(b).isAlife = false);
        Car(main.currentVhicle).isAlife = false;
        Frames(5);
        // Place is 5 minus the bots already wrecked: 0 gives last place with no bonus, 2 gives
        // third with 50, and 3 gives second with 100, plus the 10 earned in the round.
        Assert.Equal(5 - wreckedBots, main.place);
        Assert.True(((GUITexture)typeof(mainSceneScript).GetField(panel).GetValue(main)).gameObject.activeSelf);
        Assert.Equal(bonus + 10, PlayerPrefs.GetInt("playerMoney"));
    }

    [Theory]
    [InlineData(false, 150)]
    [InlineData(true, 0)]
    public void TheCountdownEndsTheRoundAsAWinAndPaysOnce(bool wreckedOnTheLastStep, int bonus)
    {
        var main = Scene(1);
        Go();
        Car(main.currentVhicle).hitPoints = 1000000;
        main.bots.ForEach(b => Car(b).hitPoints = 1000000);
        // The clock is run to the last frame before 60 seconds, with hit points set so high that
        // no car can be wrecked on the way.
        while (Time.timeSinceLevelLoad + 0.02f < 60)
            Engine.Frame();
        Assert.False(main.isGameOver);
        // On the final step the player either survives, winning 150, or is wrecked, earning no
        // bonus.
        Car(main.currentVhicle).isAlife = !wreckedOnTheLastStep;
        Frames(5);
        Assert.True(main.isGameOver);
        Assert.Equal(!wreckedOnTheLastStep, main.playerWin.gameObject.activeSelf);
        Assert.Equal(bonus + Car(main.currentVhicle).roundMoney, PlayerPrefs.GetInt("playerMoney"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TouchingTheResultPanelShowsAnAdAndLoadsTheGarage(bool lost)
    {
        var main = Scene();
        Go();
        if (lost)
            Car(main.currentVhicle).isAlife = false;
        else
            main.bots.ForEach(b => Car(b).isAlife = false);
        Frames(1);
        // The result panel sits at the screen centre, so touching there shows an ad and loads the
        // garage.
        Assert.Contains("interstitial shown", Output(() => Touch(640, 360, TouchPhase.Began)));
        Assert.Equal("garage", Application.loadedLevelName);
    }

    [Fact]
    public void TheMinimapCameraStaysAboveThePlayerLookingDown()
    {
        var main = Scene();
        Go();
        Touch(1100, 100, TouchPhase.Stationary, 30);
        Touch(400, 100, TouchPhase.Stationary, 30);
        var minimap = main.minimapCamera.transform;
        // The minimap camera is expected 100 units straight above the player, looking almost
        // directly down.
        Assert.Equal(main.currentVhicle.transform.position + new Vector3(0, 100, 0), minimap.position);
        Assert.True(minimap.forward.y < -0.99f);
    }
}
