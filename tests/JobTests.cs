/*
 * Checks the game's scripts through the example scene. Each test drives the scene with the same
 * text lines that Host takes, then asserts on the objects' shown state, their texts and the shared
 * totals. The constructor runs the first frame, and waits advance the engine's simulated clock
 * frame by frame, so countdowns and bubbles can be checked at exact seconds. Offer bundles the
 * four steps of one offer. The final-sale test also reads the posted score back from the database
 * at the scene's connection string.
 */
using System;
using System.IO;
using System.Linq;
using MySqlConnector;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game, through the example's scene and the engine stand-in's frames, the
/// player's input played as the host plays it; then the branches that the jobs rest on.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from a fresh Scene and,
    /// through its Engine.Reset, an empty clock and PlayerPrefs.
    /// </summary>
    private readonly Scene scene = new Scene();

    /// <summary>
    /// One frame before any input, as in Host.Main, so Start has run on the shown behaviours.
    /// </summary>
    public JobTests() => Engine.Step(Host.FrameSeconds);

    private void Play(params string[] lines)
    {
        // Host's messages are discarded; the tests read the scene's fields instead.
        foreach (string line in lines) Host.Play(scene, line, TextWriter.Null);
    }

    /// <summary>
    /// Slides, submits and confirms, then waits 5 s, the countdown's full length in the test below,
    /// so the offer's outcome is settled before the next step.
    /// </summary>
    private void Offer(string bay, string fraction) => Play("slide " + bay + " " + fraction, "submit " + bay, "sure " + bay, "wait 5");

    /// <summary>
    /// Both the slider and the confirm button must take input for a bay to count as open.
    /// </summary>
    private static bool Interactable(BayManager bay) => bay.valueSliderActual.GetComponent<Slider>().interactable && bay.confirmButton.interactable;

    [Fact]
    public void PickingACharacterShowsOnlyItAndUnlocksReadyOnceTheTeamIsNamed()
    {
        // No team name yet, so the pick changes the shown character but Ready stays locked.
        Play("character 2");
        Assert.Equal(new[] { false, false, true }, scene.characterSelector.characters1.Select(c => c.activeSelf));
        Assert.False(scene.characterSelector.readyButton.interactable);

        // With a name set, a new pick both swaps the character and unlocks Ready.
        Play("team Reds", "character 1");
        Assert.Equal(new[] { false, true, false }, scene.characterSelector.characters1.Select(c => c.activeSelf));
        Assert.True(scene.characterSelector.readyButton.interactable);
    }

    [Fact]
    public void TheHallOfFameButtonFlipsThePanel()
    {
        Play("halloffame");
        Assert.True(scene.hallOfFamePanel.activeSelf);
        Play("halloffame");
        Assert.False(scene.hallOfFamePanel.activeSelf);
    }

    [Fact]
    public void AConsiderationPointEarnsOnePointOnItsFirstOpenThenToggles()
    {
        GameObject first = scene.points[0].notificationBox, second = scene.points[1].notificationBox;
        Play("point 1");
        Assert.True(first.activeSelf);
        // The box's first Text, found depth first, carries the hint of the same index.
        Assert.Equal(scene.hints[0], first.GetComponentInChildren<Text>().text);
        Assert.False(scene.points[0].glowBox.activeSelf);
        Assert.Equal(1, scene.pointsCounter.currentPoints);

        Play("point 2");
        Assert.False(first.activeSelf);
        Assert.True(second.activeSelf);
        Assert.Equal(2, scene.pointsCounter.currentPoints);

        // Opening an open point hides it, and reopening it adds no second point.
        Play("point 2");
        Assert.False(second.activeSelf);
        Play("point 2");
        Assert.True(second.activeSelf);
        Assert.Equal(2, scene.pointsCounter.currentPoints);
    }

    [Fact]
    public void TheValueButtonFlipsTheSliderAndTheNotificationButtons()
    {
        BayManager plain = scene.bays["plain"];
        // The first press shows plain's slider panel and hides the character's speech and every
        // notification button; the second press reverses the panel and the buttons.
        Play("value plain");
        Assert.False(scene.valuationSlider.charSpeech.activeSelf);
        Assert.True(plain.valueSlider.activeSelf);
        Assert.All(scene.valuationSlider.notificationButtons, button => Assert.False(button.activeSelf));

        Play("value plain");
        Assert.False(plain.valueSlider.activeSelf);
        Assert.All(scene.valuationSlider.notificationButtons, button => Assert.True(button.activeSelf));
    }

    [Fact]
    public void MovingTheSliderShowsTheScaledValue()
    {
        // 0.4 of plain's top value 2000 is 800, shown as £800.
        Play("value plain", "slide plain 0.4");
        Assert.Equal("£800", scene.bays["plain"].valueText.text);
    }

    [Fact]
    public void SubmittingAnOfferAsksAreYouSure()
    {
        BayManager plain = scene.bays["plain"];
        // The value command comes first because the submit button sits in the hidden slider panel,
        // and Host's Click ignores hidden buttons.
        Play("value plain", "submit plain");
        Assert.True(plain.areYouSureButton.activeSelf);
        Assert.False(plain.submitOfferButton.activeSelf);
    }

    [Fact]
    public void AnAcceptedOfferCountsDownFiveSecondsWithTheControlsLocked()
    {
        BayManager plain = scene.bays["plain"];
        Play("value plain", "slide plain 0.4", "submit plain", "sure plain");
        Assert.Equal("5", plain.bayCountdownText.text);
        Assert.True(plain.bayCountdownText.gameObject.activeSelf);
        Assert.False(Interactable(plain));
        Assert.False(plain.navButtons.activeSelf);

        // Two half-second waits make 60 frames, one second in all, with a second sure press
        // between them; by then the count has gone from 5 to 4.
        Play("wait 0.5", "sure plain", "wait 0.5");
        Assert.Equal("4", plain.bayCountdownText.text);
        foreach (string count in new[] { "3", "2", "1" })
        {
            Play("wait 1");
            Assert.Equal(count, plain.bayCountdownText.text);
        }
        // At 5 s the countdown hides and the 800 shows in the bay's figure and the shared
        // sub-total.
        Play("wait 1");
        Assert.False(plain.bayCountdownText.gameObject.activeSelf);
        Assert.Equal("£800", plain.bayFinalValue.text);
        Assert.True(plain.bayTotalImage.activeSelf);
        Assert.Equal("Sub Total: £800", plain.totalAttributedValueText.text);
        Assert.True(plain.navButtons.activeSelf);

        // The second press started no countdown of its own: nothing more is added later.
        Play("wait 1");
        Assert.Equal(800f, scene.totals.totalBayValue);
        Assert.Equal(1, scene.totals.baysValuated);
    }

    [Fact]
    public void TooLowAndTooHighCostALifeAndTheLastLifeValuesTheBayForNothing()
    {
        BayManager plain = scene.bays["plain"];
        Play("value plain");
        // 0.3 of 2000 is 600, under plain's bottom accepted 700: the seller refuses, a life goes
        // and the bay stays open.
        Offer("plain", "0.3");
        Assert.True(plain.sellerSpeechBubble.activeSelf);
        Assert.False(plain.buyerSpeechBubble.activeSelf);
        Assert.Equal(2, plain.bayLives);
        Assert.True(Interactable(plain));
        Assert.True(plain.submitOfferButton.activeSelf);

        // 0.5 gives 1000, over the top accepted 900: the buyer walks away, another life goes and
        // nothing is counted yet.
        Offer("plain", "0.5");
        Assert.True(plain.buyerSpeechBubble.activeSelf);
        Assert.Equal(1, plain.bayLives);
        Assert.True(Interactable(plain));
        Assert.Equal(0, scene.totals.baysValuated);

        // On the last life the bay locks and counts as valued, adding 0 to the total.
        Offer("plain", "0.3");
        Assert.Equal(0, plain.bayLives);
        Assert.False(Interactable(plain));
        Assert.True(plain.navButtons.activeSelf);
        Assert.Equal(1, scene.totals.baysValuated);
        Assert.Equal(0f, scene.totals.totalBayValue);
    }

    [Fact]
    public void AStrawOfferThatRoundsDownOntoTheTopIsTooHighAndAddsNothing()
    {
        Play("value straw");
        // 0.604 of straw's top 100 is about 60.4; per the test's name it rounds down to 60,
        // straw's top accepted value, and the test expects that to count as too high.
        Offer("straw", "0.604");
        Assert.True(scene.bays["straw"].buyerSpeechBubble.activeSelf);
        Assert.Equal(0f, scene.totals.totalBayValue);
    }

    [Theory]
    [InlineData("straw", "0.5", "£500")]
    [InlineData("wheat", "0.6666667", "£30,000")]
    [InlineData("silage", "0.5", "£7,500")]
    [InlineData("silage", "0.41", "£6,150")]
    public void ScaledLotsAddTheirScaledAmounts(string bayName, string fraction, string amount)
    {
        // The expected amounts are the slider value times a per-bay count. Straw: 0.5 × 100 = 50,
        // shown as £500. Wheat: 0.6666667 × 300 ≈ 200, shown as £30,000. Silage: 0.5 × 60 = 30,
        // shown as £7,500. With 0.41, silage gets 24.6, just under its bottom accepted 25, yet the
        // test still expects 24.6 × 250 = £6,150.
        BayManager bay = scene.bays[bayName];
        Play("value " + bayName);
        Offer(bayName, fraction);
        Assert.Equal(amount, bay.bayFinalValue.text);
        Assert.Equal(amount, bay.bayItemCostText.text);
        Assert.Equal("Sub Total: " + amount, bay.totalAttributedValueText.text);
    }

    [Theory]
    [InlineData("0.4", "£38,800", "0")]
    [InlineData("0.45", "£38,900", "100")]
    public void TheLastBayEndsTheSaleWithTheChequeAndPostsTheScore(string plainFraction, string cheque, string plusMinus)
    {
        // A fresh GUID makes the name unique, so the query below finds this run's row and no
        // earlier one; the test needs a database reachable at the scene's connection string.
        string team = "Reds " + Guid.NewGuid();
        Play("team " + team);
        // Straw, wheat and silage get their perfect values of 50, 200 and 30, so only plain
        // varies. 0.4 gives plain's perfect 800, for a cheque of 800 + 500 + 30,000 + 7,500 =
        // £38,800 and a plus-minus of 0. 0.45 gives 900, for £38,900 and 100.
        foreach ((string bay, string fraction) in new[] { ("plain", plainFraction), ("straw", "0.5"), ("wheat", "0.6666667"), ("silage", "0.5") })
        {
            Play("value " + bay);
            Offer(bay, fraction);
        }

        BayManager last = scene.bays["silage"];
        Assert.True(last.finalUI.activeSelf);
        Assert.Equal(cheque, last.chequeText.text);
        Assert.Equal(plusMinus, last.finalAttributedValueTextPlusMinus.text);
        Assert.False(last.totalAttributedValueBG.activeSelf);
        Assert.False(last.totalAttributedValueText.gameObject.activeSelf);
        Assert.False(last.navButtons.activeSelf);
        // The stub's PlayerPrefs keeps this in memory and Engine.Reset clears it, so only this
        // test's sale can have set it.
        Assert.Equal(1, PlayerPrefs.GetInt("HasPlayedOnce"));

        using MySqlConnection connection = new MySqlConnection(scene.highScores.connectionString);
        connection.Open();
        using MySqlCommand command = new MySqlCommand("SELECT score FROM high_scores WHERE team_name = @team", connection);
        command.Parameters.AddWithValue("@team", team);
        // The cheque text without the £ and the commas, 38800 or 38900, must equal the score
        // stored for the team.
        Assert.Equal(int.Parse(cheque.Trim('£').Replace(",", "")), Convert.ToInt32(command.ExecuteScalar()));
    }

    [Fact]
    public void ASpeechBubbleHides1Point43SecondsAfterEachShowing()
    {
        GameObject bubble = scene.bays["plain"].sellerSpeechBubble;
        // Shown directly, without Host, so the bubble's DelayedCloseMe gets OnEnable at once.
        bubble.SetActive(true);
        Play("wait 1");
        // Hiding stops its coroutines and showing runs OnEnable again, so the delay restarts at 1
        // s.
        bubble.SetActive(false);
        bubble.SetActive(true);
        Play("wait 1");
        Assert.True(bubble.activeSelf);
        // 1.45 s after the second showing, past 1.43 s, the bubble is hidden; at 1 s after it,
        // though 2 s after the first showing, it was still shown.
        Play("wait 0.45");
        Assert.False(bubble.activeSelf);
    }

    [Fact]
    public void TheShownCharacterTurnsAboutYEveryFrame()
    {
        Play("character 1");
        float hiddenBefore = scene.characterSelector.characters1[0].transform.eulerAngles.y;
        Play("wait 1");
        // 60 frames give 0.36 degrees, which is 0.006 per frame.
        Assert.Equal(0.36f, scene.characterSelector.characters1[1].transform.eulerAngles.y, 3);
        // The engine's frames skip the hidden character, so it does not turn.
        Assert.Equal(hiddenBefore, scene.characterSelector.characters1[0].transform.eulerAngles.y);
    }

    [Fact]
    public void CloseSpeechHidesBothBubblesOnceTheWaitHasPassed()
    {
        BayManager plain = scene.bays["plain"];
        plain.buyerSpeechBubble.SetActive(true);
        plain.sellerSpeechBubble.SetActive(true);
        // Started directly on the bay. StartCoroutine runs it to its first yield at once, and the
        // test expects both bubbles to be hidden between 0.4 s and 0.6 s, well before their own
        // 1.43 s close.
        plain.StartCoroutine(plain.CloseSpeech(0.5f));
        Play("wait 0.4");
        Assert.True(plain.buyerSpeechBubble.activeSelf && plain.sellerSpeechBubble.activeSelf);
        Play("wait 0.2");
        Assert.False(plain.buyerSpeechBubble.activeSelf || plain.sellerSpeechBubble.activeSelf);
    }
}
