/*
 * Produces a random x/y camera offset from a magnitude that decays by 20% on each update.
 */
using UnityEngine;

public class ScreenShake 
{
    public float currentMagnitude = 0f;
    public Vector3 currentShake = Vector3.zero;
    public int nextShake = 10;

    public void shake(float amount)
    {

    }

    public void update()
    {
        // nextShake starts at 10 and is held at 0 once it goes negative. After the first ten
        // updates, a new offset is rolled on every update.
        currentMagnitude *= 0.8f;
        nextShake--;
        if (nextShake < 0)
        {
            nextShake = 0;
            Vector3 shakeOffset = new Vector3();
            shakeOffset.x = Random.Range(-currentMagnitude, currentMagnitude);
            shakeOffset.y = Random.Range(-currentMagnitude, currentMagnitude);
            currentShake = shakeOffset;
        }

    }

    public Vector3 getShake()
    {
        return currentShake;
    }
}
