using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The fill tweens from the current amount to minVal over a time proportional to the fill, and
/// reaching minVal fires OnProgressBarEmpty.
/// </summary>
public class KTProgressBar : MonoBehaviour
{
    public delegate void KTProgressBarEmptyDelegate();
    public event KTProgressBarEmptyDelegate OnProgressBarEmpty;

    public Image filledImage;

    public float minVal = 0.05f;

    private Color greenColor = Color.green;
    private Color blueColor = new Color(65f / 255f, 137f / 255f, 200f / 255f);
    private Color redColor = Color.red;

    private Color lastSavedColor;

    private float maxDuration;
    private System.Action OnResumeAction;
    private bool isPaused;

    /// <summary>
    /// Runs by name from Invoke after a timed Pause; it replays any tween restart queued while
    /// paused.
    /// </summary>
    private void Resume()
    {
        filledImage.DOPlay();
        filledImage.color = lastSavedColor;

        if (OnResumeAction != null)
        {
            OnResumeAction();
            OnResumeAction = null;
        }

        isPaused = false;
    }

    private float UpdateFillAmount(float amount)
    {
        filledImage.DOKill();

        // Seconds are turned into a fill fraction: with a 50 s maximum, +5 s adds 0.1 to the fill.
        var progressPercentage = amount / maxDuration;
        var newAmount = progressPercentage + filledImage.fillAmount;

        // Colour steps back up as the fill rises: red becomes blue at 0.25, and red or blue becomes
        // green at 0.75.
        if (newAmount >= 0.75f && (filledImage.color == blueColor || filledImage.color == redColor))
        {
            filledImage.color = greenColor;
        }
        else if (newAmount >= 0.25f && filledImage.color == redColor)
        {
            filledImage.color = blueColor;
        }

        // The new tween time is the fill, capped at 1, times the maximum, so 0.6 with a 50 s maximum
        // gives 30 s.
        var animDur = Mathf.Min(newAmount, 1f) * maxDuration;

        // During a timed pause the restart is queued for Resume, so the tween does not run while
        // the bar is white.
        if (!isPaused)
        {
            PlayTween(minVal, animDur);
        }
        else
        {
            // add remaining anim time to action
            OnResumeAction += () =>
            {
                PlayTween(minVal, animDur);
            };
        }

        return newAmount;
    }

    private void PlayTween(float targetVal, float duration)
    {
        // Only the latest restart runs, also when several were queued during a timed pause.
        filledImage.DOKill();

        // Colour steps down as the fill drops: green to blue under 0.75, blue to red under 0.25.
        filledImage.DOFillAmount(targetVal, duration).OnUpdate(() =>
            {
                var currentFillAmount = filledImage.fillAmount;

                if (currentFillAmount < 0.75f && filledImage.color == greenColor)
                {
                    filledImage.color = blueColor;
                }
                else if (currentFillAmount < 0.25f && filledImage.color == blueColor)
                {
                    filledImage.color = redColor;
                }
            }).SetEase(Ease.Linear).OnComplete(() =>
            {
                if (OnProgressBarEmpty != null)
                {
                    OnProgressBarEmpty();
                }
            });
    }

    public void Init(float maxDuration)
    {
        this.maxDuration = maxDuration;
        filledImage.color = Color.green;

        PlayTween(minVal, maxDuration);
    }

    /// <summary>
    /// The bar turns white while paused, and its colour is saved so Resume can restore it. A Pause
    /// during a timed pause keeps the saved colour and the queued actions and restarts the wait.
    /// </summary>
    public void Pause(float pauseDuration, System.Action OnResumeAction)
    {
        if (!isPaused)
        {
            lastSavedColor = filledImage.color;
        }
        filledImage.color = Color.white;

        filledImage.DOPause();

        this.OnResumeAction += OnResumeAction;
        isPaused = true;

        CancelInvoke("Resume");
        Invoke("Resume", pauseDuration);
    }

    /// <summary>
    /// The plain Pause and ResumeExternal only stop and restart the tween; colour is untouched, and
    /// during a timed pause the tween waits for Resume.
    /// </summary>
    public void Pause()
    {
        filledImage.DOPause();
    }

    public void ResumeExternal()
    {
        if (!isPaused)
        {
            filledImage.DOPlay();
        }
    }

    public void IncreaseBar(float amountInSeconds)
    {
        var newAmount = UpdateFillAmount(amountInSeconds);

        // The fill is capped at 1, as the tween time is.
        if (newAmount > 1f)
        {
            newAmount = 1f;
        }

        filledImage.fillAmount = newAmount;
    }

    public void DecreaseBar(float amountInSeconds)
    {
        var newAmount = UpdateFillAmount(-amountInSeconds);

        // Kept at least minVal, the same floor the tween runs down to.
        if (newAmount < minVal)
        {
            newAmount = minVal;
        }

        filledImage.fillAmount = newAmount;
    }
}
