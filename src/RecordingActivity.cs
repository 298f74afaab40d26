/*
 * Asks the learner to say one multiplication fact three times, using a MicrophoneListener to
 * detect each utterance. The label shows the equation on three lines at half alpha. Each press of
 * the recording button subscribes to OnSpeakComplete, starts recording and blinks the button. Each
 * reported utterance highlights one line, and after the third the completion callback from
 * Activate runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class RecordingActivity : MonoBehaviour {
    public Button recordingButton;
    public Text questionText;
    public MicrophoneListener micListener;
    private Action CompletionCallback;
    private int operand1;
    private int operand2;
    private Color textColor;
    /// <summary>
    /// Number of lines shown and of utterances needed before completion.
    /// </summary>
    private const int maxSpeakCount = 3;
    /// <summary>
    /// Blocks new presses while a recording is in progress. After the final utterance it stays
    /// true, so later presses are ignored.
    /// </summary>
    private bool isRecording;
    private const float recordingButtonOpaqueAlpha = 1;
    private const float recordingButtonTransparentAlpha = 0.5f;
    /// <summary>
    /// Holds one full equation string per line, maxSpeakCount entries in all.
    /// </summary>
    private List<string> components = new List<string>();

	/// <summary>
	/// Unsubscribes from the listener and stops the blink and any other pending Invoke calls.
	/// </summary>
	private void OnDestroy () {
        micListener.OnSpeakComplete -= OnSpeakComplete;
        CancelInvoke();
	}

    /// <summary>
    /// speakCount picks the line to highlight, counting from 1, so a count of 2 colors line index
    /// 1. Below maxSpeakCount the button turns opaque and a new press is accepted. At maxSpeakCount
    /// it stays half transparent and completion fires. The handler unsubscribes itself because each
    /// press subscribes again.
    /// </summary>
    private void OnSpeakComplete(int speakCount) {
        CancelInvoke("BlinkRecordingButton");
        micListener.OnSpeakComplete -= OnSpeakComplete;
        questionText.text = GetModifiedString(speakCount - 1);
        if (speakCount < maxSpeakCount) {
            SetRecordingButtonAlpha(recordingButtonOpaqueAlpha);
            isRecording = false;
        } else {
            SetRecordingButtonAlpha(recordingButtonTransparentAlpha);
            if (CompletionCallback != null) {
                CompletionCallback();
            }
        }
    }

    private string GetHexColorWithFullOpacity(Color color) {
        color.a = 1.0f;
        string colorString = ColorUtility.ToHtmlStringRGBA(color);
        return colorString;
    }

    private string GetColorString(int index) {
        string textColorString = GetHexColorWithFullOpacity(textColor);
        string component = components[index];
        component = "<color=#" + textColorString + ">" + component + "</color>";
        return component;
    }

    /// <summary>
    /// Uses the same in-place highlighting as the listening activity, but joins lines with newlines
    /// and adds none after the last, matching the layout Activate builds.
    /// </summary>
    private string GetModifiedString(int index) {
        string labelText = string.Empty;
        for (int i = 0; i < components.Count; i++) {
            string component = components[i];
            if (i == index) {
                component = GetColorString(index);
                components[i] = component;
            }
            if (i < components.Count - 1) {
                labelText += string.Concat(component, "\n");
            }
            else {
                labelText += component;
            }
        }
        return labelText;
    }

    /// <summary>
    /// Toggles the button image between alpha 0.5 and 1; any alpha other than exactly 0.5 switches
    /// to 0.5. The exact comparison holds because this class only passes these two constants to
    /// SetRecordingButtonAlpha.
    /// </summary>
    private void BlinkRecordingButton() {
        Color imageColor = recordingButton.GetComponent<Image>().color;
        float alpha = 0;
        if (imageColor.a == recordingButtonTransparentAlpha) {
            alpha = recordingButtonOpaqueAlpha;
        } else {
            alpha = recordingButtonTransparentAlpha;
        }
        SetRecordingButtonAlpha(alpha);
    }

    private void SetRecordingButtonAlpha(float alpha) {
        Color imageColor = recordingButton.GetComponent<Image>().color;
        imageColor.a = alpha;
        recordingButton.GetComponent<Image>().color = imageColor;
    }
    // MARK: Public methods
    public void Activate(Operands operands, Action CompletionCallback) {
        this.gameObject.SetActive(true);
        this.CompletionCallback = CompletionCallback;
        string labelText = operands.operand1 + " x " + operands.operand2 + " = " + (operands.operand1 * operands.operand2);
        questionText.color = operands.color;
        this.questionText.text = string.Empty;
        for (int i = 1; i <= maxSpeakCount; i++) {
            questionText.text += labelText;
            components.Add(labelText);
            if (i < maxSpeakCount) {
                questionText.text += "\n";
            }
        }
        operand1 = operands.operand1;
        operand2 = operands.operand2;
        textColor = operands.color;
        Color questionTextColor = questionText.color;
        questionTextColor.a = 0.5f;
        questionText.color = questionTextColor;
    }

    /// <summary>
    /// The button blinks every 0.5 s, starting after 0.5 s, until OnSpeakComplete cancels it.
    /// </summary>
    public void OnRecordingPressed() {
        if (!isRecording) {
            SoundManager.SharedManager().PlayButtonClickSound();
            isRecording = true;
            micListener.OnSpeakComplete += OnSpeakComplete;
            micListener.StartRecording();
            InvokeRepeating("BlinkRecordingButton", 0.5f, 0.5f);
        }
    }
}
