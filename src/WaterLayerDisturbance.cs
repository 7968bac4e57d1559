/*
 * Sums short-lived ripples into frontWaterLevel; this update replaces the base sine wave and
 * leaves waterLevel untouched. addDisturbance queues a Wave, and each update ages every wave, adds
 * its ripple over the camera window and removes it after 500 ticks.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterLayerDisturbance : WaterLayer
{
    public List<Wave> waves = new List<Wave>();

    public void addDisturbance(float x, float amount)
    {
        // Amount is clamped to ±3 keeping its sign, so -7 becomes -3; below 0.1 it is dropped, and
        // once more than five waves exist anything below 0.5 is dropped too.
        if (Mathf.Abs(amount) > 3f)
        {
            amount = 3f * amount / Mathf.Abs(amount);
        }
        if (Mathf.Abs(amount) < 0.1f)
        {
            return;
        }
        if (this.waves.Count > 5 && Mathf.Abs(amount) < 0.5f)
        {
            return;
        }
        Wave item = new Wave
        {
            centerx = x,
            magnitude = amount
        };
        this.waves.Add(item);
    }

    public override void update()
    {
        // The whole strip is cleared, but ripples are added only within the camera window.
        for (int i = 0; i < this.waterLevel.Length; i++)
        {
            this.frontWaterLevel[i] = 0f;
        }
        List<Wave> finished = null;
        Camera camera = Camera.allCameras[0];
        int start = 0;
        int end = this.waterLevel.Length;
        int windowStart = this.xtoi(camera.transform.position.x - GameConfig.detailWaterWindow);
        int windowEnd = this.xtoi(camera.transform.position.x + GameConfig.detailWaterWindow);
        if (windowStart > start)
        {
            start = windowStart;
        }
        if (windowEnd < end)
        {
            end = windowEnd;
        }
        foreach (Wave current in this.waves)
        {
            current.time++;
            if (current.time >= 500f)
            {
                // Finished waves are collected and removed after the loop, because removing inside
                // foreach would throw.
                if (finished == null)
                {
                    finished = new List<Wave>();
                }
                finished.Add(current);
            }
            else
            {
                // Decay falls fast: about 0.27 at time 1, 0.03 at time 250 and zero at 500.
                float decay = 1f - Mathf.Pow(current.time / 500f, 0.05f);
                for (int j = start; j < end; j++)
                {
                    // Inverse of xtoi, giving the world x of index j.
                    float x = j - WaterController.off;
                    float distance = Mathf.Abs(x - current.centerx);
                    // Clamping distance to 1 keeps the amplitude bounded near the center.
                    if (distance < 1f)
                    {
                        distance = 1f;
                    }
                    float exponent = 1f;
                    if (exponent < 0.1f)
                    {
                        exponent = 0.1f;
                    }
                    float falloff = Mathf.Pow(distance, exponent);
                    float offset = decay / falloff;
                    // Points of equal phase move toward centerx by 1/20 unit per tick.
                    offset *= -Mathf.Sin(distance + current.time / 20f) * 2f;
                    // The ripple ramps in over the first three ticks.
                    if (current.time < 3f)
                    {
                        offset *= current.time / 3f;
                    }
                    offset *= current.magnitude;
                    this.frontWaterLevel[j] += offset;
                }
            }
        }
        if (finished != null)
        {
            foreach (Wave wave in finished)
            {
                this.waves.Remove(wave);
            }
        }
    }
}
