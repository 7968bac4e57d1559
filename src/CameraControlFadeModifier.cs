/*
 * Holds one fade or flash overlay: each update call advances it, and getAlpha gives its opacity,
 * with an active flash overriding the fade.
 */
using UnityEngine;

public class CameraControlFadeModifier 
{
    public Color getColor()
    {
        return flashColor;
    }

    public string name;
    public Color flashColor;
    public float flashTicks = 0;
    public float flashAmount = 0;
    public float flashLength = 10;
    public float flashBloom = 0;
    public bool flashFadeAudio = false;
    public float fade = 0f;

    public void update()
    {
        fade = Interpolation.clamp(fade, 0f, 1f);
        if (flashBloom > 0)
        {
            flashBloom -= 0.01f;
        }
        if (name == "menufade")
        {
            fade -= 0.01f;
        }
        if (name == "introfade")
        {
            fade -= 0.002f;
        }
        // A flash counts up from any positive value and switches off once it passes flashLength.
        if (flashTicks > 0)
        {
            flashTicks++;
        }
        if (flashTicks > flashLength)
        {
            flashTicks = 0;
        }
    }

    public float getAlpha()
    {
        if (flashTicks > 0)
        {
            // Example: flashAmount 1, flashLength 10 and flashTicks 4 give an alpha of 0.6.
            return flashAmount * (1-(flashTicks/flashLength));
        }
        return Interpolation.clamp(fade, 0f, 1f);
    }
}
