using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent (typeof (Button))]
public class LanguageButton : MonoBehaviour 
{
	public string languageKey;

	public delegate void LanguageButtonDelegate(string key);
	public event LanguageButtonDelegate OnLanguageButtonPressed;

	void Awake()
	{
		// Added once, so hiding and showing the settings popup again fires one event per click.
		GetComponent<Button> ().onClick.AddListener (() => {
			if(OnLanguageButtonPressed != null)
				OnLanguageButtonPressed(languageKey);
		});
	}
    /// <summary>
    /// Collecting all images to change their opacity to make them differ when they are active
    /// </summary>
    /// <returns></returns>
	Image [] GetMyImages()
    {
        // GetComponentsInChildren also returns this object's own Image, so the root Image can
        // appear twice in the list; setting alpha twice does no harm.
        List<Image> myImages = new List<Image>();
        Image[] probableImagefromComponent = GetComponents<Image>();
		Image[] imagesToSetAlpha = GetComponentsInChildren<Image>();
        for(int i=0;i<probableImagefromComponent.Length;i++)
        {
            myImages.Add(probableImagefromComponent[i]);
        }
        for(int i=0;i<imagesToSetAlpha.Length;i++)
        {
            myImages.Add(imagesToSetAlpha[i]);
        }
        return myImages.ToArray();
    }

	void SetOpacity(float alpha)
	{
		Image[] imagesToSetAlpha = GetMyImages ();
		for(int i=0;i<imagesToSetAlpha.Length;i++)
		{
			Color imageColor = imagesToSetAlpha[i].color;
			imagesToSetAlpha[i].color = new Color(imageColor.r,imageColor.g,imageColor.b,alpha);
		}
	}

	/// <summary>
	/// Full opacity marks the active language and 0.5 the others; only alpha is changed, RGB is
	/// kept.
	/// </summary>
	public void MakeActive()
	{
		SetOpacity (1.0f);
	}

	public void MakeDeactive()
	{
		SetOpacity (0.5f);
	}
}
