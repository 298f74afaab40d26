/*
 * Calls a native iOS rating prompt through P/Invoke. On other platforms the call does nothing.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class NewAppRater : MonoBehaviour
{
    public static void ShowAppRate()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            NewAppRater.showAppRate();
        }
    }

    /// <summary>
    /// "__Internal" links a function compiled into the iOS player itself.
    /// </summary>
    [DllImport("__Internal")]
    private static extern void showAppRate();
}
