/*
 * Provides Inspector context-menu commands that write progress straight through DataManager. They
 * can give listed or all tables 3 stars (which also marks them complete) and 3 game-mode stars, or
 * mark operand pairs as learned. Both learning commands deliberately leave one pair unmarked. In
 * the full version, learnTableNumbersToUnlock [3, 4] marks 3×1–3×12 and 4×1–4×11.
 * UnlockLearningAllTables skips 12×12, so GetLearningStars reports 143 and
 * AreAllLearningTablesComplete stays false.
 */
using UnityEngine;

public class PlayerPrefsModifier : MonoBehaviour
{
    public int[] tableNumbersToUnlock;
    public int[] learnTableNumbersToUnlock;

    [ContextMenu("Unlock Selected Tables")]
    void UnlockTable()
    {
        for(int i = 0; i < tableNumbersToUnlock.Length; i++)
        {
            int tableNumber = tableNumbersToUnlock[i];

            DataManager.SubmitTableStars(tableNumber, 3);
            DataManager.UpdateGameModeStars(tableNumber, 3);
        }
    }

    [ContextMenu("Unlock All Tables")]
    void UnlockAllTables()
    {
        for (int i = 1; i <= 12; i++)
        {
            int tableNumber = i;

            DataManager.SubmitTableStars(tableNumber, 3);
            DataManager.UpdateGameModeStars(tableNumber, 3);
        }
    }

    [ContextMenu("Unlock Learning Selected Tables")]
    void UnlockLearningTables()
    {
        for (int i = 0; i < learnTableNumbersToUnlock.Length; i++)
        {
            int tableNumber = learnTableNumbersToUnlock[i];
            int maxNumber = 12;
            if (!DataManager.isFullVersion)
                maxNumber = 10;

            // Compares by value, so every entry equal to the last number also loses its final
            // operand.
            if (tableNumber == learnTableNumbersToUnlock[learnTableNumbersToUnlock.Length - 1])
            {
                maxNumber --;
            }
            for (int j = 1; j <= maxNumber; j++)
            {
                DataManager.CompleteLearning(tableNumber, j);
            }
        }
    }

    [ContextMenu("Unlock Learning All Tables")]
    void UnlockLearningAllTables()
    {
        for (int i = 1; i <= 12; i++)
        {
            int maxNumber = 12;

            if (i == 12)
                maxNumber = 11;

            for (int j = 1; j <= maxNumber; j++)
            {
                DataManager.CompleteLearning(i, j);
            }
        }
    }
}
