// Each thing a player does, through the start's scene with a player's commands, then the rules it rests on.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static System.FormattableString;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// These tests all share the static scene, the Engine and the PLAYERPREFS_FILE variable, which is
/// why the assembly turns off parallel runs.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Each test gets its own prefs file, deleted in Dispose.
    /// </summary>
    readonly string prefs = Path.GetTempFileName();

    public GameTests() => Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
    public void Dispose() => File.Delete(prefs);

    /// <summary>
    /// The save is written in the prefs file's "key value" lines before launching. The default
    /// holds _First 1, and with an empty save the tutorial shows instead.
    /// </summary>
    string Launch(string saved = "_First 1")
    {
        File.WriteAllText(prefs, saved);
        return Start.Launch();
    }

    /// <summary>
    /// Only the last command's screen is returned; earlier outputs are discarded.
    /// </summary>
    static string Play(params string[] commands) => commands.Aggregate("", (_, command) => Start.Do(command));
    static float X(Component c) => c.transform.position.x;
    static float Y(Component c) => c.transform.position.y;
    /// <summary>
    /// Throws FormatException when no "Money : N$" appears, since the empty group fails int.Parse.
    /// </summary>
    static int Money(string screen) => int.Parse(Regex.Match(screen, @"Money : (\d+)\$").Groups[1].Value);
    /// <summary>
    /// A clone of the first pipe prefab, with PipeTransform enabled. It is not yet started, so its
    /// Start runs in the next frame.
    /// </summary>
    static GameObject Pipe(float x, float y) => (GameObject)Object.Instantiate(Start.player.pipe[0], new Vector2(x, y), Quaternion.identity);

    // A tap with no pipe in reach: the player falls.
    static string Tap(string wait = "wait 3")
    {
        // One frame-rounded wait first, so the pipe that appears ahead exists and can be removed.
        Play("wait 0.05");
        foreach (var pipe in Object.FindObjectsOfType<PipeTransform>().Where(p => X(p) > X(Start.player) + 1)) Object.Destroy(pipe.gameObject);
        // hold and release each run one frame, so the charge lasts a single frame.
        return Play("hold", "release", wait);
    }

    // Holds just long enough to reach the pipe that rose ahead.
    static string JumpToNewPipe(out PipeTransform pipe)
    {
        // Half a second, for the new pipe to rise; Last picks the most recently created pipe.
        Play("wait 0.5");
        pipe = Object.FindObjectsOfType<PipeTransform>().Last();
        // Hold time is the distance over 5: a pipe 10 ahead gives a 2 s hold, then a wait of 2 x
        // 1.2 + 1.5 = 3.9 s for the landing.
        float hold = (X(pipe) - X(Start.player)) / 5;
        // Invariant keeps the decimal point that Do parses, whatever the machine's culture.
        return Play("hold", Invariant($"wait {hold}"), "release", Invariant($"wait {hold * 1.2f + 1.5f}"));
    }

    [Fact]
    public void TutorialShowsOnFirstPlayUntilItsButtonForGood()
    {
        // An empty save stands for a first play.
        var screen = Launch("");
        Assert.Contains("Tutorial:", screen);
        Assert.DoesNotContain("WhilePlaingCanvas", screen);
        Assert.Contains("nothing to press", Play("hold"));
        screen = Play("ok");
        Assert.Contains("WhilePlaingCanvas", screen);
        Assert.DoesNotContain("Tutorial", screen);
        PlayerPrefs.Save();
        Assert.DoesNotContain("Tutorial", Start.Launch());
    }

    [Fact]
    public void ChargedJumpLandsOnThePipeOnceAndMovesTheCamera()
    {
        Launch();
        var screen = JumpToNewPipe(out var pipe);
        Assert.Contains("Platform : 1 ", screen);
        Assert.Equal(X(pipe), X(Start.player), 0.75f);
        // A second later the count is still 1, so the landing is counted once.
        Assert.Contains("Platform : 1 ", Play("wait 1"));
        Assert.Equal(X(Start.player) + 9, Camera.main.transform.position.x, 0.5f);
    }

    [Fact]
    public void TapGoesAShortWayAndChargeScalesUpToFourSeconds()
    {
        // Landing x for holds of 0, 1 and 6 s; the 6 s hold shows a charge of 4.02, as no more
        // builds past about four seconds.
        foreach (var (hold, across) in new[] { ("0", 2.5f), ("1", 5.1f), ("6", 20.1f) })
        {
            Launch();
            var screen = Play("hold", "wait " + hold);
            if (hold == "6") Assert.Contains("charge 4.02 s", screen);
            Play("release", "wait 6");
            Assert.Equal(across, X(Start.player), 0.25f);
        }
    }

    [Fact]
    public void PipeRisesAheadAndStopsAndSomeDropCashOnTop()
    {
        Launch();
        Play("wait 0.05");
        var pipe = Object.FindObjectsOfType<PipeTransform>().Last();
        Assert.InRange(X(pipe) - X(Start.player), 4, 15);
        Assert.True(Y(pipe) < -9);
        Play("wait 1");
        Assert.Equal(-5, Y(pipe), 0.01f);
        Assert.Equal(2, Object.FindObjectsOfType<PipeTransform>().Length);
        // 100 pipes at x 100, 103 and so on to 397, low at -10; some but not all should drop cash,
        // each centred on its pipe.
        for (int i = 0; i < 100; i++) Pipe(100 + 3 * i, -10);
        Play("wait 1");
        var cash = Object.FindObjectsOfType<AddMoney>().Where(c => X(c) > 99).ToArray();
        Assert.InRange(cash.Length, 1, 99);
        Assert.All(cash, c => Assert.Equal(-1.9f, Y(c), 0.01f));
        Assert.All(cash, c => Assert.Equal(0, (X(c) - 100) % 3, 0.01f));
    }

    [Fact]
    public void CashPaysOnContactAndGoes()
    {
        // The player starts with 10, so a reading of 35 to 84 means the pickup paid 25 to 74.
        Launch("_First 1\n_Money 10");
        var cash = Object.Instantiate(Start.player.pipe[0].GetComponent<PipeTransform>().moneyPackage, Start.player.transform.position, Quaternion.identity);
        var screen = Play("wait 0.05");
        Assert.InRange(Money(screen), 35, 84);
        Assert.True(cash == null);
    }

    [Fact]
    public void FallingDiesAndShowsTheDiedCanvas()
    {
        Launch();
        var screen = Tap();
        Assert.Contains("Died:", screen);
        Assert.DoesNotContain("WhilePlaingCanvas", screen);
        Assert.Contains("hidden", screen);
    }

    [Fact]
    public void PipeSideKillsOnlyInTheAirAndDeadTagAlways()
    {
        Launch();
        Play("wait 0.05");
        // A pipe 6 high centred 2 below the player spans from 5 below to 1 above it, so it meets
        // the player's side. Standing, the player lives; in the air, it dies.
        Pipe(X(Start.player) + 1.2f, Y(Start.player) - 2);
        Assert.Contains("WhilePlaingCanvas", Play("wait 0.05"));

        Launch();
        Play("hold", "release", "wait 0.2");
        Pipe(X(Start.player) + 1.2f, Y(Start.player) - 2);
        Assert.Contains("Died:", Play("wait 0.05"));

        Launch();
        // A bar is tagged Dead, so touching it kills even on the ground.
        Object.FindObjectsOfType<AddBars>()[0].transform.position = Start.player.transform.position;
        Assert.Contains("Died:", Play("wait 0.05"));
    }

    [Fact]
    public void ScoresAndStarsShowOnTheDiedCanvas()
    {
        Launch("_First 1\n_MaxDistance 60\n_MaxPipe 7\n_Money 42");
        Assert.Contains("Died: Distance : 0.81m | Platform : 0 | Money : 42$ | Best distance : 60.00m | Best platform : 7 | star 1 | star 2 | [Retry]", Tap());
    }

    [Fact]
    public void BuyingTakesTheMoneyPutsTheSkinOnAndOutlastsALaunch()
    {
        Launch("_First 1\n_Money 600");
        var screen = Play("buy 2");
        Assert.Equal(100, Money(screen));
        Assert.Contains("sprite skin 2", screen);
        Assert.DoesNotContain("buy 2", screen);
        screen = Play("buy 1");
        Assert.Equal(100, Money(screen));
        Assert.Contains("[buy 1 for 250$]", screen);
        Assert.Contains("no buy 2 button", Play("buy 2"));
        PlayerPrefs.Save();
        screen = Start.Launch();
        Assert.Equal(100, Money(screen));
        Assert.Contains("sprite skin 2", screen);
        Assert.DoesNotContain("buy 2", screen);
    }

    [Fact]
    public void PickingABoughtSkinShowsItsSprite()
    {
        Launch("_First 1\n_R3 1");
        Assert.Contains("sprite skin 3", Play("skin 3"));
        Assert.Contains("sprite default", Play("skin 0"));
        var screen = Play("skin 4");
        Assert.Contains("skin 4 lies under its buy button", screen);
        Assert.Contains("sprite default", screen);
    }

    [Fact]
    public void RetryFadesThenReloadsAndExitAsks()
    {
        Launch();
        Assert.Contains("no retry button", Play("retry"));
        Tap();
        Play("retry", "wait 0.1");
        var fading = Camera.main.GetComponent<Fading>().overlay;
        float early = fading.color.a;
        Play("wait 0.3");
        // The overlay's alpha is above zero early on and at least 0.1 higher later, so the fade is
        // under way before the reload.
        Assert.InRange(early, 0.01f, fading.color.a - 0.1f);
        var screen = Play("wait 0.5");
        Assert.Contains("WhilePlaingCanvas: Distance : 0.00m", screen);
        Assert.Contains("shown", screen);
        Assert.Contains("Exit menu:", Play("exit"));
        Assert.DoesNotContain("Exit menu", Play("no"));
        Play("exit", "yes");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void AReloadKeepsMoneyBestsAndBoughtSkins()
    {
        Launch("_First 1\n_Money 600");
        Play("buy 2");
        Tap();
        var screen = Play("retry", "wait 1");
        Assert.Equal(100, Money(screen));
        Assert.DoesNotContain("buy 2", screen);
        Assert.Contains("Best distance : 0.81m", Tap());
    }

    [Fact]
    public void NextBarIsPlacedOnceWhenTheCameraPassesOne()
    {
        Launch();
        var screen = Play("wait 0.5");
        // Two bars, 16 apart.
        Assert.Contains("bars at (0.0, 6.0) (16.0, 6.0)", screen);
        Camera.main.transform.position = new Vector2(17, 0);
        Play("wait 0.5");
        // A camera at x 17 has passed the bar at 16, and exactly one new bar appears at 32.
        Assert.Single(Object.FindObjectsOfType<AddBars>(), b => X(b) == 32 && Y(b) == 6);
    }

    [Fact]
    public void DestroyerRemovesWhatEntersIt()
    {
        Launch();
        // A pipe placed on the Destroyer's x overlaps its trigger box.
        var pipe = Pipe(X(GameObject.Find("Destroyer").transform), 0);
        Play("wait 0.05");
        Assert.True(pipe == null);
    }

    [Fact]
    public void FollowersKeepThePlayersXAndStayAboveItHighUp()
    {
        Launch();
        Tap("wait 0.5");
        var bar = GameObject.Find("Charge bar").transform;
        Assert.Equal(X(Start.player), X(GameObject.Find("Floor").transform), 0.1f);
        Assert.Equal(Y(Start.player) + 1.06f, Y(bar), 0.15f);
        Play("wait 1.5");
        Assert.True(Y(Start.player) < -3.3f);
        // -3.2 + 1.06: below about -3.2 the charge bar stops following the player down.
        Assert.Equal(-3.2f + 1.06f, Y(bar), 0.1f);
    }

    // The machine's clock, moved by time zone to the given local hour; null puts it back.
    static void LocalHour(int? hour)
    {
        // Adding 36 keeps the sum positive, and taking 12 away after the modulo gives an offset
        // from -12 to 11 hours. With the hour at 22 and UTC at 5: (22 - 5 + 36) % 24 - 12 = 5 - 12
        // = -7, and 5 - 7 wraps to 22. A null hour makes the sum null, and ?? turns it into 0.
        int offset = (hour - DateTime.UtcNow.Hour + 36) % 24 - 12 ?? 0;
        // Etc/GMT names invert the sign, so an offset of +7 becomes Etc/GMT-7; a null TZ restores
        // the machine's own zone.
        Environment.SetEnvironmentVariable("TZ", hour == null ? null : "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
        // Clears the cached zone so that local time is read anew from TZ.
        TimeZoneInfo.ClearCachedData();
    }

    [Theory]
    [InlineData(10)]
    [InlineData(22)] // the wait ends past midnight
    public void RewardPlaysAVideoAdPaysAndStartsAWait(int hour)
    {
        LocalHour(hour);
        try
        {
            Launch();
            Assert.Contains("Reward: Take your reward! | [Reward]", Play("wait 0.05"));
            var screen = Play("reward");
            Assert.Equal(500, Money(screen));
            Assert.Contains("a video ad played", screen);
            // The wait shows 4h 0m or 3h 59m, depending on how much time has already passed.
            Assert.Matches("Reward: Time to reward : (4h 0m|3h 59m)", Play("wait 0.05"));
            Assert.Contains("no reward button", Play("reward"));
        }
        finally { LocalHour(null); }
    }

    [Fact]
    public void BannerShowsAtTheTopWithItsUnitAndSize() =>
        Assert.Contains("banner Top 320x50, unit YOUR_ADMOB_BANNER_AD_UNIT_ID", Launch());

    [Fact]
    public void UnknownCommandOrBadNumberChangesNothing()
    {
        Launch();
        Play("wait 0.05");
        var pipe = Object.FindObjectsOfType<PipeTransform>().Last();
        float y = Y(pipe);
        foreach (var bad in new[] { "jump", "buy 10", "skin x", "wait", "wait -1" })
            Assert.Equal("unknown command or bad number: " + bad + "\n", Play(bad));
        // No frame ran, so the rising pipe has not moved.
        Assert.Equal(y, Y(pipe));
    }
}
