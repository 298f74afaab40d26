using UnityEngine;

/// <summary>
/// Start of the Learning scene: runs the activities for the fact picked on the selection screen.
/// </summary>
public class Learning : MonoBehaviour
{
    public LearningActivities learningActivities;

    void Start()
    {
        learningActivities.Init(LearningModeSelection.savedData);
    }
}
