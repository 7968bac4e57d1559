/*
 * Keeps this object trailing a point two units behind and one above the player, and moves the
 * music source and the audio channels bound to this object onto that point.
 */
using UnityEngine;

public class AudioListenerUpdator : MonoBehaviour {

    public static AudioListenerUpdator current;

    void Start() {
        current = this;
    }
    public void Update()
    {
        shift(true);
    }

    public void shift(bool lerp = false) {
        if (Player.current == null) {
            return;
        }
        Vector3 headPosition = Player.current.transform.position + Vector3.back * 2 + Vector3.up * 1;


        // Update passes lerp, so it always steps at most one unit per call; LateUpdate and
        // FixedUpdate move it only when it is within one unit, where that step of 1 snaps it
        // exactly onto the target.
        if (lerp || Vector3.Distance(headPosition, transform.position) < 1.0f) {
            transform.position = Vector3.MoveTowards(transform.position, headPosition, 1.0f);
            //smooth the head movement so it doesn't jerk around when the player does ;)
        }
        if (Audio.musicSource != null) {
            Audio.musicSource.transform.position = transform.position;
            foreach (AudioChannel a in AudioChannel.channels) {
                if (a.gameObjectSource == this.gameObject) {
                    a.source.transform.position = transform.position;
                }
            }
        }
    }

    public void LateUpdate()
    {
        shift();
    }

    public void FixedUpdate()
    {
        shift();
    }
}
