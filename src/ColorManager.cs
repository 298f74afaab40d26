/*
 * Maps multiplication table numbers 1 to 12 to a fixed text colour and outline colour. A private
 * table of TableColor entries is built once from 0–255 RGB values. The two public getters look an
 * entry up by its table number and return one of its colours, with white as the fallback.
 */
using UnityEngine;
using System.Linq;

public static class ColorManager
{
    private class TableColor
    {
        public int tableNumber;
        public Color textColor;
        public Color outlineColor;

        /// <summary>
        /// Takes each channel on the 0–255 scale and divides it by 255 into Unity's 0–1 range; for
        /// example, 219 becomes about 0.86.
        /// </summary>
        public TableColor(int tableNumber, float textRed, float textGreen, float textBlue, float outlineRed, float outlineGreen, float outlineBlue)
        {
            this.tableNumber = tableNumber;
            this.textColor = new Color(textRed / 255f, textGreen / 255f, textBlue / 255);
            this.outlineColor = new Color(outlineRed / 255f, outlineGreen / 255f, outlineBlue / 255);
        }
    }

    /// <summary>
    /// Holds one entry for each table number from 1 to 12, each with a text colour and a darker
    /// outline colour.
    /// </summary>
    private static readonly TableColor[] tableColors =
    {
        new TableColor(1, 219f, 70f, 57f,  66f, 11f, 0f),
        new TableColor(2, 2f, 153f, 152f,  0f, 15f, 4f),
        new TableColor(3, 255f, 102f, 153f,  44f, 11f, 41f),
        new TableColor(4, 255f, 214f, 31f,  15f, 7f, 4f),
        new TableColor(5, 47f, 130f, 219f,  27f, 33f, 47f),
        new TableColor(6, 136f, 77f, 212f,  29f, 15f, 47f),
        new TableColor(7, 128f, 128f, 128f,  15f, 15f, 14f),
        new TableColor(8, 163f, 98f, 59f,  43f, 17f, 0f),
        new TableColor(9, 51f, 51f, 153f,  6f, 18f, 18f),
        new TableColor(10, 219f, 161f, 57f,  66f, 34f, 0f),
        new TableColor(11, 191f, 33f, 27f,  26f, 4f, 18f),
        new TableColor(12, 255f, 102f, 51f,  43f, 10f, 0f),
    };

    public static Color GetTextColor(int tableNumber)
    {
        // Matches on the stored tableNumber field, not on the array position, so the entries could
        // be reordered without changing the results.
        TableColor tableColor = tableColors.ToList().Where(t => t.tableNumber == tableNumber).First();

        if (tableColor != null)
        {
            return tableColor.textColor;
        }

        return Color.white;
    }

    public static Color GetOutlineColor(int tableNumber)
    {
        // Uses the same lookup as GetTextColor but returns the outline colour.
        TableColor tableColor = tableColors.ToList().Where(t => t.tableNumber == tableNumber).First();

        if (tableColor != null)
        {
            return tableColor.outlineColor;
        }

        return Color.white;
    }
}
