/*
 * Shows its icon only if this badge is acquired, rechecked per enable.
 */
using UnityEngine;

public class Badge : MonoBehaviour {

    public BadgeType badgeType;
    public GameObject iconObj;

    private void OnEnable()
    {
        iconObj.SetActive(DataManager.IsBadgeAcquired(badgeType));
    }
}
