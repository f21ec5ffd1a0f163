/*
 * Trigger that makes any course player entering it rebound through the player's own Bounce logic.
 */
using UnityEngine;

public class LunettaCourseBouncer : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D coll) {
        LunettaCoursePlayerController player = coll.gameObject.GetComponent<LunettaCoursePlayerController>();
        if(player != null) {
            player.Bounce();
        }
    }
}
