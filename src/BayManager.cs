/*
 * Runs one bay's offer round in a valuation game. AttributeBayValue turns a value into itemValue.
 * A SubmitOfferAndWait method starts a five-second countdown that locks the input, and the
 * matching SubmitValuationAndFreezeSlider method then grades the offer against bottomValueAccepted
 * and topValueAccepted. The four variants scale itemValue by 1, 10, 150 or 250 for the display,
 * the banked total and the perfect-value total. Totals and the count of settled bays accumulate on
 * the TotalBayValueCounter component, not on this class. An accepted offer, or running out of
 * bayLives, counts the bay; when the count reaches totalNumberOfBays, WaitToPopEnd shows the final
 * UI and posts the score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BayManager : MonoBehaviour
{
    /// <summary>
    /// Set true only when a game ends, then written to PlayerPrefs under "HasPlayedOnce" as 1.
    /// </summary>
    private bool hasPlayedOnce;
    /// <summary>
    /// Holds the latest verdict string: "Ok!", "Too Low!" or "Too High!".
    /// </summary>
    private string notifierText;

    /// <summary>
    /// Hidden once the bay is settled, either by an accepted offer or, for the last bay, by running
    /// out of lives.
    /// </summary>
    public GameObject valueSlider;

    /// <summary>
    /// Only its length is used here, as the exclusive upper bound of a random index drawn on each
    /// submission.
    /// </summary>
    public string[] notifierTextOptionsBuyer;
    /// <summary>
    /// Compared for equality with the counter's baysValuated after each counted bay; reaching it
    /// opens the end screen.
    /// </summary>
    public int totalNumberOfBays;
    public GameObject finalUI;

    /// <summary>
    /// Must carry a Slider component. Its interactable flag is turned off for the countdown and
    /// back on after a missed offer with lives left.
    /// </summary>
    public GameObject valueSliderActual;
    public Button confirmButton;
    public Text bayItemCostText;

    public GameObject navButtons;

    int i;

    public GameObject bayTotalImage;
    /// <summary>
    /// Copy of the counter's totalBayValue, refreshed by the CheckValue methods on acceptance and
    /// by WaitToPopEnd. Its integer part is the posted score.
    /// </summary>
    private float totalAttributedValue;
    /// <summary>
    /// Scale from the value passed to AttributeBayValue to itemValue: 0.5 with a topValue of 2000
    /// gives 1000.
    /// </summary>
    public float topValue;

    /// <summary>
    /// Acceptance window, in unscaled units before any 10, 150 or 250 multiplier. The rounded
    /// itemValue must be at least bottomValueAccepted, and the unrounded itemValue at most
    /// topValueAccepted.
    /// </summary>
    public float topValueAccepted;
    public float bottomValueAccepted;

    /// <summary>
    /// Unscaled ideal price for this bay. On settlement it is scaled like itemValue and added to
    /// totalPerfectValue, which the plus/minus text is measured against.
    /// </summary>
    public float perfectValue;
    /// <summary>
    /// Current offer in unscaled units, set only by AttributeBayValue. Every check and display
    /// reads it rather than the slider.
    /// </summary>
    private float itemValue;

    public GameObject sellerSpeechBubble;
    public GameObject buyerSpeechBubble;

    public Text bayFinalValue;
    public Text valueText;
    public Text totalAttributedValueText;
    public Text finalAttributedValueText;
    public Text finalAttributedValueTextPlusMinus;
    public Text chequeText;
    public GameObject totalAttributedValueBG;

    public GameObject TotalBayCounterObject;
    private TotalBayValueCounter totalBayValueCounter;
    /// <summary>
    /// Missed offers allowed on this bay. Each Too Low or Too High costs one, and at zero the bay
    /// is counted without any value banked.
    /// </summary>
    public int bayLives = 3;
    public GameObject plusIcon;

    public int margin;

    public GameObject areYouSureButton;
    public GameObject submitOfferButton;

    public Text distanceFromPerfectText;

    public Text poundSignText;
    public Text bayCountdownText;
    /// <summary>
    /// Guards against overlapping countdowns. It is set when a countdown coroutine begins and
    /// cleared after its submission runs, so presses in between do nothing.
    /// </summary>
    public bool countdownStarted = false;
    public SQL_HighScores highScoreManager;

    private void Start()
    {
        // Cached once. Every check and submission reads and writes totals through this component,
        // so it must exist before the first offer.
        totalBayValueCounter = TotalBayCounterObject.GetComponent<TotalBayValueCounter>();
    }

    public void AttributeBayValue(float bayValue)
    {
        // With a topValue of 2000, a bayValue of 0.37 gives 740 and the text "£740". The "n0"
        // format rounds to whole pounds and groups thousands by the current culture, so 1234.6
        // shows as "£1,235" in an English culture.
        itemValue = bayValue * topValue;
        valueText.text = "£" + itemValue.ToString("n0");
    }

    private void UpdateTextObjects()
    {
    }

    private void UpdateBayTotal()
    {
        // Shows the unscaled itemValue on the bay total image; the three versions below differ
        // only in the multiplier.
        bayFinalValue.text = "£" + itemValue.ToString("n0");
        bayTotalImage.SetActive(true);
    }

    private void UpdateBayTotalWheat()
    {
        // Multiplies by 150: an itemValue of 12.4 shows as "£1,860".
        bayFinalValue.text = "£" + (itemValue * 150f).ToString("n0");
        bayTotalImage.SetActive(true);
    }

    private void UpdateBayTotalStraw()
    {
        // Multiplies by 10: an itemValue of 37.26 gives 372.6, which shows as "£373".
        bayFinalValue.text = "£" + (itemValue * 10f).ToString("n0");
        bayTotalImage.SetActive(true);
    }

    private void UpdateBayTotalSileage()
    {
        // Multiplies by 250: an itemValue of 8 shows as "£2,000".
        bayFinalValue.text = "£" + (itemValue * 250f).ToString("n0");
        bayTotalImage.SetActive(true);
    }

    public void CheckValue(float currentSelectedValue)
    {
        // On acceptance, itemValue is added to the counter's totalBayValue and both the sub-total
        // and final texts show the new sum. For example, 3,000 already banked plus 740 shows "Sub
        // Total: £3,740".
        if (currentSelectedValue >= bottomValueAccepted && itemValue <= topValueAccepted)
        {
            UpdateBayTotal();
            totalBayValueCounter.totalBayValue = totalBayValueCounter.totalBayValue + itemValue;
            totalAttributedValue = totalBayValueCounter.totalBayValue;
            totalAttributedValueText.text = "Sub Total: £" + totalAttributedValue.ToString("n0");
            finalAttributedValueText.text = "£" + totalAttributedValue.ToString("n0");
            totalAttributedValueBG.SetActive(true);
            notifierText = "Ok!";
        }
        else if (currentSelectedValue <= bottomValueAccepted)
        {
            // Reached when the offer is under the floor. It is also reached when the offer equals
            // the floor with itemValue above topValueAccepted, because equality with an in-range
            // ceiling is taken by the first branch.
            notifierText = "Too Low!";
        }
        else
        {
            // What remains is an offer above the floor with itemValue over topValueAccepted.
            print("Too High");
            notifierText = "Too High!";
        }
    }

    private void selectBuyerSellerSadHappy(int choiceInt)
    {
        if (choiceInt == 0)
        {
        }

        if (choiceInt == 1)
        {
        }
    }

    public void popAreYouSure()
    {
        // Swaps the submit button for a confirmation button. The submission methods hide the
        // confirmation again, and a missed offer with lives left brings submit back.
        areYouSureButton.SetActive(true);
        submitOfferButton.SetActive(false);
    }

    public void SubmitOfferAndWait()
    {
        // Ignored while a countdown is running. The countdown text is shown here and hidden by the
        // coroutine when it ends.
        if (!countdownStarted)
        {
            StartCoroutine(WaitToCheckOfferValiditiy(3f));
            bayCountdownText.gameObject.SetActive(true);
        }
    }

    public void SubmitOfferAndWaitStraw()
    {
        // Same guard, starting the straw countdown, which settles through
        // SubmitValuationAndFreezeSliderStraw.
        if (!countdownStarted)
        {
            StartCoroutine(WaitToCheckOfferValiditiyStraw(3f));
            bayCountdownText.gameObject.SetActive(true);
        }
    }

    public void SubmitOfferAndWaitMillingWheat()
    {
        // Same guard, starting the milling wheat countdown, which settles at ×150.
        if (!countdownStarted)
        {
            StartCoroutine(WaitToCheckOfferValiditiyMillingWheat(3f));
            bayCountdownText.gameObject.SetActive(true);
        }
    }

    public void SubmitOfferAndWaitSileage()
    {
        // Same guard, starting the sileage countdown, which settles at ×250.
        if (!countdownStarted)
        {
            StartCoroutine(WaitToCheckOfferValiditiySileage(3f));
            bayCountdownText.gameObject.SetActive(true);
        }
    }

    public IEnumerator WaitToCheckOfferValiditiy(float waitTime)
    {
        // Locks the slider, the confirm button and navigation so the offer cannot be moved or left
        // during the countdown.
        countdownStarted = true;
        valueSliderActual.GetComponent<Slider>().interactable = false;
        confirmButton.interactable = false;
        navButtons.SetActive(false);
        // Counts from 5 down to 1, one step per real second, for five seconds in all.
        // WaitForSecondsRealtime ignores Time.timeScale, so the count still runs when timeScale is
        // 0.
        bayCountdownText.text = "5";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "4";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "3";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "2";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "1";
        yield return new WaitForSecondsRealtime(1f);
        // The flag is cleared only after the submission has run, so the submission cannot be
        // started twice. If the object is disabled mid-count, the coroutine stops and the flag
        // stays set.
        bayCountdownText.gameObject.SetActive(false);
        SubmitValuationAndFreezeSlider();
        countdownStarted = false;
    }

    public IEnumerator WaitToCheckOfferValiditiyStraw(float waitTime)
    {
        // Same locked five-second countdown, ending in the straw settlement at ×10.
        countdownStarted = true;
        valueSliderActual.GetComponent<Slider>().interactable = false;
        confirmButton.interactable = false;
        navButtons.SetActive(false);
        bayCountdownText.text = "5";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "4";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "3";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "2";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "1";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.gameObject.SetActive(false);
        SubmitValuationAndFreezeSliderStraw();
        countdownStarted = false;
    }

    public IEnumerator WaitToCheckOfferValiditiyMillingWheat(float waitTime)
    {
        // Same locked five-second countdown, ending in the milling wheat settlement at ×150.
        countdownStarted = true;
        valueSliderActual.GetComponent<Slider>().interactable = false;
        confirmButton.interactable = false;
        navButtons.SetActive(false);
        bayCountdownText.text = "5";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "4";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "3";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "2";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "1";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.gameObject.SetActive(false);
        SubmitValuationAndFreezeSliderMillingWheat();
        countdownStarted = false;
    }

    public IEnumerator WaitToCheckOfferValiditiySileage(float waitTime)
    {
        // Same locked five-second countdown, ending in the sileage settlement at ×250.
        countdownStarted = true;
        valueSliderActual.GetComponent<Slider>().interactable = false;
        confirmButton.interactable = false;
        navButtons.SetActive(false);
        bayCountdownText.text = "5";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "4";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "3";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "2";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.text = "1";
        yield return new WaitForSecondsRealtime(1f);
        bayCountdownText.gameObject.SetActive(false);
        SubmitValuationAndFreezeSliderSileage();
        countdownStarted = false;
    }

    public void HideAllGameUI()
    {
        // Hides the running sub-total and navigation; WaitToPopEnd calls this before showing the
        // final UI.
        totalAttributedValueBG.gameObject.SetActive(false);
        totalAttributedValueText.gameObject.SetActive(false);
        navButtons.SetActive(false);
    }

    public void SubmitValuationAndFreezeSlider()
    {
        // Settles the bay with the same three outcomes as CheckValue. The confirmation button is
        // hidden first so it cannot be pressed again.
        areYouSureButton.SetActive(false);
        int rand = Random.Range(0, notifierTextOptionsBuyer.Length);
        // Mathf.Round sends halves to the even integer, so 1234.5 becomes 1234 and 1235.5 becomes
        // 1236.
        float roundedSliderValue = Mathf.Round(itemValue);
        // Must run before the branch below, because it banks this bay and refreshes
        // totalAttributedValue, which the plus/minus text then reads. It repeats the same test, so
        // both take the same branch.
        CheckValue(roundedSliderValue);

        if (roundedSliderValue >= bottomValueAccepted && itemValue <= topValueAccepted)
        //Buyer Happy
        {
            notifierText = "Ok!";
            UpdateBayTotal();
            valueSlider.SetActive(false);
            // Plus/minus is the whole-game attributed total minus the whole-game perfect total. So
            // 5,200 against 5,000 shows "200", and 4,700 shows "-300".
            totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue;
            finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
            // Counts the bay and brings navButtons back so the player can move to another bay.
            totalBayValueCounter.baysValuated++;
            bayItemCostText.text = "£" + itemValue.ToString("n0");
            navButtons.SetActive(true);

            // On the last bay the count is pushed one past totalNumberOfBays. Because the count
            // only grows, no later settlement can match this equality again, and the end screen
            // opens.
            if (totalBayValueCounter.baysValuated == totalNumberOfBays)
            {
                UpdateBayTotal();
                valueSlider.SetActive(false);
                finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                totalBayValueCounter.baysValuated += 1;
                bayItemCostText.text = "£" + itemValue.ToString("n0");

                WaitToPopEnd();
            }
        }
        //Buyer Sad
        else if (roundedSliderValue <= bottomValueAccepted)
        {
            // The seller's bubble replaces the buyer's, and one life is spent.
            notifierText = "Too Low!";
            buyerSpeechBubble.SetActive(false);
        sellerSpeechBubble.SetActive(true);
            bayLives = bayLives - 1;
            // With lives left, the controls locked by the countdown are unlocked and the submit
            // button returns, so the player can offer again on the same bay.
            if (bayLives > 0)
            {
                valueSliderActual.GetComponent<Slider>().interactable = true;
                confirmButton.interactable = true;
                submitOfferButton.SetActive(true);
            }
            else if (bayLives <= 0)
            {
                // Out of lives, the bay counts as settled but nothing was banked. perfectValue is
                // added to totalPerfectValue only if this was the last bay.
                Debug.Log("OUT OF LIVES");
                totalBayValueCounter.baysValuated++;
                navButtons.SetActive(true);
                if (totalBayValueCounter.baysValuated == totalNumberOfBays)
                {
                    UpdateBayTotal();
                    valueSlider.SetActive(false);
                    totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue;
                    finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                    totalBayValueCounter.baysValuated += 1;
                    bayItemCostText.text = "£" + itemValue.ToString("n0");

                    WaitToPopEnd();
                }
            }
        }
        //Buyer Cross
        else
        {
            // Only the buyer's bubble is switched on; the seller's bubble is left as it was.
            notifierText = "Too High!";
            buyerSpeechBubble.SetActive(true);
            bayLives = bayLives - 1;
            if (bayLives > 0)
            {
                valueSliderActual.GetComponent<Slider>().interactable = true;
                confirmButton.interactable = true;
                submitOfferButton.SetActive(true);
            }
            else if (bayLives <= 0)
            {
                // Same out-of-lives handling as in the Too Low branch.
                Debug.Log("OUT OF LIVES");
                totalBayValueCounter.baysValuated++;
                navButtons.SetActive(true);
                if (totalBayValueCounter.baysValuated == totalNumberOfBays)
                {
                    UpdateBayTotal();
                    valueSlider.SetActive(false);
                    totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue;
                    finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                    totalBayValueCounter.baysValuated += 1;
                    bayItemCostText.text = "£" + itemValue.ToString("n0");

                    WaitToPopEnd();
                }
            }
        }
    }

    private IEnumerator WaitToReEnableBidProcess()
    {
        yield return new WaitForSeconds(6f);
    }

    public void SubmitValuationAndFreezeSliderMillingWheat()
    {
        // Same flow as SubmitValuationAndFreezeSlider. Here CheckValueWheat banks itemValue × 150,
        // and perfectValue is scaled by 150 too, keeping the plus/minus text in the same units.
        areYouSureButton.SetActive(false);
        int rand = Random.Range(0, notifierTextOptionsBuyer.Length);
        float roundedSliderValue = Mathf.Round(itemValue);
        CheckValueWheat(roundedSliderValue);

        if (roundedSliderValue >= bottomValueAccepted && itemValue <= topValueAccepted)
        //Buyer Happy
        {
            notifierText = "Ok!";
            // CheckValueWheat wrote the unscaled figure to bayFinalValue; this call replaces it
            // with the ×150 figure.
            UpdateBayTotalWheat();
            valueSlider.SetActive(false);
            // A perfectValue of 12 adds 1,800 to totalPerfectValue.
            totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue * 150f;
            finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
            totalBayValueCounter.baysValuated++;
            bayItemCostText.text = "£" + (itemValue * 150f).ToString("n0");
            navButtons.SetActive(true);

            if (totalBayValueCounter.baysValuated == totalNumberOfBays)
            {
                UpdateBayTotalWheat();
                valueSlider.SetActive(false);
                finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                totalBayValueCounter.baysValuated++;
                bayItemCostText.text = "£" + (itemValue * 150f).ToString("n0");

                WaitToPopEnd();
            }
        }
        //Buyer Sad
        else if (roundedSliderValue <= bottomValueAccepted)
        {
            notifierText = "Too Low!";
            buyerSpeechBubble.SetActive(false);
        sellerSpeechBubble.SetActive(true);
            bayLives = bayLives - 1;
            if (bayLives > 0)
            {
                valueSliderActual.GetComponent<Slider>().interactable = true;
                confirmButton.interactable = true;
                submitOfferButton.SetActive(true);
            }
            else if (bayLives <= 0)
            {
                Debug.Log("OUT OF LIVES");
                totalBayValueCounter.baysValuated++;
                navButtons.SetActive(true);
                if (totalBayValueCounter.baysValuated == totalNumberOfBays)
                {
                    UpdateBayTotalWheat();
                    valueSlider.SetActive(false);
                    totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue * 150f;
                    finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                    totalBayValueCounter.baysValuated++;
                    // When lives run out, the last bay's cost line shows "£0", because no offer
                    // was banked.
                    bayItemCostText.text = "£" + 0.ToString("n0");

                    WaitToPopEnd();
                }
            }
        }
        //Buyer Cross
        else
        {
            notifierText = "Too High!";
            buyerSpeechBubble.SetActive(true);
            bayLives = bayLives - 1;
            if (bayLives > 0)
            {
                valueSliderActual.GetComponent<Slider>().interactable = true;
                confirmButton.interactable = true;
                submitOfferButton.SetActive(true);
            }
            else if (bayLives <= 0)
            {
                Debug.Log("OUT OF LIVES");
                totalBayValueCounter.baysValuated++;
                navButtons.SetActive(true);
                if (totalBayValueCounter.baysValuated == totalNumberOfBays)
                {
                    UpdateBayTotalWheat();
                    valueSlider.SetActive(false);
                    totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue * 150f;
                    finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                    totalBayValueCounter.baysValuated++;
                    bayItemCostText.text = "£" + 0.ToString("n0");

                    WaitToPopEnd();
                }
            }
        }
    }

    public void CheckValueWheat(float currentSelectedValue)
    {
        // Same test as CheckValue. On acceptance it banks itemValue × 150, so an itemValue of 20
        // adds 3,000, while the bay total image briefly gets the unscaled figure.
        if (currentSelectedValue >= bottomValueAccepted && itemValue <= topValueAccepted)
        {
            UpdateBayTotal();
            totalBayValueCounter.totalBayValue = totalBayValueCounter.totalBayValue + (itemValue * 150f);
            totalAttributedValue = totalBayValueCounter.totalBayValue;
            totalAttributedValueText.text = "Sub Total: £" + totalAttributedValue.ToString("n0");
            finalAttributedValueText.text = "£" + totalAttributedValue.ToString("n0");
            totalAttributedValueBG.SetActive(true);
            notifierText = "Ok!";
        }
        else if (currentSelectedValue <= bottomValueAccepted)
        {
            notifierText = "Too Low!";
        }
        else
        {
            notifierText = "Too High!";
        }
    }

    public void SubmitValuationAndFreezeSliderStraw()
    {
        // Straw version of the same flow, applying ×10 to the banked total, the perfect total and
        // the displayed cost.
        areYouSureButton.SetActive(false);
        int rand = Random.Range(0, notifierTextOptionsBuyer.Length);
        float roundedSliderValue = Mathf.Round(itemValue);
        CheckValueStraw(roundedSliderValue);

        if (roundedSliderValue >= bottomValueAccepted && itemValue <= topValueAccepted)
        //Buyer Happy
        {
            notifierText = "Ok!";
            UpdateBayTotalStraw();
            // A perfectValue of 40 adds 400 to totalPerfectValue.
            totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue * 10f;
            finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
            totalBayValueCounter.baysValuated++;
            bayItemCostText.text = "£" + (itemValue * 10f).ToString("n0");
            valueSlider.SetActive(false);
            navButtons.SetActive(true);

            if (totalBayValueCounter.baysValuated == totalNumberOfBays)
            {
                UpdateBayTotalStraw();
                finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                totalBayValueCounter.baysValuated++;
                bayItemCostText.text = "£" + (itemValue * 10f).ToString("n0");

                valueSlider.SetActive(false);
                WaitToPopEnd();
            }
        }
        //Buyer Sad
        else if (roundedSliderValue <= bottomValueAccepted)
        {
            notifierText = "Too Low!";
            buyerSpeechBubble.SetActive(false);
        sellerSpeechBubble.SetActive(true);
            bayLives = bayLives - 1;
            if (bayLives > 0)
            {
                valueSliderActual.GetComponent<Slider>().interactable = true;
                confirmButton.interactable = true;
                submitOfferButton.SetActive(true);
            }
            else if (bayLives <= 0)
            {
                Debug.Log("OUT OF LIVES");
                totalBayValueCounter.baysValuated++;
                navButtons.SetActive(true);
                if (totalBayValueCounter.baysValuated == totalNumberOfBays)
                {
                    UpdateBayTotalStraw();
                    totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue * 10f;
                    finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                    totalBayValueCounter.baysValuated++;
                    bayItemCostText.text = "£" + 0.ToString("n0");

                    valueSlider.SetActive(false);
                    WaitToPopEnd();
                }
            }
        }
        //Buyer Cross
        else
        {
            notifierText = "Too High!";
            buyerSpeechBubble.SetActive(true);
            bayLives = bayLives - 1;
            if (bayLives > 0)
            {
                valueSliderActual.GetComponent<Slider>().interactable = true;
                confirmButton.interactable = true;
                submitOfferButton.SetActive(true);
            }
            else if (bayLives <= 0)
            {
                Debug.Log("OUT OF LIVES");
                totalBayValueCounter.baysValuated++;
                navButtons.SetActive(true);
                if (totalBayValueCounter.baysValuated == totalNumberOfBays)
                {
                    UpdateBayTotalStraw();
                    totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue * 10f;
                    finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                    totalBayValueCounter.baysValuated++;
                    bayItemCostText.text = "£" + 0.ToString("n0");

                    valueSlider.SetActive(false);
                    WaitToPopEnd();
                }
            }
        }
    }

    public void WaitToPopEnd()
    {
        // Runs at once, with no delay. It re-reads the banked total so the cheque matches the
        // counter, hides the in-game UI and both bubbles, shows finalUI, then posts the score.
        totalAttributedValue = totalBayValueCounter.totalBayValue;
        chequeText.text = "£" + totalAttributedValue.ToString("n0");
        HideAllGameUI();
        sellerSpeechBubble.SetActive(false);
        buyerSpeechBubble.SetActive(false);
        navButtons.SetActive(false);
        finalUI.SetActive(true);
        SaveGameOverStuffForOnline();
    }

    /// <summary>
    /// Tests the rounded value passed in against the lower bound and itemValue against the upper,
    /// as the caller does. Example: an itemValue of 99.6 becomes 100 and is accepted with a
    /// bottomValueAccepted of 100.
    /// </summary>
    public void CheckValueStraw(float currentSelectedValue)
    {
        if (currentSelectedValue >= bottomValueAccepted && itemValue <= topValueAccepted)
        {
            // Banks itemValue × 10, so 37.26 adds 372.6. The texts round this to "£373", but the
            // stored total keeps the fraction.
            UpdateBayTotalStraw();
            totalBayValueCounter.totalBayValue = totalBayValueCounter.totalBayValue + (itemValue * 10f);
            totalAttributedValue = totalBayValueCounter.totalBayValue;
            totalAttributedValueText.text = "Sub Total: £" + totalAttributedValue.ToString("n0");
            finalAttributedValueText.text = "£" + totalAttributedValue.ToString("n0");
            totalAttributedValueBG.SetActive(true);
            notifierText = "Ok!";
        }
        else if (currentSelectedValue <= bottomValueAccepted)
        {
            notifierText = "Too Low!";
        }
        else
        {
            notifierText = "Too High!";
        }
    }

    public void SubmitValuationAndFreezeSliderSileage()
    {
        // Sileage version of the same flow, applying ×250 to the banked total, the perfect total
        // and the displayed cost.
        areYouSureButton.SetActive(false);
        int rand = Random.Range(0, notifierTextOptionsBuyer.Length);
        float roundedSliderValue = Mathf.Round(itemValue);
        CheckValueSileage(roundedSliderValue);

        if (roundedSliderValue >= bottomValueAccepted && itemValue <= topValueAccepted)
        //Buyer Happy
        {
            notifierText = "Ok!";
            UpdateBayTotalSileage();
            valueSlider.SetActive(false);
            // A perfectValue of 8 adds 2,000 to totalPerfectValue.
            totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue * 250f;
            finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
            totalBayValueCounter.baysValuated++;
            bayItemCostText.text = "£" + (itemValue * 250f).ToString("n0");
            navButtons.SetActive(true);

            if (totalBayValueCounter.baysValuated == totalNumberOfBays)
            {
                UpdateBayTotalSileage();
                valueSlider.SetActive(false);
                finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                totalBayValueCounter.baysValuated++;
                bayItemCostText.text = "£" + (itemValue * 250f).ToString("n0");

                WaitToPopEnd();
            }
        }
        //Buyer Sad
        else if (roundedSliderValue <= bottomValueAccepted)
        {
            notifierText = "Too Low!";
            buyerSpeechBubble.SetActive(false);
        sellerSpeechBubble.SetActive(true);
            bayLives = bayLives - 1;
            if (bayLives > 0)
            {
                valueSliderActual.GetComponent<Slider>().interactable = true;
                confirmButton.interactable = true;
                submitOfferButton.SetActive(true);
            }
            else if (bayLives <= 0)
            {
                Debug.Log("OUT OF LIVES");
                totalBayValueCounter.baysValuated++;
                navButtons.SetActive(true);
                if (totalBayValueCounter.baysValuated == totalNumberOfBays)
                {
                    UpdateBayTotalSileage();
                    valueSlider.SetActive(false);
                    totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue * 250f;
                    finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                    totalBayValueCounter.baysValuated++;
                    bayItemCostText.text = "£" + 0.ToString("n0");

                    WaitToPopEnd();
                }
            }
        }
        //Buyer Cross
        else
        {
            notifierText = "Too High!";
            buyerSpeechBubble.SetActive(true);
            bayLives = bayLives - 1;
            if (bayLives > 0)
            {
                valueSliderActual.GetComponent<Slider>().interactable = true;
                confirmButton.interactable = true;
                submitOfferButton.SetActive(true);
            }
            else if (bayLives <= 0)
            {
                Debug.Log("OUT OF LIVES");
                totalBayValueCounter.baysValuated++;
                navButtons.SetActive(true);
                if (totalBayValueCounter.baysValuated == totalNumberOfBays)
                {
                    UpdateBayTotalSileage();
                    valueSlider.SetActive(false);
                    totalBayValueCounter.totalPerfectValue = totalBayValueCounter.totalPerfectValue + perfectValue * 250f;
                    finalAttributedValueTextPlusMinus.text = (totalAttributedValue - totalBayValueCounter.totalPerfectValue).ToString("n0");
                    totalBayValueCounter.baysValuated++;
                    bayItemCostText.text = "£" + 0.ToString("n0");

                    WaitToPopEnd();
                }
            }
        }
    }

    public void CheckValueSileage(float currentSelectedValue)
    {
        // Same test as CheckValue. On acceptance it banks itemValue × 250, so 8 adds 2,000 to
        // totalBayValue.
        if (currentSelectedValue >= bottomValueAccepted && itemValue <= topValueAccepted)
        {
            UpdateBayTotalSileage();
            totalBayValueCounter.totalBayValue = totalBayValueCounter.totalBayValue + (itemValue * 250f);
            totalAttributedValue = totalBayValueCounter.totalBayValue;
            totalAttributedValueText.text = "Sub Total: £" + totalAttributedValue.ToString("n0");
            finalAttributedValueText.text = "£" + totalAttributedValue.ToString("n0");
            totalAttributedValueBG.SetActive(true);
            notifierText = "Ok!";
        }
        else if (currentSelectedValue <= bottomValueAccepted)
        {
            notifierText = "Too Low!";
        }
        else
        {
            notifierText = "Too High!";
        }
    }

    private void SaveGameOverStuffForOnline()
    {
        // The cast to int drops the fraction, so a total of 12,345.9 is posted as 12345.
        highScoreManager.PostScoresToServer((int)totalAttributedValue);
        hasPlayedOnce = true;
        // Stored as an int, with 1 for true, because PlayerPrefs has no bool type.
        PlayerPrefs.SetInt("HasPlayedOnce", (hasPlayedOnce ? 1 : 0));
    }

    public IEnumerator CloseSpeech(float waitTime)
    {
        // Waits in scaled time, unlike the countdown, so a timeScale of 0 holds the bubbles open.
        // Both bubbles are then hidden together.
        yield return new WaitForSeconds(waitTime);
        buyerSpeechBubble.SetActive(false);
        sellerSpeechBubble.SetActive(false);
    }
}
