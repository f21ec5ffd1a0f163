/*
 * Spinning pickup that turns once every two seconds about its up axis. When the course player
 * touches it, it cures the player's ailment, reports a 100-point boon of 0.15 energy and destroys
 * itself.
 */
using UnityEngine;

public class LunettaCourseCoinController : MonoBehaviour {
    void Start() {
        LeanTween.rotateAroundLocal(gameObject, Vector3.up, 360, 2)
            .setLoopClamp();
    }

    void OnTriggerEnter2D(Collider2D other) {
        LunettaCoursePlayerController player = other.GetComponent<LunettaCoursePlayerController>();
        if(player != null) {
            player.CureAilment();
            GameHitDesc hitDesc = new GameHitDesc();
            hitDesc.goodHit = true;
            hitDesc.position = player.transform.position;
            hitDesc.energyChange = 0.15f;
            hitDesc.boon = true;
            hitDesc.points = 100;
            Util.FindScene<LunettaCourseSceneController>().OnHit(hitDesc);
            Destroy(gameObject);
        }
    }
}
