/*
 * Sets the CanvasScaler's width/height match to an Inspector-chosen value, but only on screens
 * with a tall aspect ratio of about 2.17. Other screens keep the scaler's existing setting.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent(typeof(CanvasScaler))]
public class IphoneXCanvasAdjustment : MonoBehaviour
{
    public float targetMatchWidthOrHeight;

    void Start()
    {
        if (IsIphoneX())
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = targetMatchWidthOrHeight;
        }
    }

    private bool IsIphoneX()
    {
        // Height divided by width, rounded to two places: 2340/1080 = 2.1667 rounds to 2.17 and
        // matches, while 1920/1080 gives 1.78 and does not.
        float screenRatio = (float)Screen.height / Screen.width;
        screenRatio = (float)System.Math.Round(screenRatio, 2);

        if (screenRatio == 2.17f)
        {
            return true;
        }

        return false;
    }
}
