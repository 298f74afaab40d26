/*
 * Shows the logo sprite, size and height that match the current language. It applies them again
 * whenever LocalizationManager reports a language change while this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[RequireComponent (typeof (Image))]
public class Logo : MonoBehaviour {
	public LogoInfo[] logoInfo;

	void OnEnable()
	{
		AssignSprite ();
		LocalizationManager.OnChangeLanguage += OnChangeLanguage;
	}

	void OnDisable()
	{
		LocalizationManager.OnChangeLanguage -= OnChangeLanguage;
	}

	void OnChangeLanguage()
	{
		AssignSprite ();
	}

	void AssignSprite()
	{
		Image img = GetComponent<Image> ();
		// First() throws if logoInfo has no entry for the current language key; only the y
		// position is changed.
		LogoInfo info = logoInfo.Where(l=>l.languageKey.Equals(LocalizationManager.GetCurrentLanguageKey())).First();
		img.sprite = info.logo;
		img.SetNativeSize ();
		img.GetComponent<RectTransform> ().sizeDelta = info.size;
		transform.localPosition = new Vector3 (transform.localPosition.x, info.localYPos, transform.localPosition.z);
	}
}

[System.Serializable]
public class LogoInfo
{
	public string languageKey;
	public Sprite logo;
	public Vector2 size;
	public float localYPos;
}
