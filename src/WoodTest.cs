/*
 * Moves its object to a fixed position on start and logs a message.
 */
using UnityEngine;

public class WoodTest : MonoBehaviour
{
    private void Start()
    {
        base.transform.position = new Vector3(204f, 104f, 10f);
        UnityEngine.MonoBehaviour.print("Positioning");
    }

    private void Update()
    {
    }
}
