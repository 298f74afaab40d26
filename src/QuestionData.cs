/*
 * Builds one multiple-choice question: two operands, four choices and a display colour. Operands
 * are either given or drawn at random. In the full version, 11 and 12 are drawn only when toggled
 * on; the free version uses freeTables by 1 to 10. The choices are the products of operand1 with
 * operand2 and with operand2+1, −1 and +2. Any multiplier that leaves 1–12 is moved back by 4. The
 * four are then shuffled. operand2 is changed while the choices are built and restored afterwards,
 * so GetAnswer and GetWrongAnswers see the real operands.
 */
using UnityEngine;
using System.Linq;

public class QuestionData
{
    public int operand1;
    public int operand2;
    public int[] choices;

    public Color color;

    public QuestionData(int firstOperand, int secondOperand, bool isRandom)
    {
        if(isRandom)
        {
            if(DataManager.isFullVersion)
            {
                bool is11Selected = DataManager.IsTableSelected(11);
                bool is12Selected = DataManager.IsTableSelected(12);

                // Unity's integer Random.Range excludes the upper bound, so this draws 1 to
                // firstOperand.
                operand1 = Random.Range(1, firstOperand + 1);
                // Redraws until the value is not an unselected 11 or 12.
                while((!is11Selected && operand1 == 11) || (!is12Selected && operand1 == 12))
                {
                    operand1 = Random.Range(1, firstOperand + 1);
                }

                operand2 = Random.Range(1, secondOperand + 1);
                while((!is11Selected && operand2 == 11) || (!is12Selected && operand2 == 12))
                {
                    operand2 = Random.Range(1, secondOperand + 1);
                }
            }
            else
            {
                operand1 = DataManager.freeTables[Random.Range(0,DataManager.freeTables.Length)];
                // Free questions use a second operand from 1 to 10.
                operand2 = Random.Range(1, 11);
            }
        }
        else
        {            
            operand1 = firstOperand;
            operand2 = secondOperand;
        }

        choices = new int[4];
        choices[0] = operand1 * operand2;
        int tempOperand2 = operand2;

        // Worked example for 7×12: 12+1 = 13 wraps to 9, giving 63. 12−1 gives 11, so 77. 12+2 =
        // 14 wraps to 10, so 70. The choices are 84, 63, 77 and 70.
        operand2++;
        if(operand2 > 12)
        {
            operand2 -= 4;
        }        
        choices[1] = operand1 * operand2;

        operand2 = tempOperand2;
        
        operand2--;
        // For operand2 = 1, 1−1 = 0 wraps to 4, so 5×1 gets the choice 20.
        if(operand2 < 1)
        {
            operand2 += 4;
        }
        choices[2] = operand1 * operand2;

        operand2 = tempOperand2;
        operand2 += 2;
        if(operand2 > 12)
        {
            operand2 -= 4;
        }
        choices[3] = operand1 * operand2;

        // Without this restore, GetAnswer would multiply by the last shifted value instead of the
        // real operand.
        operand2 = tempOperand2;

        var list = choices.ToList();

        ListExtension.Shuffle(list);

        choices = list.ToArray();
    }

    public void SetColor(Color color)
    {
        this.color = color;
    }

    public int GetAnswer()
    {
        return operand1 * operand2;
    }

    /// <summary>
    /// Returns the wrong choices with one dropped at random, e.g. three wrong become two.
    /// </summary>
    public int[] GetWrongAnswers()
    {
        // Filters by value, removing every choice equal to the real product.
        var result = choices.ToList().Where(choice => (operand1 * operand2 != choice)).ToList();

        // The index runs from 0 to Count−1, which is a valid position as long as at least one
        // wrong choice remains.
        int index = Random.Range(0, result.Count);

        result.RemoveAt(index);
        
        return result.ToArray();
    }
}
