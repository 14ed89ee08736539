/*
 * Drives the game from a script of text lines, as a player would. Do parses one line and calls
 * Tap, Touch, Swipe, Key or Wait. Each of these feeds simulated input and advances frames through
 * Engine.Step or Engine.Run, then returns. Do then echoes the line with the current AnimState and
 * any note. Because every action returns only after its frames have run, the next line always sees
 * the result of the one before. Look and Tap read the same GameScene: its ui animator and the
 * panels listed by its animatorPart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's actions, one a line: tap NAME, touch left|right, swipe left|right, key NAME,
/// wait SECONDS, look, quit. Each runs the frames it takes.
/// </summary>
public class Player
{
    /// <summary>
    /// The scene whose UI, input module and animator part every action reads or drives.
    /// </summary>
    readonly GameScene scene;

    public Player(GameScene scene)
    {
        this.scene = scene;
    }

    public AnimationState AnimState
    {
        // Casts the integer animator parameter to AnimationState; UIAnimatorPart turns the same
        // integer into shown panels at frame end.
        get { return (AnimationState)scene.ui.animator.GetInteger(UIController.AnimStateKey); }
    }

    /// <summary>
    /// Taps the shown UI object of that name; false when none is shown. It is pressed in one frame
    /// and released in the next; one more frame follows, in which a panel that it showed starts.
    /// </summary>
    public bool Tap(string name)
    {
        // The search starts at the welcome panel's parent, so the welcome panel, its siblings and
        // everything active below them can be found.
        GameObject go = FindShown(scene.ui.welcomePanel.transform.parent, name);
        if (go == null)
        {
            return false;
        }
        scene.inputModule.Tap(go);
        Engine.Step();
        Engine.Step();
        // Without this frame, a panel enabled at the end of the release frame would not yet have
        // run a frame when Look or the next action reads it.
        Engine.Step();
        return true;
    }

    /// <summary>A tap on the left or right half of the screen.</summary>
    public void Touch(bool right)
    {
        // Quarter or three-quarter width at mid height; on a 1080x1920 screen, a right touch lands
        // at (810, 960).
        Input.Press(new Vector2(Screen.width * (right ? 0.75f : 0.25f), Screen.height * 0.5f));
        Engine.Step();
        // Press and release fall in separate frames, so each is seen in a frame of its own.
        Input.Release();
        Engine.Step();
    }

    public void Swipe(bool right)
    {
        Vector2 start = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        Input.Press(start);
        Engine.Step();
        // A 200-pixel horizontal drag from the centre, spread over three frames: press, move,
        // release.
        Input.Move(start + new Vector2(right ? 200f : -200f, 0f));
        Engine.Step();
        Input.Release();
        Engine.Step();
    }

    public void Key(KeyCode key)
    {
        // Only a press is sent and one frame is run; this method sends no release.
        Input.PressKey(key);
        Engine.Step();
    }

    public void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    /// <summary>The AnimState, then each shown panel with the texts it shows.</summary>
    public string Look()
    {
        StringBuilder look = new StringBuilder("AnimState: " + AnimState);
        foreach (GameObject panel in scene.animatorPart.Panels)
        {
            if (panel.activeSelf)
            {
                List<string> texts = new List<string>();
                CollectTexts(panel.transform, texts);
                look.Append("\n  " + panel.name + ": " + string.Join(" | ", texts));
            }
        }
        return look.ToString();
    }

    /// <summary>Runs one line; false once the player quits.</summary>
    public bool Do(string line, TextWriter output)
    {
        // Splits into at most two parts, so "tap Play Button" gives "tap" and "Play Button", and
        // names may contain spaces.
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            // A blank line runs nothing and echoes nothing.
            return true;
        }
        string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
        string note = null;
        // Action words match case-sensitively, so "Tap" falls to default.
        switch (words[0])
        {
            case "tap":
                if (!Tap(argument)) note = "nothing named " + argument + " is shown";
                break;
            case "touch":
            case "swipe":
                if (argument != "left" && argument != "right")
                {
                    note = words[0] + " takes left or right";
                }
                else if (words[0] == "touch")
                {
                    Touch(argument == "right");
                }
                else
                {
                    Swipe(argument == "right");
                }
                break;
            case "key":
                KeyCode key;
                // Enum.TryParse is case-sensitive here, and it also accepts numeric strings such
                // as "32".
                if (Enum.TryParse(argument, out key)) Key(key);
                else note = "no key named " + argument;
                break;
            case "wait":
                float seconds;
                // Invariant culture means "0.5" parses the same on every locale; negatives are
                // rejected, and so is NaN, since NaN >= 0 is false.
                if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0) Wait(seconds);
                else note = "wait takes a number of seconds";
                break;
            case "look":
                // look and quit echo their own line and return early, without the AnimState
                // suffix.
                output.WriteLine("> look");
                output.WriteLine(Look());
                return true;
            case "quit":
                output.WriteLine("> quit");
                Application.Quit();
                return false;
            default:
                note = "unknown action (tap NAME, touch left|right, swipe left|right, key NAME, wait SECONDS, look, quit)";
                break;
        }
        // The state is read after the action's frames, e.g. "> swipe up [Welcome] (swipe takes
        // left or right)".
        output.WriteLine("> " + line.Trim() + " [" + AnimState + "]" + (note != null ? " (" + note + ")" : string.Empty));
        // A quit requested during the action's frames also ends the script.
        return !Engine.QuitRequested;
    }

    static GameObject FindShown(Transform parent, string name)
    {
        // Depth-first in child order; an inactive child hides its whole subtree, the parent itself
        // is never matched, and the first match wins among duplicate names.
        foreach (Transform child in parent)
        {
            if (!child.gameObject.activeSelf) continue;
            if (child.name == name) return child.gameObject;
            GameObject found = FindShown(child, name);
            if (found != null) return found;
        }
        return null;
    }

    static void CollectTexts(Transform parent, List<string> texts)
    {
        // Pre-order: the object's own Text, then its TextMesh, then those of its active children;
        // empty strings are skipped.
        Text text = parent.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text)) texts.Add(text.text);
        TextMesh textMesh = parent.GetComponent<TextMesh>();
        if (textMesh != null && !string.IsNullOrEmpty(textMesh.text)) texts.Add(textMesh.text);
        foreach (Transform child in parent)
        {
            if (child.gameObject.activeSelf) CollectTexts(child, texts);
        }
    }
}
