/*
 * A per-table on/off button whose state is read from DataManager each time it is enabled and
 * written back on every press. Selected tables are drawn at full alpha with an outline, and
 * unselected ones at quarter alpha without one.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Button))]
public class TableToggleButton : MonoBehaviour
{
    public int tableNumber;
    public Text myText;

    bool isSelected;

    void OnEnable()
    {
        // Reloading on enable keeps the look in step with stored data that changed while the
        // button was hidden.
        isSelected = DataManager.IsTableSelected(tableNumber);
        SetActive(isSelected);
    }

    void SetActive(bool isActive)
    {
        var bgColor = GetComponent<Image>().color;
        var textColor = myText.color;

        if(isActive)
        {
            bgColor.a = 1.0f;
            textColor.a = 1.0f;
        }
        else
        {
            bgColor.a = 0.25f;
            textColor.a = 0.25f;
        }

        myText.GetComponent<Outline>().enabled = isActive;

        GetComponent<Image>().color = bgColor;
        myText.color = textColor;
    }

    public void OnPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();

        isSelected = !isSelected;        
        SetActive(isSelected);

        DataManager.SetTableSelected(tableNumber, isSelected);
    }
}
