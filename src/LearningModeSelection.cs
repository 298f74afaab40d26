/*
 * Builds the learning-mode menu, with one button per table from data and twelve fact buttons for
 * the chosen table. Picking a table clears and rebuilds the fact list and highlights only that
 * table's button. Picking a fact stores its operands and color in the static savedData and loads
 * the learning scene. The static selectedTableNumber decides which table opens first.
 */
using System.Linq;
using UnityEngine;

public class LearningModeSelection : MonoBehaviour {
    public TableUIData[] data;
    public TableButton tableButtonPrefab;
    public LearningDetailButton detailButtonPrefab;

    public Transform tableButtonsParent;
	public Transform tableDetailsParent;

	/// <summary>
	/// Static, so it survives scene loads. Start looks it up in data with First(), which throws if
	/// no entry has that number.
	/// </summary>
	public static int selectedTableNumber = 1;


    public static Operands savedData = null;
	// Use this for initialization
	void Start () 
	{
		SoundManager.SharedManager().PlayMenuMusic();

        // Only the full version sorts the tables by number; otherwise the inspector order stays.
        if(DataManager.isFullVersion)
            data = data.OrderBy(d => d.tableNumber).ToArray();

        CreateButtons ();
        TableUIData centerTableData = data.Where(d => d.tableNumber == selectedTableNumber).First();
        OnTableButtonSelected(centerTableData.tableNumber, centerTableData.tableChildSprite, centerTableData.mainColor);
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackPressed();
        }
    }

    /// <summary>
    /// Unsubscribes from every button created here, so no button keeps a handler on this destroyed
    /// component.
    /// </summary>
    void OnDestroy()
	{
		for(int i=0;i<tableButtonsParent.childCount;i++)
		{
			TableButton btn = tableButtonsParent.GetChild (i).GetComponent<TableButton> ();
			btn.OnPressed -= OnTableButtonSelected;
		}

		for(int i=0;i<tableDetailsParent.childCount;i++)
		{
			LearningDetailButton btn = tableDetailsParent.GetChild (i).GetComponent<LearningDetailButton> ();
			btn.OnPressed -= OnLearningButtonPressed;
		}
	}

    Sprite GetChildSprite(int tableNumber)
    {
        Sprite childSprite = null;

        for(int i = 0; i < data.Length; i++)
        {
            if(data[i].tableNumber == tableNumber)
            {
                childSprite = data[i].tableChildSprite;
                break;
            }
        }

        return childSprite;
    }
	void CreateButtons()
	{
		for(int i=0;i<data.Length;i++)
		{
            TableUIData tableData = data[i];
            TableButton btn = Instantiate (tableButtonPrefab);
			btn.transform.SetParent (tableButtonsParent);
			btn.transform.localScale = Vector3.one;
            btn.Init(tableData.tableButtonSprite, tableData.tableNumber, tableData.tableChildSprite, tableData.mainColor, false);
			btn.OnPressed += OnTableButtonSelected;
		}
	}

    void OnTableButtonSelected (int tableNumber, Sprite childSprite, Color color)
    {
		RemovePreviousItems();

		for(int i=0;i<tableButtonsParent.childCount;i++)
		{
			TableButton btn = tableButtonsParent.GetChild (i).GetComponent<TableButton>();
			if(tableNumber == btn.TableNumber)
			{
				btn.Highlight (true);
			}
			else
			{
				btn.Highlight (false);
			}
		}

        // Operand2 runs from 1 to 12, so table 7 gives 7 x 1 = 7 up to 7 x 12 = 84.
        for(int i = 1; i <= 12; i++)
        {
            LearningDetailButton detailBtn = Instantiate(detailButtonPrefab);
            detailBtn.transform.SetParent(tableDetailsParent);
            detailBtn.transform.localScale = Vector3.one;
            detailBtn.Init(tableNumber, i, childSprite, color);
            detailBtn.OnPressed += OnLearningButtonPressed;
        }
		
	}

	/// <summary>
	/// savedData is static, so it outlives this scene once the learning scene loads.
	/// </summary>
	void OnLearningButtonPressed(int operand1, int operand2, Color color)
	{
        savedData = new Operands(operand1, operand2, color);

        SceneSwitcher.LoadScene (SceneSwitcher.learningScene);
	}

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the old fact buttons stay children alongside
    /// the new ones until then.
    /// </summary>
    void RemovePreviousItems()
    {
        var children = new System.Collections.Generic.List<GameObject>();
        foreach (Transform child in tableDetailsParent)
            children.Add(child.gameObject);
        children.ForEach(child => Destroy(child));
    }

    public void OnBackPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        SceneSwitcher.LoadScene (SceneSwitcher.mainMenuScene);
    }
}
