/*
 * Has the learner trace each part of a multiplication fact in turn: operand1, the multiplication
 * sign, operand2, the equals sign and the product. Activate builds the five components and starts
 * ShowLetters, which hands one component to the TracingController. When that part is traced, its
 * text is highlighted and the next part follows 0.1 s later. After the last part, the completion
 * callback from Activate runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class TracingActivity : MonoBehaviour {
    public Text questionText;
    public TracingController tracingController;
    private Action CompletionCallback;
    private int operand1;
    private int operand2;
    /// <summary>
    /// Index of the component being traced; it is advanced inside the TracingController callback.
    /// </summary>
    private int currentShowingIndex;
    private Color textColor;
    private List<string> components = new List<string>();

    /// <summary>
    /// Chains itself through Invoke by name: each completion schedules the next call, so components
    /// are traced strictly one after another.
    /// </summary>
    private void ShowLetters() {
        string val = components[currentShowingIndex];
        tracingController.ShowLetter(val, textColor, () => {
            questionText.text = GetModifiedString(currentShowingIndex);
            currentShowingIndex ++;
            if (currentShowingIndex < components.Count) {
                Invoke("ShowLetters", 0.1f);
            }
            else if (CompletionCallback != null) {
                CompletionCallback();
            }
        });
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
    /// Returns the space-joined label with the component at index colored and stored back, so
    /// traced parts stay colored.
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
    // MARK: Public methods
    public void Activate (Operands operands, Action CompletionCallback) {
        this.gameObject.SetActive(true);
        this.CompletionCallback = CompletionCallback;
        string labelText = operands.operand1 + " x " + operands.operand2 + " = " + (operands.operand1 * operands.operand2);
        operand1 = operands.operand1;
        operand2 = operands.operand2;
        questionText.color = operands.color;
        questionText.text = labelText;
        components.Add(operand1.ToString());
        components.Add("x");
        components.Add(operand2.ToString());
        components.Add("=");
        components.Add((operand1 * operand2).ToString());
        Color questionTextColor = questionText.color;
        questionTextColor.a = 0.5f;
        questionText.color = questionTextColor;
        textColor = operands.color;
        ShowLetters();
    }
}
