/*
 * Shows one multiplication fact, such as 3 x 4 = 12, as a toggleable button. Init writes the
 * label, stores the operands and colour, and adds a click listener that flips the state through
 * Select. Activate dims or brightens the image and text through alpha alone. Select then raises
 * OnPressed only while the button is interactable. In the free version, facts whose operand2 is 11
 * or 12 are forced inactive and made non-interactable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class TableDetailButton : MonoBehaviour
{
    public delegate void TableDetailButtonPressedDelegate(int operand1, int operand2, bool isActive, Color color);
    public event TableDetailButtonPressedDelegate OnPressed;

    public Text detailText;
    bool isActive;
    int operand1, operand2;
    Color color;

    const float dimColorAlpha = 0.5f;
    const float prominentColorAlpha = 1.0f;

	public void Init (int operand1, int operand2, Sprite sprite, bool active, Color color) 
    {
        var detail = operand1 + " x " + operand2 + " = " + (operand1 * operand2);
        detailText.text = detail;
        this.operand1 = operand1;
        this.operand2 = operand2;
        this.color = color;

        GetComponent<Image>().sprite = sprite;
        // Activate runs after the operands are stored because it reads operand2 for the
        // free-version lock.
        Activate(active);

        GetComponent<Button>().onClick.AddListener(() =>
        {
            SoundManager.SharedManager().PlayButtonClickSound();
            // A click passes the inverse of the current state, while external callers of Select
            // can set the state directly.
            Select(!isActive);            
        });

        if(!DataManager.isFullVersion)
        {
            if(operand2 == 11 || operand2 == 12)
            {
                GetComponent<Button>().interactable = false;
            }
        }
    }

    void Activate(bool activate)
    {
        if(!DataManager.isFullVersion)
        {
            if (operand2 == 11 || operand2 == 12)
            {
                // A locked fact always ends up dimmed, whatever is requested.
                activate = false;
            }
        }

        isActive = activate;

        // Only alpha changes; the image and text keep their current RGB.
        var color = GetComponent<Image>().color;
        var textColor = detailText.color;

        if(activate)
        {
            color.a = prominentColorAlpha;
            textColor.a = prominentColorAlpha;
        }
        else
        {
            color.a = dimColorAlpha;
            textColor.a = dimColorAlpha;
        }

        GetComponent<Image>().color = color;
        detailText.color = textColor;
    }

    public void Select(bool newState)
    {
        Activate(newState);

        // The event carries isActive as Activate left it. Non-interactable buttons raise nothing.
        if (OnPressed != null && GetComponent<Button>().interactable)
        {
            OnPressed(operand1, operand2, isActive, color);
        }
    }

    public int Operand1
    {
        get
        {
            return operand1;
        }
    }
}
