/*
 * Fades a black overlay image: Start schedules a fade-in after 0.2 seconds, and while fading, each
 * frame moves alpha by 0.01 toward clear or opaque. Passing 0 or 1 stops the fade, clamps alpha
 * and flips the direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Fade : MonoBehaviour
{
    [SerializeField]
    private RawImage fadeimage;

    private bool canFade;
    private bool direction = true;
    private float currentAlpha = 1;

    private void Start()
    {
        Invoke("FadeIn", 0.2f);
    }

    private void Update()
    {
        if (!canFade) { return; }

        if (direction)
        {
            currentAlpha -= 0.01f;
        }
        else
        {
            currentAlpha += 0.01f;
        }

        fadeimage.color = new Color(0.0f, 0.0f, 0.0f, currentAlpha);

        // The flipped direction is only a default, because FadeIn and FadeOut each set direction
        // explicitly.
        if(currentAlpha > 1 || currentAlpha < 0)
        {
            canFade = false;
            direction = !direction;
            currentAlpha = Mathf.Clamp(currentAlpha, 0, 1);
        }
    }

    public void FadeIn()
    {
        if(fadeimage == null) { return; }

        direction = true;
        canFade = true;
    }

    public void FadeOut()
    {
        if (fadeimage == null) { return; }

        direction = false;
        canFade = true;
    }
}
