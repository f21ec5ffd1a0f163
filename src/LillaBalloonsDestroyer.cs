/*
 * Kill zone that destroys whatever enters its trigger. When notifyMiss is set, a friendly
 * balloon's escape is first reported to the scene as a miss, costing 0.15 energy with cargo or
 * 0.05 without.
 */
using UnityEngine;

public class LillaBalloonsDestroyer : MonoBehaviour {

    public bool notifyMiss;

    LillaBalloonsSceneController scene;

    void Start() {
        scene = Util.FindScene<LillaBalloonsSceneController>();
    }

    void OnTriggerEnter2D(Collider2D other) {
        if(notifyMiss) {
            LillaBalloonController balloon = other.GetComponent<LillaBalloonController>();        
            if(balloon != null && balloon.friendly) {
                GameHitDesc gameHit = new GameHitDesc();
                gameHit.energyChange = balloon.hasContent ? -0.15f : -0.05f;
                scene.OnMiss(gameHit);
            }
        }
        Destroy(other.gameObject);
    }
}
