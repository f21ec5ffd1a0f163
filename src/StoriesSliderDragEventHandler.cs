/*
 * Passes the start and end of a drag on this object to the stories scene's seek callbacks. OnDrag
 * stays empty but is needed, because Unity's event system sends begin-drag and end-drag only to an
 * object that handles drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StoriesSliderDragEventHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{ 
    private StoriesSceneController scene;

    void Awake() {
        scene = Util.FindScene<StoriesSceneController>();
    }

    public void OnDrag(PointerEventData data) {
    }

    public void OnBeginDrag(PointerEventData data) {
        scene.OnSeekBegin();
    }

    public void OnEndDrag(PointerEventData data) {
        scene.OnSeekEnd();
    }
}
