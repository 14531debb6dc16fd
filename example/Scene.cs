/*
 * Builds the game's object tree for the host and the tests. The constructor first resets the
 * engine, so the object list, clock and PlayerPrefs start empty. It then makes each object through
 * Make, which parents it, sets its shown state and only then adds a component, and it wires the
 * scripts' fields to those objects. Four bays come from AddBay; they share one totals counter, the
 * navigation, sub-total and final objects and the high-score poster. areYouSure maps each bay's
 * name to the method its are-you-sure button runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects and components of the game's scene and sets every public field that the
/// scripts read, as the editor's scene does. Bubbles, prompts, panels, the final UI and the bay
/// totals start hidden, as a player first sees the game.
/// </summary>
public class Scene
{
    public readonly TeamNameHolder teamNameHolder;
    public readonly CharacterSelector characterSelector;
    public readonly OpenHallOfFame hallOfFame;
    public readonly GameObject hallOfFamePanel;
    public readonly ConsiderationPointsCounter pointsCounter;
    public readonly List<ConsiderationPointsManager> points = new List<ConsiderationPointsManager>();
    /// <summary>
    /// One consideration point is built per hint, and the tests expect a point's box to show the
    /// hint of the same index.
    /// </summary>
    public readonly string[] hints =
    {
        "Straw, milling wheat and silage are valued by the unit: the bay's total is that price times the bales or tonnes in it.",
        "Each bay takes three offers: too low and the seller refuses, too high and the buyer walks away."
    };
    public readonly OpenCloseValuationSlider valuationSlider;
    public readonly TotalBayValueCounter totals;
    public readonly SQL_HighScores highScores;
    /// <summary>
    /// Keyed by the bay names that Host's commands take.
    /// </summary>
    public readonly Dictionary<string, BayManager> bays = new Dictionary<string, BayManager>();
    /// <summary>What each bay's are-you-sure button calls.</summary>
    public readonly Dictionary<string, Action> areYouSure = new Dictionary<string, Action>();

    /// <summary>
    /// Shared by every bay, so every bay acts on the same navigation, sub-total and final objects.
    /// </summary>
    private readonly GameObject navButtons, subTotalBackground, finalUI;
    private readonly Text subTotalText, chequeText, finalTotalText, plusMinusText;

    public Scene()
    {
        // Must come before any GameObject is made, because each new GameObject adds itself to the
        // engine's list that Reset clears; a second Scene therefore drops the first one's objects
        // from the engine.
        Engine.Reset();
        teamNameHolder = Make<TeamNameHolder>("team name");
        characterSelector = Make<CharacterSelector>("characters");
        // Three characters under the selector, and only character 0 is shown at first; Host's
        // character command checks its index against this array's length.
        characterSelector.characters1 = Enumerable.Range(0, 3).Select(n => Make("character " + n, characterSelector.gameObject, n == 0)).ToArray();
        // Each character gets its own turner, and the engine steps only shown objects, so only the
        // shown character turns.
        foreach (GameObject character in characterSelector.characters1) character.AddComponent<RotateThreeSixty>();
        characterSelector.readyButton = Make<Button>("ready", characterSelector.gameObject);
        // Ready starts locked; the tests expect it to unlock once a team name is set and a
        // character is picked.
        characterSelector.readyButton.interactable = false;
        characterSelector.teamNameHolder = teamNameHolder;

        hallOfFame = Make<OpenHallOfFame>("hall of fame button");
        hallOfFamePanel = Make("hall of fame", null, false);

        pointsCounter = Make<ConsiderationPointsCounter>("consideration points");
        // Points are numbered from 1, as Host's point command takes them.
        for (int n = 1; n <= hints.Length; n++)
        {
            ConsiderationPointsManager point = Make<ConsiderationPointsManager>("point " + n, pointsCounter.gameObject);
            // The box is a hidden sibling of its point under the counter, so hiding the point
            // leaves the box alone; its Text child takes the hint.
            point.notificationBox = Make("point " + n + " box", pointsCounter.gameObject, false);
            Make<Text>("text", point.notificationBox);
            point.glowBox = Make("glow", point.gameObject);
            point.considerationPointsCounter = pointsCounter;
            points.Add(point);
        }
        // Same order as points, so box n belongs to point n.
        pointsCounter.notificationBoxes = points.Select(point => point.notificationBox).ToArray();

        valuationSlider = Make<OpenCloseValuationSlider>("valuation");
        valuationSlider.charSpeech = Make("character speech", valuationSlider.gameObject);
        valuationSlider.doneButton = Make("done", valuationSlider.gameObject);
        // The value button hides and shows these, which are the points' own objects.
        valuationSlider.notificationButtons = points.Select(point => point.gameObject).ToArray();

        totals = Make<TotalBayValueCounter>("bay totals");
        navButtons = Make("navigation");
        // The sub-total and final objects start hidden and have no parent.
        subTotalBackground = Make("sub total", null, false);
        subTotalText = Make<Text>("text", subTotalBackground);
        finalUI = Make("final", null, false);
        chequeText = Make<Text>("cheque", finalUI);
        finalTotalText = Make<Text>("final total", finalUI);
        plusMinusText = Make<Text>("plus minus", finalUI);
        highScores = Make<SQL_HighScores>("high scores");
        highScores.teamNameHolder = teamNameHolder;

        // In AddBay's order the four numbers are topValue, bottomValueAccepted, topValueAccepted
        // and perfectValue. Each bay's are-you-sure button calls a different submit method.
        areYouSure["plain"] = AddBay("plain", 2000, 700, 900, 800).SubmitOfferAndWait;
        areYouSure["straw"] = AddBay("straw", 100, 40, 60, 50).SubmitOfferAndWaitStraw;
        areYouSure["wheat"] = AddBay("wheat", 300, 180, 220, 200).SubmitOfferAndWaitMillingWheat;
        areYouSure["silage"] = AddBay("silage", 60, 25, 35, 30).SubmitOfferAndWaitSileage;
    }

    private BayManager AddBay(string name, float topValue, float bottomValueAccepted, float topValueAccepted, float perfectValue)
    {
        BayManager bay = Make<BayManager>(name);
        bay.topValue = topValue;
        bay.bottomValueAccepted = bottomValueAccepted;
        bay.topValueAccepted = topValueAccepted;
        bay.perfectValue = perfectValue;
        // Matches the four AddBay calls in the constructor; the tests expect the fourth valued bay
        // to show the final UI.
        bay.totalNumberOfBays = 4;
        bay.notifierTextOptionsBuyer = new string[0];

        // The panel starts hidden and holds the slider, the confirm, submit and are-you-sure
        // controls and the value and countdown texts, so none of them takes a click until the
        // value command shows it.
        bay.valueSlider = Make("slider panel", bay.gameObject, false);
        bay.valueSliderActual = Make<Slider>("slider", bay.valueSlider).gameObject;
        bay.confirmButton = Make<Button>("confirm", bay.valueSlider);
        bay.submitOfferButton = Make("submit offer", bay.valueSlider);
        // The tests expect submit to show this and hide the submit button.
        bay.areYouSureButton = Make("are you sure", bay.valueSlider, false);
        bay.valueText = Make<Text>("value", bay.valueSlider);
        bay.bayCountdownText = Make<Text>("countdown", bay.valueSlider, false);
        bay.bayTotalImage = Make("bay total", bay.gameObject, false);
        bay.bayFinalValue = Make<Text>("text", bay.bayTotalImage);
        bay.bayItemCostText = Make<Text>("cost", bay.gameObject);
        // Each bubble carries its own DelayedCloseMe, and both start hidden.
        bay.buyerSpeechBubble = Make<DelayedCloseMe>("buyer bubble", bay.gameObject, false).gameObject;
        bay.sellerSpeechBubble = Make<DelayedCloseMe>("seller bubble", bay.gameObject, false).gameObject;

        // The object is handed over, not the component; the one shared component lives on it.
        bay.TotalBayCounterObject = totals.gameObject;
        bay.navButtons = navButtons;
        bay.totalAttributedValueBG = subTotalBackground;
        bay.totalAttributedValueText = subTotalText;
        bay.finalUI = finalUI;
        bay.chequeText = chequeText;
        bay.finalAttributedValueText = finalTotalText;
        bay.finalAttributedValueTextPlusMinus = plusMinusText;
        bay.highScoreManager = highScores;
        bays[name] = bay;
        return bay;
    }

    /// <summary>
    /// Sets the parent before the shown state, so a hidden child of a shown parent reads hidden
    /// from the start.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, bool shown = true)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent?.transform);
        gameObject.SetActive(shown);
        return gameObject;
    }

    /// <summary>
    /// The component is added after SetActive, so an object made hidden gets no OnEnable until it
    /// is first shown with its parents.
    /// </summary>
    private static T Make<T>(string name, GameObject parent = null, bool shown = true) where T : Component, new() =>
        Make(name, parent, shown).AddComponent<T>();
}
