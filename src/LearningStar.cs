/*
 * Swaps its image to the glow sprite when Glow is called.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Image))]
public class LearningStar : MonoBehaviour 
{
	public Sprite glowSprite;

	public void Glow()
	{
		GetComponent<Image> ().sprite = glowSprite;
	}
}
