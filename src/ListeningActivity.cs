/*
 * Plays the spoken question and answer for one multiplication fact and highlights its five parts
 * in step with the audio. Activate shows the equation at half alpha and splits it into components.
 * OnListenPressed disables the button and starts the timed sequence. Each timed step is scheduled
 * with Invoke by method name, and the last step fires the completion callback given to Activate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (AudioSource))]
public class ListeningActivity : MonoBehaviour {
    public Button listeningButton;
    public Text questionText;
    private Action CompletionCallback;
    private int operand1;
    private int operand2;
    private Color textColor;
    /// <summary>
    /// Equation parts in order: operand1, "x", operand2, "=" and the product. Highlighting replaces
    /// entries in place, so earlier highlights persist.
    /// </summary>
    private List<string> components = new List<string>();

    /// <summary>
    /// Path of the question clip for these operands; the answer clip lives at the same path with
    /// the product appended.
    /// </summary>
    private string GetAudioClipPath() {
        return LocalizationManager.GetQuestionSoundPath(operand1, operand2);
    }

    /// <summary>
    /// Times the highlights as fractions of the total audio length. For example, a 2 s question and
    /// a 1 s answer give a delay of 3: the answer starts at 2 s, highlights come at 0.6, 0.75,
    /// 1.35, 1.95 and 2.85 s, and completion fires at 3 s. Invoke looks methods up by name, so
    /// renaming them breaks the schedule.
    /// </summary>
    private void PlaySound() {
        AudioClip clip = Resources.Load(GetAudioClipPath(), typeof(AudioClip)) as AudioClip;
        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().Play();
        // Loaded here only for its length; PlayAnswer loads it again when it plays.
        AudioClip answerClip = Resources.Load(GetAudioClipPath() + (operand1 * operand2), typeof(AudioClip)) as AudioClip;
        float delay = clip.length + answerClip.length;
        Invoke("PlayAnswer", clip.length);
        Invoke("HighlightOperand1", delay * 0.2f);
        Invoke("HighlightMultiply", delay * 0.25f);
        Invoke("HighlightOperand2", delay * 0.45f);
        Invoke("HighlightEqual", delay * 0.65f);
        Invoke("HighlightResult", delay * 0.95f);
        Invoke("CompleteSentence", delay);
    }

    private void PlayAnswer() {
        AudioClip answerClip = Resources.Load(GetAudioClipPath() + (operand1 * operand2), typeof(AudioClip)) as AudioClip;
        GetComponent<AudioSource>().clip = answerClip;
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Forces alpha to 1 so highlighted parts stand out against the label, whose alpha Activate
    /// lowers to 0.5.
    /// </summary>
    private string GetHexColorWithFullOpacity(Color color) {
        color.a = 1.0f;
        string colorString = ColorUtility.ToHtmlStringRGBA(color);
        return colorString;
    }

    /// <summary>
    /// Wraps the component at index in a rich-text color tag, so "4" becomes
    /// "&lt;color=#RRGGBBAA&gt;4&lt;/color&gt;" with the text color's hex value.
    /// </summary>
    private string GetColorString(int index) {
        string textColorString = GetHexColorWithFullOpacity(textColor);
        string component = components[index];
        component = "<color=#" + textColorString + ">" + component + "</color>";
        return component;
    }

    /// <summary>
    /// Rebuilds the label with parts joined by single spaces, wrapping the part at index and
    /// storing the wrapped form back in components. Because stored entries keep their tags, calling
    /// with 0 and then 1 leaves the first two parts colored and the rest plain.
    /// </summary>
    private string GetModifiedString(int index) {
        string labelText = string.Empty;
        for (int i = 0; i < components.Count; i++) {
            string component = components[i];
            if (i == index) {
                component = GetColorString(index);
                components[i] = component;
            }
            if (i > 0) {
                labelText += " " + component;
            }
            else {
                labelText += component;
            }
        }
        return labelText;
    }

    private void HighlightOperand1() {
        questionText.text = GetModifiedString(0);
    }

    private void HighlightMultiply() {
        questionText.text = GetModifiedString(1);
    }

    private void HighlightOperand2() {
        questionText.text = GetModifiedString(2);
    }

    private void HighlightEqual() {
        questionText.text = GetModifiedString(3);
    }

    private void HighlightResult() {
        questionText.text = GetModifiedString(4);
    }

    private void CompleteSentence() {
        if (CompletionCallback != null) {
            CompletionCallback();
        }
    }
    // MARK: Public methods
    public void Activate(Operands operands, Action CompletionCallback) {
        this.gameObject.SetActive(true);
        this.CompletionCallback = CompletionCallback;
        questionText.color = operands.color;
        this.questionText.text = operands.operand1 + " x " + operands.operand2 + " = " + (operands.operand1 * operands.operand2);
        operand1 = operands.operand1;
        operand2 = operands.operand2;
        textColor = operands.color;
        components.Add(operand1.ToString());
        components.Add("x");
        components.Add(operand2.ToString());
        components.Add("=");
        components.Add((operand1 * operand2).ToString());
        Color questionTextColor = questionText.color;
        questionTextColor.a = 0.5f;
        questionText.color = questionTextColor;
    }

    /// <summary>
    /// Disables the button before playing, so the sequence runs once per activation.
    /// </summary>
    public void OnListenPressed() {
        SoundManager.SharedManager().PlayButtonClickSound();
        listeningButton.interactable = false;
        PlaySound();
    }
}
