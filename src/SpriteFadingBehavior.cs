/*
 * Makes the Image on glowingObject pulse while the pointer hovers this element. Entering resets a
 * timer that Update turns into a sine-driven alpha each frame. Leaving stops the timer and hides
 * the image again, and Start makes it fully transparent so nothing shows before the first hover.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpriteFadingBehavior : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	private float opacity;
    private bool pulsing;
    private float elapsedTime;
    public float fadingSpeed;

    public GameObject glowingObject;

	// Use this for initialization
	void Start () {
		pulsing = false;
        elapsedTime = 0;
        Color c = glowingObject.GetComponent<Image>().color;
        c.a = 0;
        glowingObject.GetComponent<Image>().color = c;
	}
	
	// Update is called once per frame
	void Update () {
		if (pulsing){
			elapsedTime += Time.deltaTime;
			// The 255 factors cancel, so alpha is |sin(elapsedTime * fadingSpeed)| in 0..1; with
			// fadingSpeed 2 it peaks near 0.79 s and falls back to zero near 1.57 s.
			float oldAlpha = 255 * Mathf.Abs (Mathf.Sin(elapsedTime * fadingSpeed)) / 255;
			if (oldAlpha > 255){
				oldAlpha = 255;
			}
            if (oldAlpha < 0) {
                oldAlpha = 0;
            }
			Color c = glowingObject.GetComponent<Image>().color;
			c.a = oldAlpha;
			glowingObject.GetComponent<Image>().color = c;
		}
	}

    public void OnPointerEnter(PointerEventData e) {
        pulsing = true;
        // Restarting at zero makes each hover begin from a transparent image, because sin(0) is 0.
        elapsedTime = 0;
    }

    public void OnPointerExit(PointerEventData e) {
        pulsing = false;
        elapsedTime = 0;
        Color c = glowingObject.GetComponent<Image>().color;
        c.a = 0;
        glowingObject.GetComponent<Image>().color = c;
    }
}
