/*
 * Shows a localized string on the sibling Text component, wrapped in fixed prefix and suffix text.
 * It refreshes on enable and again on every language change while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
    public string textKey;

    public string preAppendText;
    public string postAppendText;

    void OnEnable()
    {
        AssignText();
        // Subscribing only while enabled and unsubscribing in OnDisable keeps the static event
        // from holding disabled or destroyed instances.
        LocalizationManager.OnChangeLanguage += OnChangeLanguage;
    }

    void OnDisable()
    {
        LocalizationManager.OnChangeLanguage -= OnChangeLanguage;
    }

    private void OnChangeLanguage()
    {
        AssignText();
    }

    private void AssignText()
    {
        GetComponent<Text>().text = preAppendText + LocalizationManager.GetText(textKey) + postAppendText;
    }
}
