// The start: plays Unity's part. Builds the Loading scene, runs until the Game scene is up, then takes
// commands from standard input, one a line, and prints each active Text whose text changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Firebase.Database;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    const string help = @"commands:
  press <object path> <method> [argument]   send the message to the object, as its button would
                                            (argument: a whole number, true/false, or text;
                                            a Button is clicked with the method OnPointerClick)
                                            (a method that answers prints its answer)
  frames <n>                                run n frames (30 a second)
  type <field path> <text>                  type the text into the input field and end its edit
  pointer <object path> click <x> <y>       the pointer clicks the object at a screen point
  pointer <object path> drag <x> <y> <dx> <dy>   drags from a screen point by a delta
  pointer <object path> scroll <x> <y> <n>  scrolls by n at a screen point
  opponent start                            the Play Games opponent sends its battle info
  opponent attack <damage> [type]           the opponent hits (type 0 hit, 1 critical, 2 miss, 3 fatal)
  opponent pass                             the opponent ends its turn
  opponent leave                            the opponent leaves the room
  opponent invite <name>                    a player invites you to a battle
  server <path> <value>                     set a value in the Firebase database
  help                                      this list";

    /// <summary>
    /// Last line printed for each Text, keyed by the component. Print skips a Text whose path and
    /// text equal its entry, and a never-printed Text whose text is empty.
    /// </summary>
    static readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();
    /// <summary>
    /// Index of the first TestPeer.outbox message not yet printed; it only grows, so each sent
    /// message prints once.
    /// </summary>
    static int seen;

    static int Main()
    {
        GameScene.Start(Print);
        // Prints what the start left on screen before the first command is read.
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A null separator splits on whitespace, and empty entries are dropped, so a blank
            // line gives no words and is ignored. A failing command (a bad number, an unknown
            // opponent command) prints "error:" and the loop goes on.
            try { Run(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); Debug.LogException(e); }
            // Runs after every line, failed or not, so changes a command made before it threw are
            // still shown.
            Print();
        }
        Engine.Quit();
        PlayerPrefs.Save();
        return 0;
    }

    static void Run(string[] w)
    {
        // Joins the words from i with single spaces, so "type f a   b" types "a b".
        string rest(int i) => string.Join(" ", w.Skip(i));
        switch (w.FirstOrDefault())
        {
            // Blank lines and lines starting with # are skipped; c cannot be null here, because
            // null is matched first.
            case null: case var c when c.StartsWith("#"): break;
            // A known command with too few words fails its guard and falls through to default,
            // "unknown command".
            case "press" when w.Length > 2:
                var answer = GameScene.Press(w[1], w[2], w.Length > 3 ? Arg(rest(3)) : null);
                if (answer != null) Console.WriteLine(w[1] + " " + w[2] + ": " + answer);
                break;
            case "pointer" when w.Length > 4:
                // The numbers after the action are read as invariant floats and padded with two
                // zeros, so "click 10 20" gives 10, 20, 0, 0.
                var v = w.Skip(3).Select(a => float.Parse(a, CultureInfo.InvariantCulture)).Concat(new float[2]).ToArray();
                GameScene.Pointer(w[1], w[2], v[0], v[1], v[2], v[3]);
                break;
            case "frames" when w.Length == 2: Engine.Frames(int.Parse(w[1])); break;
            case "type" when w.Length > 2: GameScene.Type(w[1], rest(2)); break;
            case "opponent" when w.Length > 1: Opponent(w); break;
            // The parsed value is written at that child path of the root; the returned task is not
            // waited for.
            case "server" when w.Length > 2: FirebaseDatabase.DefaultInstance.RootReference.Child(w[1]).SetValueAsync(Arg(rest(2))); break;
            case "help": Console.WriteLine(help); break;
            default: Console.WriteLine("error: unknown command: " + string.Join(" ", w)); break;
        }
    }

    /// <summary>
    /// Tries an integer first, then a boolean, then keeps the text: "42" gives 42, "false" gives
    /// false, "4.5" stays the string "4.5".
    /// </summary>
    static object Arg(string s) =>
        int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : bool.TryParse(s, out bool b) ? b : (object)s;

    // The other side of the Play Games room: what the opponent's game would send.
    static void Opponent(string[] w)
    {
        switch (w[1])
        {
            case "start":
                var info = new BattleEntityInfo { playerName = TestPeer.name, level = 2, playerSkin = 1, maxHP = 140, maxMP = 12, mp = 12, rnd = .5f };
                // The leading byte tags the message: 0 is battle info and 2 is an action, the same
                // tags Print decodes from the outbox.
                TestPeer.Receive(new byte[] { 0 }.Concat(info.serialize()).ToArray());
                break;
            case "attack" when w.Length > 2:
                // The type defaults to 0 (hit) when it is left out.
                var hit = new BattleAction { selfName = TestPeer.name, pd = int.Parse(w[2]), type = w.Length > 3 ? int.Parse(w[3]) : 0, mp = 1 };
                TestPeer.Receive(new byte[] { 2 }.Concat(hit.serialize()).ToArray());
                break;
            case "pass": TestPeer.Receive(new byte[] { 2 }.Concat(new BattleAction { pass = true }.serialize()).ToArray()); break;
            case "leave": TestPeer.Leave(); break;
            case "invite" when w.Length > 2: TestPeer.Invite(string.Join(" ", w.Skip(2))); break;
            // The exception reaches Main and is printed as an error.
            default: throw new ArgumentException("unknown opponent command: " + w[1]);
        }
    }

    // Every active Text whose text (or place) changed since it was last printed, and what the game sent the opponent.
    static void Print()
    {
        GameScene.NameItems();
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            // Newlines are escaped so each Text stays on one line, and the path is part of the
            // line, so a moved Text prints again.
            string line = Engine.PathOf(t.gameObject) + ": " + t.text.Replace("\n", "\\n");
            if (shown.TryGetValue(t, out var last) ? line == last : t.text == "") continue;
            shown[t] = line;
            Console.WriteLine(line);
        }
        for (; seen < TestPeer.outbox.Count; seen++)
        {
            var m = TestPeer.outbox[seen];
            var body = m.Skip(1).ToArray();
            // Tag 0 is decoded as battle info; every other tag is decoded as a BattleAction.
            if (m[0] == 0)
            {
                var i = BattleEntityInfo.deserialize(body);
                Console.WriteLine("opponent got: start " + i.playerName + " lv" + i.level + " hp " + i.maxHP);
            }
            else
            {
                var a = BattleAction.deserialize(body);
                Console.WriteLine("opponent got: " + (a.pass ? "pass" : "action " + a.selfName + " " + a.effectName + " damage " + a.pd + " type " + a.type));
            }
        }
    }
}
