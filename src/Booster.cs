/*
 * A button with a use counter that starts at 2: each click asks OnUsedBooster whether the use
 * counts, and only a true reply takes one off the count.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class Booster : MonoBehaviour
{
    public delegate bool BoosterUseDelegate(BoosterType type, Booster booster);
    public event BoosterUseDelegate OnUsedBooster;

    public BoosterType boosterType;
    public Text boosterCountText;

    private const int maxBoosters = 2;
    private int currentBoosters;

    private void Start()
    {
        this.currentBoosters = Booster.maxBoosters;
        boosterCountText.text = this.currentBoosters.ToString();

        GetComponent<Button>().onClick.AddListener(delegate
           {
               // At zero uses, or with no subscriber, clicks do nothing, although the button can
               // stay interactable.
               if (this.currentBoosters > 0 && OnUsedBooster != null)
               {
                   var isBoosterUsable = OnUsedBooster(this.boosterType, this);

                   if (isBoosterUsable)
                   {
                       this.currentBoosters--;
                       boosterCountText.text = this.currentBoosters.ToString();
                   }
               }
        });
    }

    public void Disable()
    {
        // Interactable state is separate from the count, so Enable never restores used-up
        // boosters.
        GetComponent<Button>().interactable = false;
    }

    public void Enable()
    {
        GetComponent<Button>().interactable = true;
    }
}

public enum BoosterType
{
    kPause,
    kRemove2WrongAns,
    kSkip
}
