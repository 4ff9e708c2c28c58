// The start: a console program that does the host's part for the scripts in src/. It builds the scenes in code,
// runs the frames, turns typed lines into input and contacts, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// One frame lasts 0.02 s of game time, and every action that steps runs frames of this length,
    /// so "wait 1" is 50 frames.
    /// </summary>
    const float Frame = 0.02f;
    static readonly Dictionary<string, string> Contacts = new Dictionary<string, string>
        { ["touch"] = "OnTriggerEnter2D", ["leave"] = "OnTriggerExit2D", ["land"] = "OnCollisionEnter2D", ["lift"] = "OnCollisionExit2D" };

    public static void Main()
    {
        Console.WriteLine(Start());
        // Reads lines until the input ends or Application.Quit sets Host.quit, and prints the
        // status after each line.
        for (string line; !Host.quit && (line = Console.ReadLine()) != null;) Console.WriteLine(Do(line));
        if (Host.quit) Console.WriteLine("quit");
    }

    // A fresh start at the Main menu, with no save.
    public static string Start()
    {
        // Reset kills every object, kept ones included, and clears prefs, time and queued calls,
        // so each start begins with no save.
        Host.Reset();
        // Build index 0 is the menu and 1 to 10 are the levels, so LoadScene(3) asks for "Level
        // 3"; any name but the menu builds the same level layout.
        Host.scenes = new[] { "Main menu" }.Concat(Enumerable.Range(1, 10).Select(i => "Level " + i)).ToList();
        Host.build = name => { if (name == "Main menu") MainMenu(); else Level(); };
        Host.pending = "Main menu";
        // The scene is built at once without a frame, so the first status shows it before any
        // Start or Update has run.
        Host.EndFrame();
        return Status();
    }

    public static string Do(string line)
    {
        // Sounds and logs are cleared for each line, so the status reports only what this line
        // caused.
        Host.played.Clear();
        Debug.logs.Clear();
        string said;
        // An empty line, an unknown word, a missing argument, a bad key or number, or an unknown
        // object all become a "cannot do" message instead of ending the program.
        try { said = Act(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)); }
        catch (Exception e) { said = "cannot do '" + line + "': " + e.Message + "\n"; }
        return said + Status();
    }

    static string Act(string[] w)
    {
        switch (w.FirstOrDefault())
        {
            case "wait":
                // The time is rounded to whole frames: 1.6 gives 80 frames, while 0.01 gives
                // exactly 0.5, which Math.Round takes to the even 0, so no frame runs.
                for (int i = (int)Math.Round(float.Parse(w[1]) / Frame); i > 0; i--) Host.Step(Frame);
                return "";
            case "hold": case "press":
                // The key is both held and down for one frame, so GetKeyDown sees it only in that
                // frame. Press lets go right after; hold keeps the key until release. Both return
                // early and skip the shared frame after the switch.
                Input.held.Add(Key(w[1]));
                Input.down.Add(Key(w[1]));
                Host.Step(Frame);
                if (w[0] == "press") Input.held.Remove(Key(w[1]));
                return "";
            // Release and the contact and pointer actions fall through to the single frame after
            // the switch.
            case "release": Input.held.Remove(Key(w[1])); break;
            case "touch": case "leave": case "land": case "lift":
                GameObject a = Find(w[1]), b = Find(w[2]);
                var body = a.GetComponent<Rigidbody2D>();
                // With no gravity in the host, landing is what ends a fall; only the first
                // object's vertical speed is zeroed.
                if (w[0] == "land" && body != null) body.velocity.y = 0;
                a.SendMessage(Contacts[w[0]], With(w[0], b));
                b.SendMessage(Contacts[w[0]], With(w[0], a));
                break;
            case "hover": case "click":
                var n = Find(w[1]);
                // Objects under an inactive parent, such as Retry and MainMenu while the game-over
                // menu is hidden, cannot be hovered or clicked, and no frame runs.
                if (!n.activeInHierarchy) return w[1] + " is hidden\n";
                foreach (var h in n.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData());
                // A click first sends pointer enter, then pointer down, each to every component
                // with that interface.
                if (w[0] == "click") foreach (var h in n.GetComponents<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData());
                break;
            case "show": return Show(Find(w[1])) + "\n";
            default: throw new Exception("no such action");
        }
        Host.Step(Frame);
        return "";
    }

    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);
    /// <summary>
    /// Trigger contacts carry the other object's Collider2D, which Make gives every object;
    /// collision contacts carry a Collision2D naming it.
    /// </summary>
    static object With(string contact, GameObject other) => contact == "touch" || contact == "leave" ? other.GetComponent<Collider2D>() : new Collision2D { gameObject = other };
    static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.name == name) ?? throw new Exception("no object " + name);

    static string Show(GameObject g)
    {
        var t = g.transform;
        var s = $"{g.name}: position {t.position} scale {t.localScale} rotation {t.rotation.eulerAngles} parent {(t.parent == null ? "none" : t.parent.name)}";
        var anim = g.GetComponent<Animator>();
        if (anim != null) s += " animator" + string.Concat(anim.values.Select(v => $" {v.Key}={v.Value}"));
        var text = g.GetComponent<Text>();
        if (text != null) s += " text " + text.text;
        var tmp = g.GetComponent<TMP_Text>();
        // Prints each visible character with the height of its first drawn vertex; a TMP text
        // whose mesh was never drawn is skipped.
        if (tmp?.drawn != null) s += " drawn" + string.Concat(tmp.textInfo.characterInfo.Select((c, i) => c.isVisible ? $" {tmp.text[i]}:{tmp.drawn[c.vertexIndex].y:F1}" : ""));
        // The gizmo list is cleared first so only this object's OnDrawGizmos lines are printed.
        Gizmos.lines.Clear();
        g.SendMessage("OnDrawGizmos");
        return s + string.Concat(Gizmos.lines.Select(l => " gizmo " + l));
    }

    // One line: the scene, the texts, the dash icons, the buttons, the player, then the sounds and the log of this line.
    static string Status()
    {
        var s = new List<string> { Host.scene };
        foreach (var g in Host.objects)
            foreach (var x in g.GetComponents<Text>()) s.Add($"{g.name} {x.text}" + (g.activeInHierarchy ? "" : " (hidden)"));
        // Every Image in object order, by sprite name, or hidden when disabled; in a level these
        // are the three dash icons.
        var icons = Host.objects.SelectMany(g => g.GetComponents<Image>()).Select(i => i.enabled ? i.sprite?.name : "hidden").ToList();
        if (icons.Count > 0) s.Add("dash " + string.Join(" ", icons));
        var buttons = Host.objects.SelectMany(g => g.GetComponents<Selectable>()).Where(b => b.highlighted).Select(b => b.name);
        s.Add($"selected {(Selectable.selected != null ? Selectable.selected.name : "none")} highlighted {string.Join(",", buttons)}");
        var player = Host.objects.FirstOrDefault(g => g.tag == "Player");
        if (player != null) s.Add($"player {player.transform.position} velocity {player.GetComponent<Rigidbody2D>().velocity}");
        // Sounds are counted by name in order of first play, so Coin, Coin, Jump prints "Coin x2,
        // Jump x1".
        if (Host.played.Count > 0) s.Add("sounds " + string.Join(", ", Host.played.GroupBy(p => p).Select(p => $"{p.Key} x{p.Count()}")));
        if (Debug.logs.Count > 0) s.Add("log " + string.Join("; ", Debug.logs));
        return string.Join(" | ", s);
    }

    static GameObject Make(string name, string tag = "Untagged", float x = 0, float y = 0, Transform parent = null)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, y, 0);
        // The parent is set after the position, so the Transform keeps the given world position:
        // GoblinCheck made at (9, 0) under the goblin at (8, 1) stays at (9, 0) with an offset of
        // (1, -1).
        g.transform.parent = parent;
        g.AddComponent<Collider2D>();
        return g;
    }

    // What the scene files would hold: a serialized field, private ones too.
    static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);

    static AudioSource Sound(GameObject g, string name)
    {
        var s = g.AddComponent<AudioSource>();
        // Play records the source's name, so the status lists "Jump" or "Coin" rather than the
        // object's name.
        s.name = name;
        return s;
    }

    static Text Label(string name, string text, bool shown = true)
    {
        var t = Make(name).AddComponent<Text>();
        t.text = text;
        t.gameObject.SetActive(shown);
        return t;
    }

    static void Button(string name, Action click, Transform parent = null)
    {
        var g = Make(name, parent: parent);
        // The click action is bound to the given menu or manager instance, and a parent makes the
        // button hide with it.
        g.AddComponent<Button>().onClick.AddListener(click);
        g.AddComponent<ButtonHandler>();
    }

    static void MainMenu()
    {
        // AddComponent runs Awake at once on an active object, so Music's Awake runs before the
        // four sounds below are set.
        var music = Make("Music", "Music").AddComponent<Music>();
        music.winsound = Sound(music.gameObject, "Win");
        music.coinsound = Sound(music.gameObject, "Coin");
        music.coinbonus = Sound(music.gameObject, "Bonus");
        music.dashsound = Sound(music.gameObject, "Dash");
        var title = Make("Title").AddComponent<TMP_Text>();
        title.text = "Timed Run";
        title.gameObject.AddComponent<SpecialText>().textcomponent = title;
        var holder = new GameObject("GameManager");
        // The holder is inactive before its GameManager is added, so that manager gets no Awake,
        // is never updated and is not found by FindObjectOfType; the menu just holds a reference
        // to it.
        holder.SetActive(false);
        var menu = Make("Menu").AddComponent<Menu>();
        menu.gm = holder.AddComponent<GameManager>();
        Button("Start", menu.StartGame);
        Button("Exit", menu.Exit);
    }

    // Every level has the same plain layout.
    static void Level()
    {
        // The GameManager is made first, so its Awake runs before any field below is set; its
        // Start runs on the next frame, after the whole level exists.
        var gm = Make("GameManager").AddComponent<GameManager>();
        foreach (var f in new[] { "timertxt", "scoretxt", "scoretxt2", "timeAdd", "highscoretxt", "cointxt" }) Set(gm, f, Label(f, ""));
        gm.timeRem = Label("timeRem", "", false);
        gm.Cointime = Label("Cointime", "+20s", false);
        Set(gm, "highnotify", Label("highnotify", "New high score!").gameObject);
        gm.GOmenu = Label("GOmenu", "Game over").gameObject;
        Button("Retry", gm.Retry, gm.GOmenu.transform);
        Button("MainMenu", gm.MainMenu, gm.GOmenu.transform);
        gm.spawnpoint = Make("Spawn", x: 0, y: 1);
        gm.dashIcon = new[] { 1, 2, 3 }.Select(i => Make("Dash" + i).AddComponent<Image>()).ToArray();
        gm.meat = new Sprite { name = "full" };
        gm.meatEmpty = new Sprite { name = "empty" };

        var player = Make("Player", "Player", 0, 1);
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<Animator>();
        var pc = player.AddComponent<PlayerController>();
        pc.jumpsound = Sound(player, "Jump");
        pc.hurtmusic = Sound(player, "Hurt");
        pc.effect = Make("Dash effect");
        pc.effect.SetActive(false);
        pc.MovementSpeed = 5;
        pc.JumpForce = 8;
        pc.dashSpeed = 20;
        pc.startDash = 0.2f;
        player.AddComponent<PlatformDetect>();

        for (int i = 0; i < 50; i++) Make("Coin", "Coin", 2 + i, 1);
        Make("DeathZone", "Death zone", 0, -10);
        Make("Finish", "Finish", 60, 1);
        Make("Ground");
        Make("Wall", x: 70, y: 1);

        var goblin = Make("Goblin", x: 8, y: 1);
        goblin.AddComponent<Rigidbody2D>();
        goblin.AddComponent<Animator>();
        var gob = goblin.AddComponent<Goblin>();
        // The goblin's three probes are its children and move with it; each is told its goblin
        // through Set.
        var check = Make("GoblinCheck", x: 9, parent: goblin.transform);
        var front = Make("GoblinFront", x: 9, y: 1, parent: goblin.transform);
        var atk = Make("GoblinAtk", x: 9, y: 1, parent: goblin.transform);
        Set(check.AddComponent<Check>(), "entity", gob);
        Set(front.AddComponent<FrontCheck>(), "entity", gob);
        Set(atk.AddComponent<AtkBox>(), "entity", gob);
        Set(gob, "player", player);
        Set(gob, "hitBox", atk);
        Set(gob, "check", check);

        // The lift runs straight up from (20, 0) to (20, 6) at speed 3; the fast one runs from x
        // 30 to 36 at speed 1 with both flags on.
        Platform("Platform", 10, 2, 14, 2, 2);
        Platform("LiftPlatform", 20, 0, 20, 6, 3).PlayerActivate = true;
        var fast = Platform("FastPlatform", 30, 2, 36, 2, 1);
        fast.TpBack = fast.SlowFast = true;

        Sound(Make("GameOverMusic"), "GameOver").playOnAwake = false;
    }

    static MovingPlatform Platform(string name, float x1, float y1, float x2, float y2, float speed)
    {
        var p = Make(name, "Platform", x1, y1).AddComponent<MovingPlatform>();
        p.pos1 = Make(name + "Pos1", x: x1, y: y1).transform;
        p.pos2 = Make(name + "Pos2", x: x2, y: y2).transform;
        p.startpos = Make(name + "Start", x: x1, y: y1).transform;
        p.speed = speed;
        return p;
    }
}
