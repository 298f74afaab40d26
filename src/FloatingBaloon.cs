/*
 * A UI balloon image that can show a flying sprite or pop; popping plays a sound, shows the pop
 * sprite and deactivates the object one second later, after which neither call does anything.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class FloatingBaloon : MonoBehaviour {

	private bool isActive = true;
	public Sprite popSprite;
	public Sprite flyingSprite;
	public float flyingSpriteXPosAdjustVal = 47f;

	void Hide(){
		gameObject.SetActive (false);
	}


    public void Pop()
    {
        if (isActive == true)
        {
            SoundManager.SharedManager().PlayPopSound();
            CancelInvoke("Hide");
            isActive = false;
            GetComponent<Image>().sprite = popSprite;
            // Resizes the image to the new sprite's pixel size so it isn't stretched to the old
            // sprite's rectangle.
            GetComponent<Image>().SetNativeSize();
            Invoke("Hide", 1);
        }
    }
    public void Fly()
    {
        if (isActive == true)
        {
            GetComponent<Image>().sprite = flyingSprite;
            GetComponent<Image>().SetNativeSize();

            // Fly leaves isActive unchanged, so each call shifts again: x 100 becomes 147, then
            // 194.
            transform.localPosition = new Vector3(
            transform.localPosition.x + flyingSpriteXPosAdjustVal,
             transform.localPosition.y,
             transform.localPosition.z);
        }
    }
    public bool IsActive
    {
        get { return isActive; }
    }
}
