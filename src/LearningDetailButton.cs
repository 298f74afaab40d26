/*
 * Sets up one entry of a times-table list: its label, its background, a star that shows whether
 * that fact is already learned, and a click that reports the two operands and the color to whoever
 * subscribed to OnPressed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (Button))]
public class LearningDetailButton : MonoBehaviour {
	public Text detailText;
	public Image starImage;
    public Sprite glowStarSprite;

	public delegate void LearningDetailButtonPressedDelegate (int operand1, int operand2, Color color);
	public event LearningDetailButtonPressedDelegate OnPressed;

    public void Init(int operand1, int operand2, Sprite sprite, Color color)
	{
		string text = operand1 + " x " + operand2 + " = " + (operand1 * operand2);

		detailText.text = text;
		GetComponent<Image> ().sprite = sprite;

        if (DataManager.IsLearningComplete(operand1, operand2))
        {
            starImage.sprite = glowStarSprite;
        }

        // In the free version the 11 and 12 rows are locked, so the button ignores clicks and the
        // star is hidden.
        if(!DataManager.isFullVersion)
        {
            if(operand2 == 11 || operand2 == 12)
            {
                GetComponent<Button>().interactable = false;
                starImage.gameObject.SetActive(false);
            }
        }

        GetComponent<Button>().onClick.AddListener(() => {
            SoundManager.SharedManager().PlayButtonClickSound();

            if(OnPressed != null)
                OnPressed(operand1, operand2, color);
        });


	}
}
