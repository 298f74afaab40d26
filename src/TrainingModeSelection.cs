/*
 * Drives the table-selection screen for training mode. It creates one TableButton per entry in
 * data and, for the table in focus, twelve TableDetailButtons for multipliers 1 to 12. Picks are
 * kept in the static savedData, so they outlast scene loads. Each pick goes through
 * OnDetailButtonSelected, which updates savedData, the table's selected marker and the Next
 * button. Switching tables destroys the detail buttons and rebuilds them from savedData.
 * SavedTrainingData stores each chosen pair once as an Operands entry, and TableUIData supplies
 * each table's sprites and colour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TrainingModeSelection : MonoBehaviour
{
    public TableUIData[] data;

    public TableButton tableButtonPrefab;
    public TableDetailButton detailButtonPrefab;

    public Button nextButton;
    public Toggle trainingSoundToggle;

    public Transform tableButtonsParent;
    public Transform tableDetailsParent;

    /// <summary>
    /// Static, so it lives for the whole run and survives scene loads; it is null only before the
    /// first visit.
    /// </summary>
    public static SavedTrainingData savedData;

    // Use this for initialization
    void Start()
    {
        SoundManager.SharedManager().PlayMenuMusic();

        CreateButtons();

        trainingSoundToggle.isOn = SoundManager.SharedManager().IsTrainingSoundOn();

        // First visit: the first entry in data gets the focus, so data must not be empty.
        if (savedData == null)
        {
            savedData = new SavedTrainingData();
            savedData.UpdateData(data[0].tableNumber);
            OnTableButtonSelected(data[0].tableNumber,
                                  data[0].tableChildSprite,
                                  data[0].mainColor);
        }
        else
        {
            // Returning visit: the table colour comes from data, as the saved facts may hold none
            // of the selected table.
            OnTableButtonSelected(savedData.SelectedTableNumber,
                                  GetChildSprite(savedData.SelectedTableNumber),
                                  data.First(d => d.tableNumber == savedData.SelectedTableNumber).mainColor);

            // Highlight
            for (int i = 0; i < tableButtonsParent.childCount; i++)
            {
                // Marks each table that still has at least one stored pair.
                TableButton tableButton = tableButtonsParent.GetChild(i).GetComponent<TableButton>();
                tableButton.selectedImage.gameObject.SetActive(savedData.IsQuestionSelected(tableButton.TableNumber));
            }
        }

        SetNextButtonState();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackPressed();
        }
    }


    /// <summary>
    /// Unsubscribes from every button still under the two parents.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < tableButtonsParent.childCount; i++)
        {
            TableButton button = tableButtonsParent.GetChild(i).GetComponent<TableButton>();
            button.OnPressed -= OnTableButtonSelected;
        }

        for (int i = 0; i < tableDetailsParent.childCount; i++)
        {
            TableDetailButton detailButton = tableDetailsParent.GetChild(i).GetComponent<TableDetailButton>();
            detailButton.OnPressed -= OnDetailButtonSelected;
        }
    }

    /// <summary>
    /// Returns the child sprite of the first data entry with this table number, or null when none
    /// matches.
    /// </summary>
    Sprite GetChildSprite(int tableNumber)
    {
        Sprite sprite = null;

        for (int i = 0; i < data.Length; i++)
        {
            if (data[i].tableNumber == tableNumber)
            {
                sprite = data[i].tableChildSprite;
                break;
            }
        }

        return sprite;
    }

    /// <summary>
    /// Adds one table button per data entry, in order, each wired to OnTableButtonSelected.
    /// </summary>
    void CreateButtons()
    {
        for (int i = 0; i < data.Length; i++)
        {
            TableUIData tableData = data[i];

            TableButton tableButton = Instantiate(tableButtonPrefab);
            tableButton.transform.SetParent(tableButtonsParent);
            tableButton.transform.localScale = Vector3.one;
            tableButton.Init(tableData.tableButtonSprite,
                             tableData.tableNumber,
                             tableData.tableChildSprite,
                             tableData.mainColor,
                             true);

            tableButton.OnPressed += OnTableButtonSelected;
        }
    }

    void OnTableButtonSelected(int tableNumber, Sprite childSprite, Color color)
    {
        // Queues the old detail buttons for destruction. Unity removes them only at the end of the
        // frame, so for that frame the parent holds both old and new children.
        RemovePreviousItems();

        for (int i = 0; i < tableButtonsParent.childCount; i++)
        {
            TableButton button = tableButtonsParent.GetChild(i).GetComponent<TableButton>();
            if (tableNumber == button.TableNumber)
            {
                button.Highlight(true);
                // SelectedTableNumber changes only when some button has this number.
                savedData.UpdateData(tableNumber);
            }
            else
            {
                button.Highlight(false);
            }
        }

        // Builds multipliers 1 to 12 for the focused table, each preset from savedData, e.g. table
        // 7 shows 7x1 to 7x12 with the stored ones marked.
        for (int i = 1; i <= 12; i++)
        {
            TableDetailButton detailButton = Instantiate(detailButtonPrefab);
            detailButton.transform.SetParent(tableDetailsParent);
            detailButton.transform.localScale = Vector3.one;

            bool isSelected = savedData.ContainsOperands(tableNumber, i);

            detailButton.Init(tableNumber,
                              i,
                              childSprite,
                              isSelected,
                              color);

            detailButton.OnPressed += OnDetailButtonSelected;
        }
    }

    void OnDetailButtonSelected(int operand1, int operand2, bool isActive, Color color)
    {
        if (isActive)
        {
            // AddOperands ignores a pair that is already stored, and RemoveOperands does nothing
            // for a missing one, so repeated events leave the list consistent.
            savedData.AddOperands(operand1, operand2, color);
        }
        else
        {
            savedData.RemoveOperands(operand1, operand2);
        }

        // Update table selected state
        TableButton tableButton = GetTableButton(operand1);
        // The marker stays on while the table keeps any pair, e.g. after 7x3 is unselected while
        // 7x5 is still stored.
        tableButton.selectedImage.gameObject.SetActive(savedData.IsQuestionSelected(operand1));

        SetNextButtonState();
    }

    /// <summary>
    /// Linear search by table number; returns null when no button has it.
    /// </summary>
    TableButton GetTableButton(int operand1)
    {
        TableButton tableButton = null;

        for (int i = 0; i < tableButtonsParent.childCount; i++)
        {
            TableButton button = tableButtonsParent.GetChild(i).GetComponent<TableButton>();
            if (button.TableNumber == operand1)
            {
                tableButton = button;
                break;
            }
        }

        return tableButton;
    }

    void SetNextButtonState()
    {
        // Next works only while at least one pair is stored, and it pulses through ScaleInOut
        // while it works.
        nextButton.interactable = savedData.IsAnyQuestionSelected();

        if (nextButton.IsInteractable())
        {
            nextButton.GetComponent<ScaleInOut>().StartAnimation();
        }
        else
        {
            nextButton.GetComponent<ScaleInOut>().StopAnimation();
        }
    }

    void RemovePreviousItems()
    {
        // Copies the children into a list first, so the set to destroy is fixed before any Destroy
        // call.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in tableDetailsParent)
        {
            children.Add(child.gameObject);
        }

        children.ForEach(child => Destroy(child));
    }

    public void OnBackPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();

        SceneSwitcher.LoadScene("MainMenu");
    }

    public void OnNextPressed()
    {
        // Stores the current training-sound setting in the shared data before leaving, so it goes
        // along with the picks.
        savedData.ShouldPlaySound = SoundManager.SharedManager().IsTrainingSoundOn();

        SoundManager.SharedManager().PlayButtonClickSound();

        SceneSwitcher.LoadScene("Training");
    }

    public void OnToggleCurrentTablePressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();

        // Needs at least one detail button. All detail buttons share the focused table's number as
        // Operand1, so the first one identifies the table.
        Transform firstChild = tableDetailsParent.GetChild(0);

        int operand1 = firstChild.GetComponent<TableDetailButton>().Operand1;
        TableButton tableButton = GetTableButton(operand1);

        // Flips the table's all-selected flag and applies the new value to each detail button on
        // screen.
        bool selectTable = !tableButton.AreAllSelected;

        tableButton.AreAllSelected = selectTable;
        tableButton.selectedImage.gameObject.SetActive(selectTable);

        for (int i = 0; i < tableDetailsParent.childCount; i++)
        {
            TableDetailButton tableDetailButton = tableDetailsParent.GetChild(i).GetComponent<TableDetailButton>();
            tableDetailButton.Select(selectTable);
        }
    }

    public void OnClearAllTablesPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();

        for (int i = 0; i < tableButtonsParent.childCount; i++)
        {
            TableButton tableButton = tableButtonsParent.GetChild(i).GetComponent<TableButton>();
            tableButton.AreAllSelected = false;
            tableButton.selectedImage.gameObject.SetActive(false);

            // Removes multipliers 1 to 12 from every table shown, then unselects the detail
            // buttons on screen.
            for (int j = 1; j <= 12; j++)
            {
                savedData.RemoveOperands(tableButton.TableNumber, j);
            }
        }

        for (int i = 0; i < tableDetailsParent.childCount; i++)
        {
            TableDetailButton tableDetailButton = tableDetailsParent.GetChild(i).GetComponent<TableDetailButton>();
            tableDetailButton.Select(false);
        }

        SetNextButtonState();
    }

    public void OnPressedTrainingSoundToggle()
    {
        SoundManager.SharedManager().SetTrainingSoundOn(trainingSoundToggle.isOn);
    }
}

[Serializable]
public class TableUIData
{
    public int tableNumber;
    public Sprite tableButtonSprite;
    public Sprite tableChildSprite;
    /// <summary>
    /// Read from ColorManager by table number each time. As a property, Unity does not serialize it
    /// with the fields.
    /// </summary>
    public Color mainColor { get { return ColorManager.GetTextColor(tableNumber); } }
}

/// <summary>
/// Picks shared between this screen and later scenes through the static savedData.
/// </summary>
public class SavedTrainingData
{
    /// <summary>
    /// Holds each (operand1, operand2) pair at most once, because AddOperands checks before adding.
    /// </summary>
    public List<Operands> operands = new List<Operands>();

    public int SelectedTableNumber { get; private set; }
    public bool ShouldPlaySound { get; set; }

    public void UpdateData(int tableNumber)
    {
        SelectedTableNumber = tableNumber;
    }

    public void AddOperands(int operand1, int operand2, Color color)
    {
        if (!ContainsOperands(operand1, operand2))
        {
            Operands op = new Operands(operand1, operand2, color);
            operands.Add(op);
        }
    }

    public void RemoveOperands(int operand1, int operand2)
    {
        // Removes only the first matching pair; given AddOperands' check, that is the only one.
        var filteredOperands = operands.Where(op => op.operand1 == operand1 && op.operand2 == operand2);

        if (filteredOperands.Count() > 0)
        {
            Operands firstOperand = filteredOperands.ToList().First();

            if (firstOperand != null)
            {
                operands.Remove(firstOperand);
            }
        }
    }

    public bool ContainsOperands(int operand1, int operand2)
    {
        var list = operands.Where(op => op.operand1 == operand1 && op.operand2 == operand2).ToList();
        if (list.Count == 0)
        {
            return false;
        }

        return true;
    }

    public bool IsAnyQuestionSelected()
    {
        if (operands.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the colour stored with the first pair of SelectedTableNumber, or white when that
    /// table has none.
    /// </summary>
    public Color GetTableColor()
    {
        var list = operands.Where(op => op.operand1 == SelectedTableNumber).ToList();
        if (list.Count > 0)
        {
            return list[0].color;
        }

        return Color.white;
    }

    /// <summary>
    /// True when any stored pair has this table as operand1.
    /// </summary>
    public bool IsQuestionSelected(int tableNumber)
    {
        var list = operands.Where(op => op.operand1 == tableNumber).ToList();
        if (list.Count == 0)
        {
            return false;
        }

        return true;
    }
}

/// <summary>
/// One chosen multiplication pair, with the colour passed in when it was added.
/// </summary>
public class Operands
{
    public int operand1;
    public int operand2;
    public Color color;

    public Operands(int operand1, int operand2, Color color)
    {
        this.operand1 = operand1;
        this.operand2 = operand2;
        this.color = color;
    }
}
