/*
 * Sets up a table-selection button. Init assigns its sprite and number label, then either wires a
 * click that plays a sound and raises OnPressed with the table number, child sprite and colour,
 * or, for tables locked in the free version, disables the button and greys its label. In the
 * training menu, a coroutine moves the selected-state image under the grandparent at the button's
 * position after the frame ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class TableButton : MonoBehaviour
{
    public delegate void TableButtonPressDelegate(int tableNumber, Sprite childSprite, Color tableColor);
    public event TableButtonPressDelegate OnPressed;

    public Image selectedImage;
    public Image highlightImage;
    public Text levelNumberText;

    int tableNumber;

    IEnumerator UpdateSelectedImage()
    {
        // The image is moved only after the current frame ends, so it copies the button's position
        // as of that point.
        yield return new WaitForEndOfFrame();

        selectedImage.transform.name = "SelectedImage_" + tableNumber;
        // Making it the grandparent's first child draws it behind that container's other children.
        // The name suffix tells the copies from different tables apart.
        selectedImage.transform.SetParent(transform.parent.parent);
        selectedImage.transform.position = transform.position;
        selectedImage.transform.SetAsFirstSibling();
    }

    public void Init(Sprite mainSprite, int tableNumber, Sprite childSprite, Color tableColor, bool isTrainingMenu)
    {
        GetComponent<Image>().sprite = mainSprite;
        levelNumberText.text = tableNumber.ToString();
        highlightImage.gameObject.SetActive(false);
        selectedImage.gameObject.SetActive(false);

        if (isTrainingMenu)
        {
            StartCoroutine(UpdateSelectedImage());
        }

        // Stored after the coroutine starts, which still works because the coroutine yields before
        // it reads tableNumber.
        this.tableNumber = tableNumber;

        if(!DataManager.isFullVersion && !DataManager.IsTableAvailableInFreeMode(tableNumber))
        {
            // Locked tables get no listener at all, so OnPressed can never fire for them.
            GetComponent<Button>().interactable = false;
            var color = new Color(193 / 255.0f, 193 / 255.0f, 193 / 255.0f, 1);
            levelNumberText.color = color;
            levelNumberText.GetComponent<Outline>().enabled = false;
        }
        else
        {
            // Each Init call adds one more listener, and the lambda captures the values passed to
            // Init.
            GetComponent<Button>().onClick.AddListener(() =>
            {
                SoundManager.SharedManager().PlayButtonClickSound();
                if (OnPressed != null)
                {
                    OnPressed(tableNumber, childSprite, tableColor);
                }
            });
        }
    }

    public void Highlight(bool highlight)
    {
        highlightImage.gameObject.SetActive(highlight);
    }

    public int TableNumber
    {
        get
        {
            return tableNumber;
        }
    }

    public bool AreAllSelected { get; set; }
}
