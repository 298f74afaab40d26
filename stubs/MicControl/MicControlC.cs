// Replaces the MicControlC microphone asset: while enabled it records from the default Microphone,
// measures the loudness of the samples that came in since the last frame, and raises OnStopSpeaking
// when speech is followed by about a second of silence.
using UnityEngine;

public class MicControlC : MonoBehaviour
{
    public delegate void StopSpeakingDelegate();

    public event StopSpeakingDelegate OnStopSpeaking;

    private const int recordingLengthSec = 10;
    private const int recordingFrequency = 44100;

    /// <summary>
    /// Root mean square of a frame's samples above which the frame counts as speech.
    /// </summary>
    private const float loudnessThreshold = 0.02f;

    private const float silenceAfterSpeechSec = 1f;

    private AudioClip recording;
    private int lastPosition;
    private float[] samples = new float[0];

    private bool hasSpoken;
    private int silentSamples;

    void OnEnable()
    {
        recording = Microphone.Start(null, true, recordingLengthSec, recordingFrequency);
        lastPosition = Microphone.GetPosition(null);
        hasSpoken = false;
        silentSamples = 0;
    }

    void OnDisable()
    {
        StopMicrophone();
    }

    public void StopMicrophone()
    {
        if (Microphone.IsRecording(null))
            Microphone.End(null);

        recording = null;
    }

    void Update()
    {
        if (recording == null)
            return;

        int position = Microphone.GetPosition(null);
        // The recording loops, so a position behind the last one has wrapped past the clip's end.
        int newSamples = position - lastPosition;
        if (newSamples < 0)
            newSamples += recording.samples;
        if (newSamples <= 0)
            return;

        int length = newSamples * recording.channels;
        if (samples.Length != length)
            samples = new float[length];

        // GetData wraps around the clip's end as well.
        recording.GetData(samples, lastPosition);
        lastPosition = position;

        if (GetLoudness(samples) > loudnessThreshold)
        {
            hasSpoken = true;
            silentSamples = 0;
            return;
        }

        if (!hasSpoken)
            return;

        silentSamples += newSamples;
        if (silentSamples >= recording.frequency * silenceAfterSpeechSec)
        {
            // Reset before raising: a listener may disable this component or start a new
            // utterance.
            hasSpoken = false;
            silentSamples = 0;

            if (OnStopSpeaking != null)
                OnStopSpeaking();
        }
    }

    private static float GetLoudness(float[] data)
    {
        float sum = 0f;
        for (int i = 0; i < data.Length; i++)
        {
            sum += data[i] * data[i];
        }
        return Mathf.Sqrt(sum / data.Length);
    }
}
