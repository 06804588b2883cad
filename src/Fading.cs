/*
 * Sits on the main camera and fades the screen: BeginFade sets the direction (1 towards dark, -1
 * towards clear), and each frame the full-screen black overlay's alpha moves by direction x speed x
 * Time.deltaTime, held within 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fading : MonoBehaviour {

    public Image overlay;
    public float fadeSpeed = 1.5f;
    float alpha;
    int fadeDir;

	// Update is called once per frame
	void Update () {
        alpha = Mathf.Clamp01(alpha + fadeDir * fadeSpeed * Time.deltaTime);
        overlay.color = new Color(0, 0, 0, alpha);
	}

    public void BeginFade(int direction)
    {
        fadeDir = direction;
    }
}
