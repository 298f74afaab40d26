/*
 * A button that reports its stored number through OnSelectedAnswer and can be locked, optionally
 * dimmed, until SetAnswer gives it a new number.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AnswerBox : MonoBehaviour 
{
    public delegate void AnswerSelectDelegate(int answer, AnswerBox answerBox);
    public event AnswerSelectDelegate OnSelectedAnswer;

    public Text answerText;

    private int answer;
    public int Answer { get { return answer; } }

    private Color answerTextNormalColor;
    private bool isDisabled;

    private void Start()
    {
        // Cached before any dimming so SetAnswer and Disable can rebuild the text colour from it.
        answerTextNormalColor = answerText.color;

        GetComponent<Button>().onClick.AddListener(delegate
           {
               // Clicks on a locked box are dropped here; the Button itself stays interactable.
               if (OnSelectedAnswer != null && !isDisabled)
               {
                   OnSelectedAnswer(this.answer, this);
               }
        });
    }

    public void SetAnswer(int answer)
    {
        this.answer = answer;
        answerText.text = answer.ToString();

        if (isDisabled)
        {
            isDisabled = false;

            // The image goes back to opaque white rather than to a saved colour.
            GetComponent<Image>().color = Color.white;
            answerText.color = answerTextNormalColor;
            answerText.GetComponent<Outline>().enabled = true;
        }
    }

    public void Disable(bool dimGraphics)
    {
        if (dimGraphics)
        {
            Color graphicColors = GetComponent<Image>().color;
            // Only alpha changes, to 0.25; with false the box is locked without any visual change.
            graphicColors.a = 0.25f;
            GetComponent<Image>().color = graphicColors;

            answerText.color = new Color(answerTextNormalColor.r, answerTextNormalColor.g, answerTextNormalColor.b, 0.25f);
            answerText.GetComponent<Outline>().enabled = false;
        }

        isDisabled = true;
    }
}
