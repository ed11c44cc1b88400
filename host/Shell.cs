/*
 * Splits each input line into a command word and its arguments, then carries it out on Engine and
 * the scene's objects: stepping frames, sending messages, pressing Escape, clicking buttons,
 * pausing, or printing the state of an object or of the game. Execute's result tells Program
 * whether to keep reading lines.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The host's commands, one a line: what a player does to the device, and what it shows.</summary>
public static class Shell
{
    public const string Usage = "commands: frames N | hold N | send OBJECT METHOD [ARG] | key Escape | click OBJECT | pause | resume | show OBJECT | state | quit";

    /// <summary>Runs one command; false when the game is over (quit).</summary>
    public static bool Execute(string line)
    {
        // The line splits into at most four parts, so a send argument keeps its spaces: "send Ball
        // Move a b" gives words[3] = "a b".
        string[] words = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
        int count;
        string command = words.Length > 0 ? words[0] : string.Empty;
        // name is everything after the command word, so click and show accept object names that
        // contain spaces.
        string name = line.Trim().Substring(command.Length).Trim();
        if ((command == "frames" || command == "hold") && words.Length == 2 && int.TryParse(words[1], out count))
        {
            // held is true only for the frames of a hold command and is reset right after them.
            Engine.held = command == "hold";
            Engine.Step(count);
            Engine.held = false;
        }
        else if (command == "send" && words.Length >= 3)
        {
            GameObject target = GameObject.Find(words[1]);
            // GameObject.Find returns only active objects, so an inactive object is reported as
            // missing.
            if (target == null) Engine.Print("no active object " + words[1]);
            else target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
        }
        else if (command == "key" && words.Length == 2 && words[1] == "Escape")
        {
            Engine.PressKey(KeyCode.Escape);
            // One frame is stepped so that scripts see the key press during it.
            Engine.Step(1);
        }
        else if (command == "click" && name != string.Empty)
        {
            GameObject target = GameObject.Find(name);
            Button button = target == null ? null : target.GetComponent<Button>();
            if (button == null) Engine.Print("no active button " + name);
            else button.onClick.Invoke();
        }
        else if (command == "pause" || command == "resume") Engine.Pause(command == "pause");
        else if (command == "show" && name != string.Empty) Engine.Print(Show(name));
        else if (command == "state") Engine.Print(State());
        else if (command == "quit") return false;
        else if (command != string.Empty) Engine.Print(Usage);
        // The loop also ends when a script asked the engine to quit during this command.
        return !Engine.quitRequested;
    }

    public static string Show(string name)
    {
        GameObject go = null;
        // This keeps the first object with the name, since go ?? candidate never replaces an
        // earlier match.
        foreach (GameObject candidate in Engine.Objects()) if (candidate.name == name) go = go ?? candidate;
        if (go == null) return name + " not found";
        Vector3 pos = go.transform.position;
        // Positions print in invariant culture with at most one decimal: x 12.34 prints as 12.3,
        // and y 5 prints as 5.
        string line = string.Format(CultureInfo.InvariantCulture, "{0} active={1} pos=({2:0.#}, {3:0.#})", name, go.activeInHierarchy, pos.x, pos.y);
        Text text = go.GetComponent<Text>();
        // Newlines are escaped so each object's report stays on one output line.
        if (text != null) line += " text=\"" + text.text.Replace("\n", "\\n") + "\"";
        Image image = go.GetComponent<Image>();
        if (image != null) line += " image=" + image.enabled + " sprite=" + (image.sprite == null ? "none" : image.sprite.name);
        Canvas canvas = go.GetComponent<Canvas>();
        if (canvas != null) line += " canvas=" + canvas.enabled;
        return line;
    }

    public static string State()
    {
        // Sound reads "on" for any volume above zero, which is what SoundsManagerScript's
        // EnableSound and DisableSound set.
        return string.Format(CultureInfo.InvariantCulture, "state scene={0} time={1:0.00} levelReached={2} mode={3} highScore={4} sound={5}",
            Engine.activeScene, Time.time, AdjustaballPrefs.getLevelReached(), Modes.name(), AdjustaballPrefs.getHighScore(),
            AudioListener.volume > 0 ? "on" : "off");
    }
}
