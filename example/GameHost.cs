// The host: plays Unity's part for the game's scripts. It builds the prefabs and scenes in code
// (Scenes.cs), runs the frames and turns commands into taps and drags. The console (Program.cs) and
// the tests drive this same class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class GameHost
{
    public const float FrameTime = 1f / 30f;
    public const float SecondsAfterCommand = 2f;

    Vector3 mMouse;

    /// <summary>A fresh world on the prefs file at that path; Home is loaded and its first 2 s run.</summary>
    public GameHost(string prefsPath, TextWriter output)
    {
        Engine.Out = output;
        Engine.Reset(prefsPath);
        buildPrefabs();
        SceneManager.AddScene("Home", buildHome);
        SceneManager.AddScene("Characters", buildCharacters);
        SceneManager.AddScene("Bullets", buildBullets);
        SceneManager.AddScene("Gun", buildGun);
        SceneManager.LoadScene("Home");
        frame(false, false, false);
        Frames(SecondsAfterCommand);
    }

    public void Frames(float seconds)
    {
        for (float t = 0; t < seconds - FrameTime * 0.5f; t += FrameTime)
            frame(false, false, false);
    }

    void frame(bool down, bool held, bool up)
    {
        Input.Set(mMouse, down, held, up);
        Engine.Step(FrameTime);
    }

    /// <summary>Runs one console command, then 2 s of frames, and returns the screen.</summary>
    public string Command(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        string rest = string.Join(" ", words.Skip(1));
        float dx, dy, seconds;
        if (verb == "tap" && rest.Length > 0)
            Tap(rest);
        else if (verb == "drag" && words.Length >= 4 && number(words[words.Length - 2], out dx) && number(words[words.Length - 1], out dy))
            Drag(string.Join(" ", words.Skip(1).Take(words.Length - 3)), dx, dy);
        else if (verb == "wait" && words.Length == 2 && number(words[1], out seconds))
            Frames(seconds);
        else if (verb != "look")
            Engine.Out.WriteLine("commands: look | tap TEXT-or-NAME | drag TEXT-or-NAME DX DY | wait SECONDS | quit");
        Frames(SecondsAfterCommand);
        return Screen();
    }

    static bool number(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>Press and release on the visible label with that text, else on the named object's collider.</summary>
    public bool Tap(string what)
    {
        if (!find(what, out var point)) return false;
        mMouse = point;
        frame(true, true, false);
        frame(false, false, true);
        return true;
    }

    /// <summary>Press on it, move by dx, dy world units over a few frames, release.</summary>
    public bool Drag(string what, float dx, float dy)
    {
        if (!find(what, out var start)) return false;
        var camera = Camera.main;
        var from = camera.ScreenToWorldPoint(start);
        mMouse = start;
        frame(true, true, false);
        const int steps = 10;
        for (int i = 1; i <= steps; i++)
        {
            mMouse = camera.WorldToScreenPoint(new Vector3(from.x + dx * i / steps, from.y + dy * i / steps, 0));
            frame(false, true, false);
        }
        frame(false, false, true);
        return true;
    }

    bool find(string what, out Vector3 point)
    {
        var camera = Camera.main;
        var label = VisibleLabels().FirstOrDefault(l => string.Equals(show(l.text), what, StringComparison.OrdinalIgnoreCase));
        var collider = label != null ? null : Engine.Objects
            .Where(o => string.Equals(o.name, what, StringComparison.OrdinalIgnoreCase) && o.activeInHierarchy)
            .Select(o => o.GetComponent<BoxCollider>())
            .Where(c => c != null && inView(c.bounds.center)).OrderBy(c => c.bounds.min.z).FirstOrDefault();
        point = Vector3.zero;
        if (label == null && collider == null)
        {
            Engine.Out.WriteLine("There is no \"" + what + "\" on the screen.");
            return false;
        }
        point = camera.WorldToScreenPoint(label != null ? label.transform.position : collider.bounds.center);
        return true;
    }

    static bool inView(Vector3 p)
    {
        var camera = Camera.main;
        Vector3 min = camera.ViewportToWorldPoint(Vector3.zero), max = camera.ViewportToWorldPoint(Vector3.one);
        return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y;
    }

    static string show(string text) { return text.Replace("\n", " "); }

    /// <summary>Active labels with some alpha inside the camera's view, top to bottom, left to right.</summary>
    public static List<TextMesh> VisibleLabels()
    {
        return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<TextMesh>())
            .Where(t => t != null && t.color.a > 0 && t.text.Length > 0 && inView(t.transform.position))
            .OrderByDescending(t => Math.Round(t.transform.position.y * 4)).ThenBy(t => t.transform.position.x).ToList();
    }

    public static List<string> Labels() { return VisibleLabels().Select(t => show(t.text)).ToList(); }

    /// <summary>Active buttons inside the view whose sprite, if any, is not transparent.</summary>
    public static List<Button> VisibleButtons()
    {
        return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Button>())
            .Where(b => b != null && inView(b.GetComponent<BoxCollider>().bounds.center) &&
                (b.GetComponent<SpriteRenderer>() == null || b.GetComponent<SpriteRenderer>().color.a > 0))
            .ToList();
    }

    public static T Find<T>(string name = null) where T : class
    {
        return Engine.Objects.Where(o => name == null || o.name == name).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>The labels, a line for each row, then the buttons' names.</summary>
    public static string Screen()
    {
        var text = new StringBuilder("------------------------------------------------\n");
        float? rowY = null;
        foreach (var label in VisibleLabels())
        {
            float y = (float)Math.Round(label.transform.position.y * 4);
            text.Append(rowY == null ? "  " : rowY == y ? "   |   " : "\n  ");
            text.Append(show(label.text));
            rowY = y;
        }
        text.Append("\n  [buttons] ");
        text.Append(string.Join(", ", VisibleButtons().Select(b => b.gameObject.name + (b.enable ? "" : " (off)"))));
        return text.Append('\n').ToString();
    }
}
