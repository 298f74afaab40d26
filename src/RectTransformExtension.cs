/*
 * Resets a RectTransform to fill its parent with a 2-unit overhang on each side, optionally
 * enables a child PopupShow, and then activates the object.
 */
using UnityEngine;

public static class RectTransformExtension
{
    public static void AdjustBounds(this RectTransform rect, bool showComeDownAnim = true)
    {
        rect.localPosition = Vector3.zero;
        rect.localScale = Vector3.one;

        // With stretched anchors, these offsets push every edge 2 units past the anchors.
        rect.offsetMax = Vector2.one * 2f;
        rect.offsetMin = Vector2.one * -2f;

        // PopupShow is only enabled when a child has one and showComeDownAnim is true; otherwise
        // it is left as it was.
        if (rect.GetComponentInChildren<PopupShow>())
        {
            if(showComeDownAnim)
                rect.GetComponentInChildren<PopupShow>().enabled = true;
        }
        rect.gameObject.SetActive(true);
    }        
}
