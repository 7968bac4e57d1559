/*
 * Each frame, wraps particles that stray outside a box around the camera back into it by shifting
 * them the box's full width or height, so the particle field seems endless as the camera moves.
 */
using UnityEngine;

public class LockParticlesToScreen : MonoBehaviour
{
    public float xOffset = 25f;

    public float yOffset = 15f;

    private void Start()
    {
    }

    private void Update()
    {
        // cameraOffset is the first camera's position relative to this object.
        Camera camera = Camera.allCameras[0];
        Vector3 cameraOffset = camera.transform.position;
        cameraOffset -= base.transform.position;
        ParticleSystem.Particle[] particleArray = new ParticleSystem.Particle[base.particleSystem.particleCount];
        int count = base.particleSystem.GetParticles(particleArray);
        for (int i = 0; i < particleArray.Length; i++)
        {
            Vector3 position = particleArray[i].position;
            // Each axis shifts at most once per frame: with xOffset 25 and camera x 0, a particle
            // at -30 moves to 20, while one at -80 needs two frames.
            if (position.x < cameraOffset.x - this.xOffset)
            {
                position.x += this.xOffset + this.xOffset;
            }
            if (position.x > cameraOffset.x + this.xOffset)
            {
                position.x -= this.xOffset + this.xOffset;
            }
            if (position.y < cameraOffset.y - this.yOffset)
            {
                position.y += this.yOffset + this.yOffset;
            }
            if (position.y > cameraOffset.y + this.yOffset)
            {
                position.y -= this.yOffset + this.yOffset;
            }
            particleArray[i].position = position;
        }
        base.particleSystem.SetParticles(particleArray, particleArray.Length);
    }
}
