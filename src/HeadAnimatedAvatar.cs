/*
 * Swaps the head to a happy or sad sprite and back to the normal one after animDuration seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeadAnimatedAvatar : MonoBehaviour
{
    public Image headImage;
    public Sprite normalSprite;
    public Sprite happySprite;
    public Sprite sadSprite;
    
    public float animDuration = 1f;

    private void SetNormalSprite()
    {
        headImage.sprite = normalSprite;
    }

    public void SetHappySprite()
    {
        headImage.sprite = happySprite;

        // Cancelling first restarts the timer, so the normal face returns animDuration after the
        // latest change.
        CancelInvoke("SetNormalSprite");

        Invoke("SetNormalSprite", animDuration);
    }

    public void SetSadSprite()
    {
        headImage.sprite = sadSprite;

        CancelInvoke("SetNormalSprite");

        Invoke("SetNormalSprite", animDuration);
    }
}
