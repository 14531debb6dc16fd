/*
 * Drives the example scene from text. Main builds a Scene, steps one frame so the shown behaviours
 * have run Start, prints the accepted commands with the bay names, then hands each input line to
 * Play until input ends. Play parses the line, takes a snapshot of the scene, performs the
 * matching UI action on the scene's components, and prints each snapshot entry that then differs.
 * A wait line instead steps the engine frame by frame and prints the changes after each frame, so
 * timed effects show at the simulated second they happen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene, runs a first frame, then plays each line of standard input as
/// one of the scene's UI events and prints what changed in the scene.
/// </summary>
public static class Host
{
    /// <summary>
    /// One simulated frame at 60 frames a second; wait turns its seconds into a count of these
    /// frames, and the tests also use it for their first frame.
    /// </summary>
    public const float FrameSeconds = 1f / 60f;

    public static void Main()
    {
        Scene scene = new Scene();
        // Runs Start on the behaviours of shown objects before any input is played, as the tests'
        // constructor also does.
        Engine.Step(FrameSeconds);
        Console.WriteLine("Lines: team NAME, character N, halloffame, point N, value BAY, slide BAY FRACTION, submit BAY, sure BAY, wait SECONDS (bays: "
                          + string.Join(", ", scene.bays.Keys) + ")");
        string line;
        while ((line = Console.ReadLine()) != null) Play(scene, line, Console.Out);
    }

    /// <summary>One typed line: the event it stands for, then the changes it made.</summary>
    public static void Play(Scene scene, string line, TextWriter output)
    {
        // Splits off the first word as the command and keeps the rest whole, so "team Red Sox"
        // names the team "Red Sox".
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        string argument = words.Length > 1 ? words[1].Trim() : "";
        // The argument is split again: its first word names the bay and its last word is the
        // number. So "slide plain 0.4" gives bay plain and 0.4, while "point 2" finds no bay and
        // gives 2. With no argument, LastOrDefault is null, TryParse fails and number stays 0.
        string[] bayAndValue = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        scene.bays.TryGetValue(bayAndValue.FirstOrDefault() ?? "", out BayManager bay);
        bool hasNumber = float.TryParse(bayAndValue.LastOrDefault(), NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        // Truncates toward zero, so "point 1.9" opens point 1; the range checks below guard each
        // array index.
        int index = (int)number;

        // Taken before the event so that PrintChanges reports only what this line changed.
        Dictionary<string, string> before = Snapshot();
        if (command == "team" && argument != "") scene.teamNameHolder.teamName = argument;
        else if (command == "character" && hasNumber && index >= 0 && index < scene.characterSelector.characters1.Length)
            scene.characterSelector.SetCharacter(index);
        else if (command == "halloffame") scene.hallOfFame.OpenCloseHallOfFame(scene.hallOfFamePanel);
        else if (command == "point" && hasNumber && index >= 1 && index <= scene.points.Count)
            scene.points[index - 1].OpenBox(scene.hints[index - 1]);
        else if (command == "value" && bay != null) scene.valuationSlider.showHideSlider(bay.valueSlider);
        else if (command == "slide" && bay != null && bayAndValue.Length == 2 && hasNumber)
        {
            // A hidden or locked slider takes no drag, as in the engine's UI.
            if (bay.valueSliderActual.activeInHierarchy && bay.valueSliderActual.GetComponent<Slider>().interactable) bay.AttributeBayValue(number);
            else output.WriteLine("  the slider of " + bayAndValue[0] + " is hidden or locked");
        }
        else if (command == "submit" && bay != null) Click(bay.submitOfferButton, bay.popAreYouSure, output);
        else if (command == "sure" && bay != null) Click(bay.areYouSureButton, scene.areYouSure[bayAndValue[0]], output);
        else if (command == "wait" && hasNumber && number >= 0)
        {
            // Rounds seconds to whole frames: wait 0.5 is 30 frames, and wait 1.43 is 85.8 and so
            // 86; wait 0 steps nothing and prints nothing.
            for (int frame = (int)Math.Round(number / FrameSeconds); frame > 0; frame--)
            {
                Engine.Step(FrameSeconds);
                Dictionary<string, string> now = Snapshot();
                // Compares with the previous frame, not with the start, so each change is printed
                // once, at the time it happened.
                PrintChanges(before, now, output);
                before = now;
            }
            // Returns here because every frame's changes have already been printed.
            return;
        }
        else
        {
            output.WriteLine("  unknown line: " + line);
            return;
        }
        PrintChanges(before, Snapshot(), output);
    }

    private static void Click(GameObject button, Action onClick, TextWriter output)
    {
        // A hidden button, or one under a hidden parent, takes no click, so submit needs the bay's
        // slider panel shown first.
        if (button.activeInHierarchy) onClick();
        else output.WriteLine("  " + button.path + " is not shown");
    }

    private static Dictionary<string, string> Snapshot()
    {
        Dictionary<string, string> state = new Dictionary<string, string>();
        foreach (GameObject gameObject in Engine.allObjects)
        {
            // Records activeSelf, so an object hidden only through a hidden parent still reads
            // shown.
            state[gameObject.path] = gameObject.activeSelf ? "shown" : "hidden";
            foreach (Component component in gameObject.allComponents)
            {
                if (component is Text text) state[gameObject.path + " text"] = "\"" + text.text + "\"";
                // Button and Slider write the same key; both report whether the control takes
                // input.
                if (component is Button button) state[gameObject.path + " interactable"] = button.interactable ? "yes" : "no";
                if (component is Slider slider) state[gameObject.path + " interactable"] = slider.interactable ? "yes" : "no";
                // Whole degrees, so that a turning model is reported now and then, not every frame.
                if (component is Transform transform) state[gameObject.path + " rotation"] = "y " + transform.eulerAngles.y.ToString("0") + "°";
            }
        }
        return state;
    }

    private static void PrintChanges(Dictionary<string, string> before, Dictionary<string, string> after, TextWriter output)
    {
        // Only keys of after are visited, so an entry that disappears is not reported. Each of
        // those keys must also be in before, or the indexer throws KeyNotFoundException.
        foreach (KeyValuePair<string, string> entry in after.Where(entry => before[entry.Key] != entry.Value))
            output.WriteLine("  " + Engine.time.ToString("0.00") + " s  " + entry.Key + ": " + entry.Value);
    }
}
