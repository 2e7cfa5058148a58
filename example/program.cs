/*
 * Runs the game without a window from a script. Main parses an optional WIDTHxHEIGHT argument,
 * loads the scene once, then hands each input line to run. run turns a verb and its numeric
 * arguments into input state and a fixed number of engine frames. It then appends status, which
 * reads counts from the scripts' static lists and from live objects. status empties the recorded
 * sounds, so each reply lists only the sounds played since the previous one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's start: loads the scene at the screen size given as WIDTHxHEIGHT (1200x640 by default),
/// then reads the player's commands from standard input, one a line, and prints what the game did.
/// </summary>
public static class program {

    const string commands = "wait S, press X Y, move X Y, release, credits, new, look";

    static int Main(string[] args) {
        int width = 1200, height = 640;
        // Without an argument the default size is parsed like a given one. "800x600" splits into
        // two parts, while "800", "800x" and "800x600x2" give one part, an empty second part, or
        // three parts, and all of these fail the check below.
        string[] size = args.Length > 0 ? args[0].Split('x') : new[] { "1200", "640" };
        // A second argument, a part that is not a number, or a size of zero or below prints usage
        // to stderr and exits with code 2 before the scene is loaded.
        if (args.Length > 1 || size.Length != 2 || !int.TryParse(size[0], out width) || !int.TryParse(size[1], out height) || width <= 0 || height <= 0) {
            Console.Error.WriteLine("usage: example [WIDTHxHEIGHT] < commands (" + commands + ")");
            return 2;
        }
        scene.load(width, height);
        string line;
        // Reads until end of input; a blank line yields null and prints nothing.
        while ((line = Console.ReadLine()) != null) {
            string answer = run(line);
            if (answer != null) Console.WriteLine(answer);
        }
        return 0;
    }

    /// <summary>
    /// Carries out one command and returns what it prints: the status line, after what look shows.
    /// </summary>
    public static string run(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return null;
        // Every word after the verb must parse as an invariant-culture number, so "1,5" becomes
        // NaN and rejects the whole line, while "1e-1" is read as 0.1.
        double[] numbers = words.Skip(1).Select(w => double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out double n) ? n : double.NaN).ToArray();
        if (numbers.Any(double.IsNaN)) return "unknown command: " + line.Trim() + " (" + commands + ")";
        string seen = "";
        // The key joins the verb with the argument count, so "move 3 4" matches "move 2", while
        // "wait" with no number becomes "wait 0" and falls to default.
        switch (words[0] + " " + numbers.Length) {
            case "wait 1":
                // Seconds become whole frames, rounded to the nearest. If deltaTime were 0.02,
                // wait 1 would run 50 frames and wait 0.005 none; zero or negative waits run no
                // frames.
                for (long frame = (long)Math.Round(numbers[0] / Time.deltaTime); frame > 0; frame--) Engine.Frame();
                break;
            case "press 2":
            case "move 2":
                // The target is in world units and is turned into screen pixels through the main
                // camera; Engine's mouse step turns it back to find the collider under the
                // pointer.
                Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3((float)numbers[0], (float)numbers[1], 0));
                // press sets the button, and move leaves it as it was, so a move after a press
                // drags with the button held. A press while the button is already held sends no
                // second OnMouseDown.
                Engine.button |= words[0] == "press";
                Engine.Frame();
                break;
            case "release 0":
                // The frame lets the mouse step send OnMouseUp to the object that got the press.
                Engine.button = false;
                Engine.Frame();
                break;
            case "credits 0":
            case "new 0":
                // The panel counts as shown only while "show" is the last trigger set on its
                // animator. Otherwise the reply is this message alone, with no frame run and no
                // status.
                if (scene.game_end.lastTrigger != "show") return "the end panel is hidden: there is no " + (words[0] == "new" ? "NEW GAME" : "CREDITS") + " button to press";
                if (words[0] == "credits") scene.level.show_credits(); else scene.level.play_again();
                Engine.Frame();
                break;
            case "look 0":
                seen = look();
                break;
            default:
                return "unknown command: " + line.Trim() + " (" + commands + ")";
        }
        return seen + status();
    }

    static string status() {
        // An active end_text means the game-over text is up; otherwise the panel is reported as
        // showing credits.
        string panel = scene.game_end.lastTrigger != "show" ? "hidden"
            : "shown, " + (scene.end_text.activeSelf ? "end text" : "credits") + ", \"" + scene.score_text.text + "\"";
        string sounds = Engine.sounds.Count == 0 ? "none"
            : string.Join(", ", Engine.sounds.GroupBy(s => s).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key));
        Engine.sounds.Clear();
        // t is the game clock that each Frame advances, not wall time. FindObjectsOfType sees only
        // objects active in the hierarchy, so the inactive prefabs are not counted.
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:0.00} stage=\"{1}\" red={2} green={3} snowballs={4} corpses={5} score={6} panel: {7}; sounds: {8}",
            Time.realtimeSinceStartup, scene.stage_text.text, level_controller.redboy.Count, level_controller.greenboy.Count,
            UnityEngine.Object.FindObjectsOfType<snowball>().Length,
            UnityEngine.Object.FindObjectsOfType<greenboy_corpse>().Length + UnityEngine.Object.FindObjectsOfType<redboy_corpse>().Length,
            level_controller.score, panel, sounds);
    }

    // Each thrower, snowball and corpse with its team and place, then the power bar as last drawn.
    static string look() {
        List<string> lines = new List<string>();
        lines.AddRange(level_controller.redboy.Select(t => "red thrower at " + place(t)));
        lines.AddRange(level_controller.greenboy.Select(t => "green thrower at " + place(t)));
        lines.AddRange(UnityEngine.Object.FindObjectsOfType<snowball>().Select(s =>
            s.team + " snowball at " + place(s.transform) + string.Format(CultureInfo.InvariantCulture, ", force {0:0.00}", s.force)));
        lines.AddRange(UnityEngine.Object.FindObjectsOfType<redboy_corpse>().Select(c => "red corpse at " + place(c.transform)));
        lines.AddRange(UnityEngine.Object.FindObjectsOfType<greenboy_corpse>().Select(c => "green corpse at " + place(c.transform)));
        // Boxes exist only if some OnGUI drew them in the last frame. Their green values are
        // listed in the order GUI.Box was called.
        if (Engine.boxes.Count > 0) {
            lines.Add("power bar: " + Engine.boxes.Count + " boxes, green from bottom to top "
                + string.Join(" ", Engine.boxes.Select(b => b.color.g.ToString("0.000", CultureInfo.InvariantCulture))));
        }
        return string.Concat(lines.Select(l => "  " + l + "\n"));
    }

    static string place(Transform t) {
        // Two decimals in the invariant culture: (1.234, -2) prints "(1.23, -2.00)".
        return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", t.position.x, t.position.y);
    }
}
