/*
 * Checks the game end to end through the host. Each test gets a fresh instance, so the constructor
 * reboots the static game and captures console output in heard. Play feeds lines to Game.Step and
 * keeps only the last screen, while Count searches heard for sound lines and Debug.Log's log
 * lines. Because the stub engine and host keep static state, a test depends only on what it plays
 * after the reboot.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Plays the game through host's scenes, a line of held keys a frame, and reads the screen and the sounds.
public class GameTests
{
    readonly StringWriter heard = new StringWriter();

    public GameTests()
    {
        // Redirected before booting, so nothing written during the run is missed.
        Console.SetOut(heard);
        Game.Boot();
    }

    static string Play(params string[] lines)
    {
        string screen = null;
        foreach (var line in lines) screen = Game.Step(line);
        return screen;
    }

    /// <summary>
    /// Alpha1 is held for one frame, then 30 idle frames follow. That is enough to pass the title's
    /// 0.5 s delay, which at 0.02 s a frame the first test places between 24 and 26 frames.
    /// </summary>
    static string Level() => Play("Alpha1", "30");

    // Aims from straight up, shoots, waits until the ball is gone, then aims straight up again.
    static string Shoot(int angle)
    {
        // At the launcher's 50 degrees per second and 0.02 s frames, an arrow turns one degree a
        // frame, so the held frames equal the angle. Z is then down for one frame and released for
        // one.
        var screen = Play((angle < 0 ? "LeftArrow " : "RightArrow ") + Math.Abs(angle), "Z", "");
        // Waits in steps of ten frames, at most 500 frames, while a clone is drawn.
        for (int i = 0; i < 50 && screen.Contains("Ball(Clone)"); i++) screen = Play("10");
        Play((angle < 0 ? "RightArrow " : "LeftArrow ") + Math.Abs(angle));
        return screen;
    }

    /// <summary>
    /// Takes the last word of the first line with that prefix and, for a position, its x: a line
    /// ending in 0.43,2.46 gives 0.43.
    /// </summary>
    static float Number(string screen, string line) =>
        float.Parse(screen.Split('\n').First(l => l.StartsWith(line)).Split(' ').Last().Split(',')[0], CultureInfo.InvariantCulture);

    int Count(string sound) => Regex.Matches(heard.ToString(), "sound " + sound).Count;

    [Fact]
    public void TitleStartsALevelAfterTheDelayTogglesCreditsAndExits()
    {
        Assert.Contains("panel CreditsPanel", Play("C"));
        // The empty line releases C, so the second C is down again.
        Assert.DoesNotContain("panel CreditsPanel", Play("", "C"));
        Assert.Equal(2, Count("menuClick"));
        Assert.StartsWith("scene 0", Play("Alpha3", "23"));
        Assert.Equal(1, Count("starWake"));
        Assert.StartsWith("scene 3", Play("2"));
        // Rebooted to check exiting, which waits out the same delay as a level change.
        Game.Boot();
        Play("E", "23");
        Assert.Null(Application.quitCode);
        Play("2");
        Assert.Equal(0, Application.quitCode);
    }

    [Fact]
    public void VolumesKeepTheirDefaultsOrTheSavedOnesAndTheMusicOutlivesItsScene()
    {
        Play("");
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("musicVolume"));
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("sfxVolume"));
        Game.Boot();
        // Set after Boot, which clears PlayerPrefs, so these saved values reach the level's
        // sliders.
        PlayerPrefs.SetFloat("musicVolume", 0.2f);
        PlayerPrefs.SetFloat("sfxVolume", 0.3f);
        var music = MusicManager.instance;
        var screen = Play("Alpha1", "30", "Escape");
        Assert.Contains("slider MusicSlider 0.2", screen);
        Assert.Contains("slider SFXSlider 0.3", screen);
        Assert.Equal(1, Count("menuClick 0.3"));
        Play("title", "");
        Assert.Same(music, MusicManager.instance);
        Assert.Single(Engine.objects, g => g.GetComponent<MusicManager>() != null);
    }

    [Fact]
    public void ArrowsTurnTheLauncherUpToMaxAngleAndThePointerFollows()
    {
        Assert.Contains("particles Pointer 90 1.5 0,2.5", Level());
        // From 90 degrees, ten frames give 80: 2.5·cos 80° ≈ 0.43 and 2.5·sin 80° ≈ 2.46. The
        // later turns stop at 150 and 30, which are 60 degrees either side.
        Assert.Contains("particles Pointer 80 1.5 0.43,2.46", Play("RightArrow 10"));
        Assert.Contains("particles Pointer 150 1.5 -2.17,1.25", Play("LeftArrow 100"));
        Assert.Contains("particles Pointer 30 1.5 2.17,1.25", Play("RightArrow 200"));
    }

    [Fact]
    public void ZLaunchesOneBallAlongTheAimAndTheLauncherIsFreeOnceItIsGone()
    {
        Level();
        var screen = Play("RightArrow 60", "Z", "");
        Assert.Contains("sprite Ball(Clone) ball 1.04,-3.4", screen);
        Assert.Contains("sprite Launcher openEye", screen);
        // While a ball is out, Z launches nothing and LeftArrow does not turn, as the pointer
        // still at 30 after Shoot(0) shows.
        screen = Play("Z", "LeftArrow 20", "");
        Assert.Single(Regex.Matches(screen, "Ball"));
        Assert.DoesNotContain("particles Pointer", screen);
        Assert.Equal(1, Count("starHit"));
        screen = Shoot(0);
        Assert.Equal(0, Count("menuClick"));
        Assert.Contains("particles Pointer 30", screen);
        Play("LeftArrow 60");
        Assert.Contains("particles Pointer 90", Play("Z", "130"));
        Assert.Equal(1, Count("menuClick"));
        Assert.Equal(2, Count("starHit"));
    }

    [Fact]
    public void ABallAboveTerminalVelocitySlowsAndAWallPlaysBallHit()
    {
        Level();
        Play("RightArrow 60", "Z", "");
        var ball = Engine.objects.Single(g => g.name == "Ball(Clone)").GetComponent<Rigidbody2D>();
        float launched = ball.linearVelocity.x;
        Play("");
        Assert.True(ball.linearVelocity.x < launched - 0.05f);
        Play("20");
        float slow = ball.linearVelocity.x;
        Play("5");
        Assert.Equal(slow, ball.linearVelocity.x);
        Shoot(0);
        Assert.Equal(1, Count("ballHit"));
    }

    [Fact]
    public void ABallWakesASleepingStarThatOrbitsAndScoresLessOnceLit()
    {
        var screen = Level();
        Assert.Contains("sprite Star2 dimStar -1.5,0.5", screen);
        Assert.DoesNotContain("light Star2", screen);
        screen = Shoot(-20);
        Assert.Contains("text Score 100", screen);
        Assert.Contains("light Star2 2", screen);
        // The woken star has moved left of its start at -1.5.
        Assert.True(Number(screen, "sprite Star2 litStar") < -1.6f);
        Assert.Contains("text Score 110", Shoot(-20));
        Assert.Equal(2, Count("starWake"));
        Assert.Equal(3, Count("starHit"));
        float fading = Number(screen, "light Star4");
        screen = Play("20");
        Assert.True(Number(screen, "light Star4") < fading);
        Assert.True(Number(screen, "sprite Star4") < 0);
        Assert.True(Number(Play("800"), "sprite Star4") > 0);
    }

    [Fact]
    public void FourMoonHitsFillItAndTheMagicShotsAuraWakesAStar()
    {
        Level();
        Assert.Contains("sprite Moon moon1", Shoot(35));
        Assert.Contains("sprite Moon moon2", Shoot(35));
        Assert.Contains("sprite Moon moon3", Shoot(35));
        var screen = Shoot(35);
        Assert.Contains("sprite Moon moon4", screen);
        Assert.Contains("particles Moon", screen);
        Assert.Contains("text Score 110", screen);
        // The shot after the moon fills carries the aura particles, and the moon returns to its
        // first phase.
        screen = Play("Z", "");
        Assert.Contains("particles Aura", screen);
        Assert.Contains("sprite Moon moon0", screen);
        Assert.DoesNotContain("particles Moon", screen);
        Assert.Contains("sprite Star3 litStar", Shoot(0));
    }

    [Fact]
    public void WakingTheLastSleepingStarWinsAndTheScoreStops()
    {
        Level();
        Shoot(-35);
        Assert.DoesNotContain("Victory", Shoot(-20));
        var screen = Shoot(5);
        Assert.Contains("text Victory Every star is awake!", screen);
        Assert.Contains("sprite Moon moon1", screen);
        Assert.Contains("text Score 300", screen);
        Assert.Equal(1, Count("notif"));
        Assert.Contains("log Game won!", heard.ToString());
    }

    [Fact]
    public void EscapePausesWithVolumeSlidersThenResumesGoesToTitleOrQuits()
    {
        Level();
        var paused = Play("Escape");
        Assert.Contains("panel PauseCanvas", paused);
        Assert.Contains("slider MusicSlider 0.5", paused);
        Assert.Contains("slider SFXSlider 0.8", paused);
        Assert.Equal(paused, Play("RightArrow 20"));
        // Accepted as presses because the pause canvas is open.
        Play("music 0.3", "sfx 0.6");
        Assert.Equal(0.3f, MusicManager.instance.GetMusicVolume());
        Assert.DoesNotContain("panel", Play("resume"));
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("musicVolume"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("sfxVolume"));
        Assert.StartsWith("scene 0", Play("Escape", "title"));
        Assert.Equal(2, Count("menuClick 0.6"));
        Play("Alpha1", "30", "Escape", "quit");
        Assert.Equal(0, Application.quitCode);
    }
}
