/*
 * Holds a strip of water heights indexed by world x plus WaterController.off; each update refills
 * waterLevel with a travelling sine wave whose size is set by height. frontWaterLevel is only
 * allocated and zeroed here.
 */
using System;
using UnityEngine;

public class WaterLayer
{
    public float[] waterLevel;

    public float[] frontWaterLevel;

    public int ticks;

    public float height;

    public int off = UnityEngine.Random.Range(0, 100);

    public float waveLength = 100f;

    public float waveSpeed = 100f;

    public WaterLayer()
    {
        this.waterLevel = new float[WaterController.length];
        this.frontWaterLevel = new float[WaterController.length];
        for (int i = 0; i < this.waterLevel.Length; i++)
        {
            this.waterLevel[i] = 0f;
            this.frontWaterLevel[i] = 0f;
        }
    }

    public virtual void update()
    {
        this.ticks++;
        Camera camera = Camera.allCameras[0];
        int start = 0;
        int end = this.waterLevel.Length;
        // The whole strip is refreshed every tenth tick, phased by the random off, and during a
        // level's first ticks; otherwise only indices within detailWaterWindow of the camera are
        // refreshed.
        if ((this.ticks + this.off) % 10 != 0 && Level.current.intTicks > 4)
        {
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
        }
        bool isRandom = MainMenu.gameContext == "random";
        for (int i = start; i < end; i++)
        {
            // With waveSpeed 100, tickDivisor is 1 and the phase advances one index per tick; the
            // random context centers the wave on zero instead of spanning 0 to height.
            float tickDivisor = 100f / this.waveSpeed;
            if (isRandom)
            {
                this.waterLevel[i] = this.height * Mathf.Sin((i + (float)this.ticks / tickDivisor) / this.waveLength) / 2f;
            }
            else
            {
                this.waterLevel[i] = this.height * (1f + Mathf.Sin((i + (float)this.ticks / tickDivisor) / this.waveLength)) / 2f;
            }
        }
    }

    /// <summary>
    /// The cast truncates toward zero before the offset is added.
    /// </summary>
    public int xtoi(float x)
    {
        return (int)x + WaterController.off;
    }
}
