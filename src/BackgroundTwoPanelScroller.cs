/*
 * Moves two panels horizontally at a constant speed and wraps each one by 60 units when it passes
 * ±30, so the pair loops without end.
 */
using UnityEngine;

public class BackgroundTwoPanelScroller : MonoBehaviour {
    public float speed;
    public Transform panelLeft;
    public Transform panelRight;

    void Update () {
        UpdatePos(panelLeft);
        UpdatePos(panelRight);
    }

    void UpdatePos (Transform panel) {
        Vector3 pos = panel.localPosition;
        pos.x += speed * Time.deltaTime;
        // For example, with speed pushing x to -31 the panel jumps to 29.
        if (pos.x < -30f) {
            pos.x += 60f;
        } else if (pos.x > 30f) {
            pos.x -= 60f;
        } 
        panel.localPosition = pos;
    }

}
