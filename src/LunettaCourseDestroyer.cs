/*
 * Destroys the whole root object of anything that leaves its trigger.
 */
using UnityEngine;

public class LunettaCourseDestroyer : MonoBehaviour {

    void OnTriggerExit2D(Collider2D other) {
        Destroy(other.transform.root.gameObject);
    }
}
