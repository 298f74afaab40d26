/*
 * Lets the learner paint over letter sprites by touch or mouse and detects when each letter is
 * filled. ShowLetter replaces the current letters with one prefab per digit, or one prefab for a
 * non-numeric value, and records each letter's valid pixels. Every frame, Update paints a circle
 * of pixels under the pointer and counts newly painted pixels per letter. On release, once the
 * fill check is enabled, CheckIfFillingComplete compares the counts and runs the callback.
 * validPixelsList and coloredPixelsList are parallel lists, indexed by TracingLetter.Index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class TracingController : MonoBehaviour {
    public Camera lettersCamera;
    private Color colorToFill;
    /// <summary>
    /// Radius, in texture pixels, of the painted circle.
    /// </summary>
    private const int brushSize = 100;
    /// <summary>
    /// Per letter, the colors of pixels with nonzero alpha returned by TracingLetter.Init; only
    /// their counts are used.
    /// </summary>
    private List<List<Color>> validPixelsList = new List<List<Color>>();
    /// <summary>
    /// Per letter, one entry per painted pixel; its count is compared with validPixelsList.
    /// </summary>
    private List<List<Color>> coloredPixelsList = new List<List<Color>>();
    private Action CompletionCallback;
    /// <summary>
    /// Set 0.5 s after ShowLetter and cleared on completion, which stops repeated callbacks until
    /// it is set again.
    /// </summary>
    private bool canCheckForFillComplete;

	void Update () {
        CheckForColoring();
	}

    private void OnDestroy() {
        CancelInvoke();
        RemoveAllPixelLists();
    }

    private void RemoveAllPixelLists () {
        RemoveListOfLists(validPixelsList);
        RemoveListOfLists(coloredPixelsList);
    }

    private void RemoveListOfLists (List<List<Color>> list) {
        if (list != null && list.Count > 0) {
            for (int i = 0; i < list.Count; i++) {
                List<Color> subList = list[i];
                if (subList != null && subList.Count > 0) {
                    list.Remove(subList);
                    subList.Clear();
                    subList = null;
                }
            }
            list.Clear();
            list = null;
        }
    }

    /// <summary>
    /// On Android and iOS only the first touch counts: the Began and Moved phases paint, and other
    /// phases check for completion. On other platforms a held left button paints, and the frame it
    /// is released checks.
    /// </summary>
    private void CheckForColoring() {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if (Input.touchCount > 0) {
                Touch touch = Input.touches[0];
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) {
                    ColorPixels(touch.position);
                }
                else if (canCheckForFillComplete) {
                    CheckIfFillingComplete();
                }
            }
        }
        else {
            if (Input.GetMouseButton(0)) {
                ColorPixels(Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0) && canCheckForFillComplete) {
                CheckIfFillingComplete();
            }
        }
    }

    /// <summary>
    /// Locates the touch in the hit sprite's texture; for example, u 0.5 on a 400-pixel-wide
    /// texture gives x 200. It then paints every pixel within brushSize of that point that has
    /// nonzero alpha and differs from colorToFill. Each painted pixel adds one entry to
    /// coloredPixelsList for the letter on the hit sprite's parent, and a single Apply uploads all
    /// changes.
    /// </summary>
    private void ColorPixels(Vector3 touchPos) {
        float u = GetUValue(touchPos);
        float v = GetVValue(touchPos);
        // -2 is the no-hit value returned by GetValue.
        if (u != -2 && v != -2) {
            SpriteRenderer hitSpriteRenderer = GetHitSpriteRenderer(touchPos);
            Texture2D tex = hitSpriteRenderer.sprite.texture;
            int xPixelOffset = (int)(u * tex.width);
            int yPixelOffset = (int)(v * tex.height);
            List<Vector2> nearbyPixels = GetNearbyPixels(tex, xPixelOffset, yPixelOffset, brushSize);
            for (int i = 0; i < nearbyPixels.Count; i++) {
                int x = (int)nearbyPixels[i].x;
                int y = (int)nearbyPixels[i].y;
                float distance = Vector2.Distance(new Vector2(xPixelOffset, yPixelOffset), new Vector2(x, y));
                // Trims the square from GetNearbyPixels to a circle of radius brushSize.
                if (distance > brushSize) {
                    continue;
                }
                Color pixelColor = tex.GetPixel(x, y);
                // Only pixels inside the letter shape, with alpha above 0, that differ from
                // colorToFill are painted and counted.
                if (x >= 0 && y >= 0 && x <= tex.width && y <= tex.height && pixelColor.a > 0 && pixelColor != colorToFill) {
                    int currentIndex = hitSpriteRenderer.transform.parent.GetComponent<TracingLetter>().Index;
                    coloredPixelsList[currentIndex].Add(colorToFill);
					tex.SetPixel(x, y, colorToFill);
                }
            }
            tex.Apply(false);
        }
    }
    
    /// <summary>
    /// A letter passes when its painted count reaches its valid count minus 6 percent, rounded
    /// down: 1000 valid pixels give a margin of 60, so 940 painted pixels suffice. Every letter
    /// must pass, and having no letters means not complete. Letters are matched to lists by their
    /// order under this object, which is the order AddLetter parented them.
    /// </summary>
    private void CheckIfFillingComplete() {
        bool isComplete = true;
        TracingLetter[] letters = this.GetComponentsInChildren<TracingLetter>();
        for (int i = 0; i < letters.Length; i++) {
            List<Color> validColors = validPixelsList[i];
            List<Color> colouredColors = coloredPixelsList[i];
            int falseMargin = (int)(validColors.Count * 0.06f);
            if (colouredColors.Count < validColors.Count - falseMargin) {
                isComplete = false;
                break;
            }
        }
        if (letters.Length == 0) {
            isComplete = false;
        }
        if (isComplete) {
            canCheckForFillComplete = false;
            if (CompletionCallback != null) {
                CompletionCallback();
            }
        }
    }

    /// <summary>
    /// Returns every position in the square from -strength to +strength around (x, y), which is
    /// (2·100+1)² = 40401 positions for brushSize 100. Coordinates wrap with %, which in C# keeps
    /// negative values negative; for example, -5 % 400 is -5.
    /// </summary>
    private List<Vector2> GetNearbyPixels(Texture2D tex, int x, int y, int strength) {
        List<Vector2> pixels = new List<Vector2>();

        int width = tex.width;
        int height = tex.height;

        for (int u = -strength; u <= strength; u++) {
            for (int v = -strength; v <= strength; v++) {
                int q = (x + u) % width;
                int r = (y + v) % height;
                Vector2 pixel = new Vector2(q, r);
                pixels.Add(pixel);
            }
        }
        return pixels;
    }

    /// <summary>
    /// The x fraction comes from a downward ray and the y fraction from a rightward one.
    /// </summary>
    private float GetUValue(Vector3 touchPos) {
        float xOffset = GetValue(touchPos, Vector3.down, true);
        return xOffset;
    }

    private float GetVValue(Vector3 touchPos) {
        float yOffset = GetValue(touchPos, Vector3.right, false);
        return yOffset;
    }

    /// <summary>
    /// Casts a 2D ray from the pointer's world position in dir and returns the hit point's fraction
    /// across the collider bounds on one axis: 0 at the min edge and 1 at the max. It returns -2
    /// when nothing is hit.
    /// </summary>
    private float GetValue(Vector3 touchPos, Vector3 dir, bool isX) {
        float offset = -2;
        Vector2 drawPos = lettersCamera.ScreenToWorldPoint(touchPos);
        RaycastHit2D hit = Physics2D.Raycast(drawPos, dir);
        if (hit) {
            if (isX) {
                offset = (hit.point.x - hit.collider.bounds.min.x) / hit.collider.bounds.size.x;
            }
            else {
                offset = (hit.point.y - hit.collider.bounds.min.y) / hit.collider.bounds.size.y;
            }
        }
        return offset;
    }

    /// <summary>
    /// Uses the same downward ray as GetUValue, so the hit here is the collider that produced u.
    /// </summary>
    private SpriteRenderer GetHitSpriteRenderer(Vector3 touchPos) {
        SpriteRenderer hitSpriteRenderer = null;
        Vector2 drawPos = lettersCamera.ScreenToWorldPoint(touchPos);
        RaycastHit2D hit = Physics2D.Raycast(drawPos, Vector3.down);
        if (hit) {
            hitSpriteRenderer = hit.transform.GetComponent<SpriteRenderer>();
        }
        return hitSpriteRenderer;
    }

    /// <summary>
    /// Loads the prefab named TracingLetter plus letterVal from Resources, such as TracingLetter7
    /// or TracingLetterx. It places the prefab under this object at xPos with the given scale and
    /// appends its valid pixels; index becomes the letter's Index.
    /// </summary>
    private void AddLetter(string letterVal, float scale, float xPos, int index) {
        TracingLetter tracingLetter = Instantiate(Resources.Load("TracingLetters/TracingLetter" + letterVal, typeof(TracingLetter))) as TracingLetter;
        tracingLetter.transform.SetParent(this.transform);
        tracingLetter.transform.localScale = Vector3.one * scale;
        tracingLetter.transform.localPosition = new Vector3(xPos, 0, tracingLetter.transform.localPosition.z);
        List<Color> validPixelColors = tracingLetter.Init(index);
        validPixelsList.Add(validPixelColors);
    }

    /// <summary>
    /// Shrinks multi-digit values: 3 digits give 0.7, 2 digits give 0.85, and anything else gives
    /// 1.
    /// </summary>
    private float GetScale(int maxDigits) {
        float scale = 1;
        if (maxDigits == 3) {
            scale = 0.7f;
        }
        else if (maxDigits == 2) {
            scale = 0.85f;
        }
        return scale;
    }

    /// <summary>
    /// Picks a horizontal slot from the digit count and position. One digit sits at -0.15, and two
    /// digits at -1.9 and 1.6. Three digits sit at -2.65, then a middle offset that depends on the
    /// digit (0 to 4 have their own offsets, while 5 to 9 keep -0.15), then 2.35. For example, 144
    /// gives -2.65, -0.49 and 2.35.
    /// </summary>
    private float GetXPosition(int maxDigits, int currentIndex, int digit) {
        float xPos = -0.15f;
        if (maxDigits == 2) {
            switch(currentIndex) {
                case 0:
                    xPos = -1.9f;
                    break;
                case 1:
                    xPos = 1.6f;
                    break;
            }
        }
        else if (maxDigits == 3) {
            switch(currentIndex) {
                case 0:
                    xPos = -2.65f;
                    break;
                case 1:
                    switch(digit) {
                        case 0:
                            xPos = -0.35f;
                            break;
                        case 1:
                            xPos = -0.15f;
                            break;
                        case 2:
                            xPos = -0.25f;
                            break;
                        case 3:
                            xPos = -0.25f;
                            break;
                        case 4:
                            xPos = -0.49f;
                            break;
                    }
                    break;
                case 2:
                    xPos = 2.35f;
                    break;
            }
        }
        return xPos;
    }

    /// <summary>
    /// Collects the children first and destroys them afterwards, so the hierarchy is not changed
    /// while it is being iterated; Destroy takes effect at the end of the frame.
    /// </summary>
    private void RemovePreviousLetters() {
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in this.transform) children.Add(child.gameObject);
        children.ForEach(child => Destroy(child));
    }

    private void EnableFillCheck() {
        canCheckForFillComplete = true;
    }
    // MARK: Public methods
    public void ShowLetter(string val, Color colorToFill, Action CompletionCallback) {
        this.CompletionCallback = CompletionCallback;
        this.colorToFill = colorToFill;
        int digit = 0;
        RemovePreviousLetters();
        RemoveAllPixelLists();
        validPixelsList = new List<List<Color>>();
        coloredPixelsList = new List<List<Color>>();
        bool isParsable = int.TryParse(val, out digit);
        if (isParsable) {
            string[] digits = val.Select(character => character.ToString()).ToArray();
            float scale = GetScale(digits.Length);
            for (int i = 0; i < digits.Length; i++) {
                AddLetter(digits[i], scale, GetXPosition(digits.Length, i, int.Parse(digits[i])), i);
                coloredPixelsList.Add(new List<Color>());
            }
        }
        else {
            AddLetter(val, 1.0f, 0.0f, 0);
            coloredPixelsList.Add(new List<Color>());
        }
        Invoke("EnableFillCheck", 0.5f);
    }
}
