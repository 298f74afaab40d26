/*
 * Runs a three-step learning sequence for one multiplication fact: listening, then recording, then
 * tracing, each shown by its own activity component. Init stores the operands and starts step 0.
 * Each activity's completion callback glows stars and reveals the Done button, and OnDonePressed
 * closes the current step and opens the next. Finishing tracing records the fact through
 * DataManager, may show one badge popup and raises OnLearningComplete. One further Done press
 * returns to the LearningModeSelection scene. currentActivityIndex is the only progress state, and
 * the step methods all read it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LearningActivities : MonoBehaviour {
    public delegate void LearningActivitiesCompleteDelgate();
    /// <summary>
    /// Raised when the tracing step ends in EndActivity; the null check there makes subscribing
    /// optional.
    /// </summary>
    public event LearningActivitiesCompleteDelgate OnLearningComplete;
    public LearningStar[] learningStars;
    public Image[] taskImages;
    public GameObject[] activityItemObjs;
    /// <summary>
    /// Shown when tracing ends, while activityItemObjs are hidden; Init only hides these and does
    /// not show the activity items again.
    /// </summary>
    public GameObject[] activityCompleteItemObjs;
    public ListeningActivity listeningActivity;
    public RecordingActivity recordingActivity;
    public TracingActivity tracingAcitvity;
    public BadgePopup badgePopupPrefab;
    public Button doneButton;
    /// <summary>
    /// Step index: 0 is listening, 1 is recording and 2 is tracing. It stays at 3 after tracing
    /// until Done is pressed again. Init does not reset it.
    /// </summary>
    private int currentActivityIndex;
    /// <summary>
    /// Passed unchanged to each activity's Activate, and also used to record completion and to pick
    /// the table for the next scene.
    /// </summary>
    private Operands operands;

    /// <summary>
    /// Highlights the current task image and activates the matching activity; an index outside 0..2
    /// only changes the images.
    /// </summary>
    private void StartActivity() {
        ActivateTaskImage(currentActivityIndex);
        switch(currentActivityIndex) {
            case 0:
                StartListeningActivity();
                break;
            case 1:
                StartRecordingActivity();
                break;
            case 2:
                StartTracingActivity();
                break;
        }
    }

    /// <summary>
    /// Closes the current step by hiding its activity; for tracing it also swaps the completion
    /// items, records the fact and checks badges. At index 3 no case matches, so only
    /// ActivateTaskImage runs, and it dims every image.
    /// </summary>
    private void EndActivity() {
        ActivateTaskImage(currentActivityIndex);
        switch(currentActivityIndex) {
            case 0:
                listeningActivity.gameObject.SetActive(false);
                break;
            case 1:
                recordingActivity.gameObject.SetActive(false);
                break;
            case 2:
                tracingAcitvity.gameObject.SetActive(false);
                for (int i = 0; i < activityCompleteItemObjs.Length; i++) {
                    activityCompleteItemObjs[i].SetActive(true);
                }
                for (int i = 0; i < activityItemObjs.Length; i++) {
                    activityItemObjs[i].SetActive(false);
                }
                SoundManager.SharedManager().PlayLevelUpSound();
                DataManager.CompleteLearning(operands.operand1, operands.operand2);
                // Only one badge is shown per completion: the selected-tables badge is checked
                // first, and the all-tables badge is considered only when that first condition
                // fails.
                if (DataManager.AreSelectedLearningTablesComplete() && !DataManager.IsBadgeAcquired(BadgeType.LearnSelected)) {
                    ShowBadgePopup(BadgeType.LearnSelected);
                }
                else if (DataManager.AreAllLearningTablesComplete() && !DataManager.IsBadgeAcquired(BadgeType.LearnAll)) {
                    ShowBadgePopup(BadgeType.LearnAll);
                }
                if (OnLearningComplete != null) {
                    OnLearningComplete();
                }
                break;
        }
    }

    /// <summary>
    /// Creates the popup as an inactive child of this object and hands it the badge type.
    /// </summary>
    private void ShowBadgePopup(BadgeType badgeType) {
        BadgePopup badge = Instantiate(badgePopupPrefab);
        badge.gameObject.SetActive(false);
        badge.transform.SetParent(this.transform);
        badge.GetComponent<RectTransform>().AdjustBounds(true);
        badge.Init(badgeType, null);
    }

    /// <summary>
    /// Sets the image at index to full alpha and the rest to 0.4, keeping their RGB. For example,
    /// index 1 of three images gives alphas 0.4, 1 and 0.4. An index past the end dims them all.
    /// </summary>
    private void ActivateTaskImage(int index) {
        for (int i = 0; i < taskImages.Length; i++) {
            Color imageColor = taskImages[i].color;
            if (index == i) {
                imageColor.a = 1.0f;
            }
            else {
                imageColor.a = 0.4f;
            }
            taskImages[i].color = imageColor;
        }
    }

    /// <summary>
    /// Glows every star up to and including index. Finishing step 1 therefore calls Glow on stars 0
    /// and 1, not only on star 1.
    /// </summary>
    private void ActivateStars(int index) {
        for (int i = 0; i < learningStars.Length; i++) {
            if (i <= index) {
                learningStars[i].Glow();
            }
        }
    }

    /// <summary>
    /// The callback runs when the activity reports completion; the three Start methods share this
    /// body and differ only in the activity they start.
    /// </summary>
    private void StartListeningActivity() {
        listeningActivity.Activate(operands, () => {
            SoundManager.SharedManager().PlayCollectItemSound();
            ActivateStars(currentActivityIndex);
            doneButton.gameObject.SetActive(true);
        });
    }

    private void StartRecordingActivity() {
        recordingActivity.Activate(operands, () => {
            SoundManager.SharedManager().PlayCollectItemSound();
            ActivateStars(currentActivityIndex);
            doneButton.gameObject.SetActive(true);
        });
    }

    private void StartTracingActivity() {
        tracingAcitvity.Activate(operands, () => {
            SoundManager.SharedManager().PlayCollectItemSound();
            ActivateStars(currentActivityIndex);
            doneButton.gameObject.SetActive(true);
        });
    }
    // MARK: Public methods
    public void Init(Operands operands) {
        // Enables this object's own AudioListener only when FindObjectOfType finds none in the
        // scene.
        if (FindObjectOfType<AudioListener>() == null) {
            GetComponent<AudioListener>().enabled = true;
        }
        this.operands = operands;
        this.gameObject.SetActive(true);
        // Listening is left for StartActivity to activate; the other two activities stay hidden
        // until their step starts.
        doneButton.gameObject.SetActive(false);
        recordingActivity.gameObject.SetActive(false);
        tracingAcitvity.gameObject.SetActive(false);
        for (int i = 0; i < activityCompleteItemObjs.Length; i++) {
            activityCompleteItemObjs[i].SetActive(false);
        }
        StartActivity();
    }

    /// <summary>
    /// Runs on each Done press. The presses after listening and recording move to the next step and
    /// hide Done again. The press after tracing leaves the index at 3 with Done still shown. The
    /// next press makes it 4 and loads LearningModeSelection with operand1 as the selected table.
    /// </summary>
    public void OnDonePressed() {
        SoundManager.SharedManager().PlayButtonClickSound();
        EndActivity();
        currentActivityIndex ++;
        if (currentActivityIndex < 3) {
            StartActivity();
            doneButton.gameObject.SetActive(false);
        }
        if (currentActivityIndex >= 4) {
            LearningModeSelection.selectedTableNumber = operands.operand1;
            SceneSwitcher.LoadScene("LearningModeSelection");
        }
    }
}
