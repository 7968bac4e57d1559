/*
 * Spawns a particle prefab as a free-flying physics object. The prefab is loaded by name and given
 * a rigidbody and a sphere collider. It is placed at position with the given velocity, gravity
 * off, a random rotation on each axis and an ObjectParticlesBehaviour component, and then
 * returned.
 */
using UnityEngine;
using System;

public class ObjectParticles {
    public static GameObject spawnObjectParticles(string particles, Vector3 position, Vector3 velocity) {
        UnityEngine.Object o = ResourcesTools.Load(particles);
        GameObject particleInstance = UnityEngine.Object.Instantiate(o) as GameObject;
        particleInstance.transform.position = Player.current.transform.position;
        particleInstance.name = "目标微粒";
        particleInstance.AddComponent("Rigidbody");
        particleInstance.AddComponent("SphereCollider");
        particleInstance.transform.position = position;
        particleInstance.rigidbody.velocity = velocity;
        particleInstance.layer = GameConfig.layerOnlyTerrain;
        particleInstance.rigidbody.useGravity = false;
        Vector3 eulerAngles = new Vector3();
        eulerAngles.x = UnityEngine.Random.Range(0f,360f);
        eulerAngles.y = UnityEngine.Random.Range(0f,360f);
        eulerAngles.z = UnityEngine.Random.Range(0f,360f);
        particleInstance.transform.eulerAngles = eulerAngles;
        particleInstance.AddComponent("ObjectParticlesBehaviour");
        return particleInstance;
    }
}
