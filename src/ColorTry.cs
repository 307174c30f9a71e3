/*
 * Colours the first child Renderer's material by passing hue, saturation and lightness to HSVToRGB
 * as hue, saturation and value; pressing Space shifts the hue.
 */
using UnityEngine;

public class ColorTry : MonoBehaviour
{
    public float hue; // Hue ranges from 0 to 1
    public float saturation = 1f; // Saturation ranges from 0 to 1
    public float lightness = 0.5f; // Lightness ranges from 0 to 1

    void Start()
    {
        GenerateColor();
    }

    void GenerateColor()
    {
        Color rainbowColor = Color.HSVToRGB(hue, saturation, lightness);
        GetComponentInChildren<Renderer>().material.color = rainbowColor;
    }

    public void ChangeColor(float deltaHue)
    {
        // Example: 0.8 + 0.437 = 1.237, which wraps to 0.237.
        hue = (hue + deltaHue) % 1;
        
        GenerateColor();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            GenerateColor();
            ChangeColor(0.437f);
        }
    }

}
