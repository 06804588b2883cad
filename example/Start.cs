/*
 * The start: plays the host's part that Unity's scene and a phone's screen play. It builds the scene
 * in code from the game's scripts, runs frames at 1/60 s, turns typed commands into a player's
 * touches and clicks, and prints what the screen shows. Commands, one a line: hold, release,
 * wait SECONDS, ok, buy N, skin N, reward, retry, exit, yes, no.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Shared state for one launch: Build fills clicks, under and player at each level load, and Do and
/// Screen read them, so Launch must run before the first Do.
/// </summary>
public static class Start
{
    /// <summary>
    /// Waits turn seconds into whole frames by rounding: wait 0.5 runs 30 frames, wait 0.01 runs 1
    /// (0.6 rounds up), and wait 0.005 runs none, so the screen is only reprinted.
    /// </summary>
    public const float FrameTime = 1 / 60f;
    public static PlayerScript player;
    /// <summary>
    /// Maps a command's words to the button a player would press and what that press does; Do
    /// checks the button before it runs the action.
    /// </summary>
    static Dictionary<string, (Button button, Action click)> clicks;
    /// <summary>
    /// Maps each skin button to the buy button laid over it; skin 0 has no entry, so it is never
    /// covered.
    /// </summary>
    static Dictionary<Button, Button> under;
    /// <summary>
    /// Advertisement.played as of the last screen, so each screen reports only the ads played
    /// since.
    /// </summary>
    static int adsPlayed;

    public static void Main()
    {
        Console.Write(Launch());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Console.Write(Do(line));
        // Prefs changed in play reach the file only here, after the loop.
        PlayerPrefs.Save();
    }

    public static string Launch()
    {
        Engine.Launch(Build);
        // One frame runs before the first screen so that every script's Start has run.
        return Run(1);
    }

    // One command: the touch or click it stands for, if a player could make it there, then the screen.
    public static string Do(string command)
    {
        // Splitting with RemoveEmptyEntries and joining with single spaces lets "buy   2" match
        // the key "buy 2".
        var word = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var name = string.Join(" ", word);
        // A wait needs exactly one non-negative number in invariant form, so it returns without
        // the extra frame; "wait", "wait -1" and "wait x" fall through to the lookup below, find
        // no key and are reported as unknown.
        if (word.Length == 2 && word[0] == "wait" && float.TryParse(word[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0)
            return Run((int)Math.Round(seconds / FrameTime));
        // Holds why a known command did nothing; an unknown command returns before any frame runs,
        // so it changes nothing in the scene.
        var said = "";
        // hold and release are touches, not buttons, so they are handled before the lookup. A
        // button that has been destroyed compares equal to null and counts as absent, as does one
        // that is disabled or hidden by its canvas.
        if (name == "hold" || name == "release")
        {
            // Touches land on the playing canvas.
            if (Shows(player.plaing)) player.Presed(name == "hold");
            else said = "nothing to press: the playing screen is not shown\n";
        }
        else if (!clicks.TryGetValue(name, out var target))
            return "unknown command or bad number: " + command + "\n";
        else if (target.button == null || !target.button.enabled || !Shows(target.button))
            said = "no " + name + " button to click here\n";
        else if (Covered(target.button))
            said = name + " lies under its buy button\n";
        else
            target.click();
        // Every known command, even one refused, advances one frame before the screen is printed.
        return said + Run(1);
    }

    static string Run(int frames)
    {
        for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame(FrameTime);
        // Once the game quits, the remaining frames are skipped and no screen is printed.
        return Engine.quit ? "the game quits\n" : Screen();
    }

    static bool Shows(Component c)
    {
        // Any disabled Canvas on the object or above it hides it; otherwise only activeInHierarchy
        // decides.
        for (var t = c.transform; t != null; t = t.parent)
            if (t.GetComponent<Canvas>() is Canvas canvas && !canvas.enabled) return false;
        return c.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// A skin stays covered while its buy button exists; once that button is destroyed it compares
    /// equal to null, and the skin becomes clickable.
    /// </summary>
    static bool Covered(Button skin) => under.TryGetValue(skin, out var buy) && buy != null;

    static string Screen()
    {
        var s = new StringWriter();
        foreach (var canvas in Object.FindObjectsOfType<Canvas>().Where(Shows))
        {
            // Only enabled behaviours that sit directly under the canvas are listed, in the order
            // their objects were created: Text gives its text, Button its name in brackets, Image
            // its object name, and anything else is dropped. Covered skin buttons are left out.
            var shown = Object.FindObjectsOfType<Behaviour>().Where(b => b.enabled && b.transform.parent == canvas.transform && !(b is Button button && Covered(button)))
                .Select(b => b is Text t ? t.text : b is Button ? "[" + b.gameObject.name + "]" : b is Image ? b.gameObject.name : null);
            s.WriteLine(canvas.gameObject.name + ": " + string.Join(" | ", shown.Where(x => x != null)));
        }
        var p = player.transform.position;
        var look = player.GetComponent<SpriteRenderer>();
        // Charge reads the HP image's local x: -120 gives 0 s, and each further 30 units adds one
        // second.
        s.WriteLine($"player at ({p.x:F2}, {p.y:F2}), {(look.enabled ? "shown" : "hidden")}, sprite {look.sprite?.name}; charge {(player.HP.rectTransform.localPosition.x + 120) / 30:F2} s");
        s.WriteLine($"pipes at {Places<PipeTransform>()}; cash at {Places<AddMoney>()}; bars at {Places<AddBars>()}");
        s.WriteLine($"camera at x {Camera.main.transform.position.x:F2}; fade {Camera.main.GetComponent<Fading>().overlay.color.a:P0}; banner {GameObject.Find("Banner")?.GetComponent<Text>().text ?? "none"}");
        if (Advertisement.played > adsPlayed) s.WriteLine("a video ad played");
        adsPlayed = Advertisement.played;
        return s.ToString();
    }

    /// <summary>
    /// Positions are printed to one decimal; with no such component the list is "none".
    /// </summary>
    static string Places<T>() where T : Component =>
        string.Join(" ", Object.FindObjectsOfType<T>().Select(c => $"({c.transform.position.x:F1}, {c.transform.position.y:F1})").DefaultIfEmpty("none"));

    // Level 0, built anew at each load.
    static void Build()
    {
        // New maps at each load, since a reload empties the objects in play and calls Build again.
        clicks = new Dictionary<string, (Button, Action)>();
        under = new Dictionary<Button, Button>();
        var cash = Engine.Prefab(Body("Cash", 0, 0, 0.5f, 0.5f));
        cash.GetComponent<BoxCollider2D>().isTrigger = true;
        cash.AddComponent<AddMoney>();
        // Both pipe prefabs are 6 high and tagged Pipe on layer 8, and both carry the cash prefab;
        // their widths are 1.5 and 2.5.
        var pipes = new[] { Pipe("Pipe", 1.5f, cash), Pipe("Wide pipe", 2.5f, cash) };
        var bar = Engine.Prefab(Body("Bar", 0, 0, 16, 1));
        bar.tag = "Dead";
        bar.AddComponent<AddBars>().bar = bar;
        // The bar's own field points at the prefab, not at this clone.
        Object.Instantiate(bar, new Vector2(0, 6), Quaternion.identity);
        // The first pipe stands in the scene: it neither rises nor drops cash.
        ((GameObject)Object.Instantiate(pipes[0], new Vector2(0, -5), Quaternion.identity)).GetComponent<PipeTransform>().enabled = false;

        // The player's centre is at -1.45 and its half height is 0.5, so its bottom sits at -1.95,
        // just above the first pipe's top at -2 (centre -5, half height 3). The checkers at -0.65
        // reach -2.1, inside that pipe.
        var go = Body("Player", 0, -1.45f, 1, 1);
        go.tag = "Player";
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rigidbody2D>();
        var ps = player = go.AddComponent<PlayerScript>();
        ps.groundchecker_L = Thing("Left checker", -0.4f, -0.65f, go).transform;
        ps.groundchecker_R = Thing("Right checker", 0.4f, -0.65f, go).transform;
        // Layer 8 is the layer Pipe gives every pipe, so ground checks see only pipes.
        ps.grmask = 1 << 8;
        ps.pipe = pipes;
        ps.default1 = new Sprite("default");
        var floor = Body("Floor", 0, -8, 6, 1);
        floor.tag = "Dead";
        floor.AddComponent<PlayerHolder>().mod = 1;
        var chargeBar = Thing("Charge bar", 0, 0);
        chargeBar.AddComponent<PlayerHolder>().mod = 1;
        chargeBar.AddComponent<PlayerHolder>().mod = 2;
        // HP starts at local x -120, which Screen shows as a charge of 0 s.
        ps.HP = Thing("HP", -120, 0, chargeBar).AddComponent<Image>();

        // The camera starts 9 units to the right of the player's x of 0.
        var camera = Thing("Main Camera", 9, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Fading>().overlay = Thing("Fade", 0, 0, camera).AddComponent<Image>();
        var destroyer = Body("Destroyer", -25, 0, 1, 40, camera);
        destroyer.GetComponent<BoxCollider2D>().isTrigger = true;
        // A pair of boxes is tested only when one of them has a Rigidbody2D. Pipes have none, so
        // the Destroyer needs its own body to meet them.
        destroyer.AddComponent<Rigidbody2D>();
        destroyer.AddComponent<DestroyerScript>();

        var tutorial = Canvas("Tutorial");
        tutorial.enabled = false;
        var first = tutorial.gameObject.AddComponent<FirstTimeInGameScript>();
        Label(tutorial, "Hold the screen to charge, release to jump from pipe to pipe");
        clicks["ok"] = (Button(tutorial, "OK"), first.NotFirstTime);

        var menu = Thing("Menu", 0, 0).AddComponent<PlayingMenuScript>();
        var plaing = ps.plaing = Canvas("WhilePlaingCanvas");
        ps.currentdistancetext = Label(plaing);
        ps.pipetraveltext = Label(plaing);
        ps.moneytext = Label(plaing);
        clicks["exit"] = (Button(plaing, "Exit"), menu.Exit);
        var died = ps.died = Canvas("Died");
        died.enabled = false;
        ps.currentdistancetext2 = Label(died);
        ps.pipetraveltext2 = Label(died);
        ps.moneytext2 = Label(died);
        ps.bestdistancetext = Label(died);
        ps.bestpipetraveltext = Label(died);
        ps.star1 = Star(died, 1);
        ps.star2 = Star(died, 2);
        ps.star3 = Star(died, 3);
        clicks["retry"] = (Button(died, "Retry"), menu.Retry);
        var exitMenu = Canvas("Exit menu");
        Label(exitMenu, "Quit the game?");
        clicks["yes"] = (Button(exitMenu, "Yes"), menu.yes);
        clicks["no"] = (Button(exitMenu, "No"), menu.no);
        menu.exitmenu = exitMenu.gameObject;
        // Set inactive rather than disabled, so Shows hides it through activeInHierarchy.
        exitMenu.gameObject.SetActive(false);

        var shop = Canvas("Shop");
        // prices[skin - 1]: skin 1 costs 250 and skin 9 costs 5000.
        int[] prices = { 250, 500, 800, 1250, 1750, 2500, 3000, 4000, 5000 };
        for (int i = 0; i <= 9; i++)
        {
            // The copy is needed because C# shares one i across all turns of a for loop; a lambda
            // that captured i would see 10 and index prices[9] out of range.
            int skin = i;
            var pick = clicks["skin " + skin] = (Button(shop, "skin " + skin), () => ps.ChangeSkin(skin));
            if (skin == 0) continue;
            var buy = under[pick.button] = Button(shop, "buy " + skin + " for " + prices[skin - 1] + "$");
            // The fields a1 to a9 and s1 to s9 are found by name; if one were missing, GetField
            // would give null and SetValue would throw.
            typeof(PlayerScript).GetField("a" + skin).SetValue(ps, buy);
            typeof(PlayerScript).GetField("s" + skin).SetValue(ps, new Sprite("skin " + skin));
            clicks["buy " + skin] = (buy, () => ps.buttonunlock(prices[skin - 1]));
        }

        var rewardCanvas = Canvas("Reward");
        var reward = rewardCanvas.gameObject.AddComponent<TimeDeltaTime>();
        reward.txt = Label(rewardCanvas);
        reward.RewardBt = Button(rewardCanvas, "Reward");
        clicks["reward"] = (reward.RewardBt, reward.CanReward);
        Thing("Banner request", 0, 0).AddComponent<RequestBannerScript>();
    }

    static GameObject Thing(string name, float x, float y, GameObject parent = null)
    {
        var g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static GameObject Body(string name, float x, float y, float width, float height, GameObject parent = null)
    {
        var g = Thing(name, x, y, parent);
        g.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return g;
    }

    static GameObject Pipe(string name, float width, GameObject cash)
    {
        var g = Engine.Prefab(Body(name, 0, 0, width, 6));
        g.tag = "Pipe";
        g.layer = 8;
        g.AddComponent<PipeTransform>().moneyPackage = cash;
        return g;
    }

    static Canvas Canvas(string name) => Thing(name, 0, 0).AddComponent<Canvas>();
    static Button Button(Canvas canvas, string name) => Thing(name, 0, 0, canvas.gameObject).AddComponent<Button>();

    static Text Label(Canvas canvas, string text = "")
    {
        // Every label's object is named "Text", so the name alone cannot tell labels apart.
        var label = Thing("Text", 0, 0, canvas.gameObject).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Star(Canvas canvas, int number)
    {
        var star = Thing("star " + number, 0, 0, canvas.gameObject).AddComponent<Image>();
        star.enabled = false;
        return star;
    }
}
