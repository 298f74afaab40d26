using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Makes scene and prefab objects as the inspector would have them: named, parented and wired.
/// The art is missing, so every sprite is a blank placeholder.
/// </summary>
public static class Build
{
    /// <summary>
    /// A UI object (with a RectTransform) under the parent.
    /// </summary>
    public static GameObject UI(string name, Transform parent, params Type[] componentTypes)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type type in componentTypes)
        {
            go.AddComponent(type);
        }
        return go;
    }

    public static T UI<T>(string name, Transform parent) where T : Component
    {
        return UI(name, parent, typeof(T)).GetComponent<T>();
    }

    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        Text label = UI<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// A label with an Outline, as the game's question and answer texts have.
    /// </summary>
    public static Text OutlinedLabel(string name, Transform parent, string text = "")
    {
        Text label = Label(name, parent, text);
        label.gameObject.AddComponent<Outline>();
        return label;
    }

    public static LocalizedText LocalizedLabel(string name, Transform parent, string textKey)
    {
        GameObject go = UI(name, parent);
        LocalizedText localized = go.AddComponent<LocalizedText>();
        localized.textKey = textKey;
        return localized;
    }

    public static Image Picture(string name, Transform parent, string spriteName = null)
    {
        Image image = UI<Image>(name, parent);
        image.sprite = Placeholder(spriteName ?? name);
        return image;
    }

    /// <summary>
    /// A button with an image, calling the handler on a tap, as an inspector On Click entry does.
    /// </summary>
    public static Button Button(string name, Transform parent, UnityAction handler = null)
    {
        GameObject go = UI(name, parent, typeof(Image), typeof(Button));
        go.GetComponent<Image>().sprite = Placeholder(name);
        Button button = go.GetComponent<Button>();
        if (handler != null)
        {
            button.onClick.AddListener(handler);
        }
        return button;
    }

    /// <summary>
    /// The Yes and No buttons of a question popup.
    /// </summary>
    public static Button[] YesNo(Transform parent, UnityAction yesHandler, UnityAction noHandler)
    {
        return new[] { Button("Yes", parent, yesHandler), Button("No", parent, noHandler) };
    }

    /// <summary>
    /// A toggle whose tap handler runs after the tap has flipped it, as an inspector pointer-click
    /// entry does.
    /// </summary>
    public static Toggle Toggle(string name, Transform parent, UnityAction handler)
    {
        GameObject go = UI(name, parent, typeof(Image), typeof(Toggle), typeof(ToggleTap));
        go.GetComponent<ToggleTap>().onTap.AddListener(handler);
        return go.GetComponent<Toggle>();
    }

    /// <summary>
    /// A popup's root: inactive in the prefab, with PopupShow (disabled) and PopupHide.
    /// </summary>
    public static GameObject Popup(string name)
    {
        GameObject go = UI(name, null, typeof(Image), typeof(PopupHide));
        go.AddComponent<PopupShow>().enabled = false;
        go.SetActive(false);
        return go;
    }

    public static GameObject Canvas(string name = "Canvas")
    {
        GameObject canvas = UI(name, null, typeof(CanvasScaler), typeof(IphoneXCanvasAdjustment));
        canvas.GetComponent<IphoneXCanvasAdjustment>().targetMatchWidthOrHeight = 1;
        return canvas;
    }

    public static Camera MainCamera()
    {
        GameObject go = new GameObject("Main Camera", typeof(Camera), typeof(ScaleableCamera), typeof(AudioListener));
        go.transform.position = new Vector3(0, 0, -10);
        return go.GetComponent<Camera>();
    }

    /// <summary>
    /// A blank sprite of the given size in pixels; opaque where the art would be.
    /// </summary>
    public static Sprite Placeholder(string name, int width = 4, int height = 4)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.name = name;
        texture.SetPixels(Enumerable.Repeat(Color.white, width * height).ToArray());
        return Sprite.Create(texture, new Rect(0, 0, width, height), Vector2.one * 0.5f);
    }
}

/// <summary>
/// The pointer-click entry that the game's toggles carry in the inspector: it calls the toggle's
/// handler once a tap has flipped it.
/// </summary>
public class ToggleTap : MonoBehaviour
{
    public readonly UnityEvent onTap = new UnityEvent();
}
