/*
 * Runs one speaking attempt through a MicControlC component on the same object. StartRecording
 * enables the mic, listens for its stop-speaking event and schedules TimeOut after 7 seconds.
 * Whichever comes first goes through StopSpeaking. That cancels the pending timeout, unsubscribes
 * and disables the mic. It then adds to the success count or plays a boo sound, and raises
 * OnSpeakComplete with the running count.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MicrophoneListener : MonoBehaviour
{
    public delegate void MicrophoneSpeakCompleteDelegate(int completionCount);

    public event MicrophoneSpeakCompleteDelegate OnSpeakComplete;

    private MicControlC micControl;

    /// <summary>
    /// Counts only attempts that ended because speaking stopped. Nothing in this class resets it.
    /// </summary>
    private int speakCompletionCount;

    /// <summary>
    /// In seconds, as Invoke uses seconds.
    /// </summary>
    private const int timeOut = 7;

    void OnDestroy()
    {
        CancelInvoke();

        if(micControl)
            micControl.OnStopSpeaking -= OnStopSpeaking;
    }

    private void OnStopSpeaking()
    {
        StopSpeaking(true);
    }

    private void StopSpeaking(bool hasRecorded)
    {
        // Cancelling first keeps a late TimeOut from ending an attempt that has already finished.
        CancelInvoke("TimeOut");
        micControl.OnStopSpeaking -= OnStopSpeaking;
        micControl.enabled = false;

        if(hasRecorded)
            speakCompletionCount ++;
        else
        {
            SoundManager.SharedManager().PlayCartoonBooSound();
        }

        if(OnSpeakComplete != null)
            OnSpeakComplete(speakCompletionCount);
    }

    private void TimeOut()
    {
        // The mic is stopped here because no stop-speaking event arrived.
        micControl.StopMicrophone();
        StopSpeaking(false);
    }

    public void StartRecording()
    {
		// The authorization request is only started; setup below continues at once, whatever the
		// answer.
		if(!Application.HasUserAuthorization(UserAuthorization.Microphone))
		{
			Application.RequestUserAuthorization(UserAuthorization.Microphone);
		}
		if(micControl == null)
			micControl = GetComponent<MicControlC>();

        micControl.enabled = true;
        micControl.OnStopSpeaking += OnStopSpeaking;

        Invoke("TimeOut", timeOut);
    }
}
