/*
 * Strikes the course player once: on first contact it turns off its own collider, gives the player
 * an ailment, and reports a 0.5 energy loss at the player's position.
 */
using UnityEngine;

public class LunettaCourseBoltController : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D other) {
        LunettaCoursePlayerController player = other.GetComponent<LunettaCoursePlayerController>();
        if(player != null) {
            GetComponent<Collider2D>().enabled = false;
            player.GetAilment();
            GameHitDesc hitDesc = new GameHitDesc();
            hitDesc.position = player.transform.position;
            hitDesc.energyChange = -0.5f;
            Util.FindScene<LunettaCourseSceneController>().OnHit(hitDesc);
        }
    }
}
