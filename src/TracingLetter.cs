/*
 * Prepares a letter's paintable sprite. Init clones the filled image's texture, sets every pixel
 * with alpha above 0 to alpha 0.01, and returns those pixels so TracingController can measure how
 * much has been painted.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SpriteRenderer))]
public class TracingLetter : MonoBehaviour {
    public SpriteRenderer filledImage;

    /// <summary>
    /// Cloning the texture keeps painting off the shared asset. Each pixel with alpha above 0 keeps
    /// its RGB but gets alpha 0.01, so it stays faintly visible and still passes the alpha test in
    /// ColorPixels. The returned list has one entry per such pixel, and the new sprite uses the
    /// full texture with a centered pivot.
    /// </summary>
    public List<Color> Init(int index) {
        float bias = 0.01f;
        Texture2D filledTexture = Instantiate(filledImage.sprite.texture);
        Sprite filledSprite = Sprite.Create(filledTexture, new Rect(0, 0, filledTexture.width, filledTexture.height), Vector2.one*0.5f);
        Color[] filledColors = filledSprite.texture.GetPixels();
        List<Color> validPixelColors = new List<Color>();
        for (int i = 0; i < filledColors.Length; i++) {
            if (filledColors[i].a > 0) {
                filledColors[i].a = bias;
                validPixelColors.Add(filledColors[i]);
            }
        }
        filledSprite.texture.SetPixels(filledColors);
        filledSprite.texture.Apply(false);
        filledImage.sprite = filledSprite;
        Index = index;
        return validPixelColors;
    }

    /// <summary>
    /// The letter's position in ShowLetter's list; ColorPixels uses it to choose which
    /// coloredPixelsList entry to grow.
    /// </summary>
    public int Index { get; private set; }

    // The texture copy and sprite that Init made go with the letter.
    private void OnDestroy() {
        Destroy(filledImage.sprite.texture);
        Destroy(filledImage.sprite);
    }
}
