/*
 * Sets up an island building's label with the hero's panel color at half alpha, and raises the
 * label when labelAbove is set. A click fades to the target scene and tracks the click. A long
 * click asks the island scene to demolish the studio in the parent slot. The setup flag lets
 * BuildingSlotController call Setup before Start without the work being repeated.
 */
using FullSerializer;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

public class BuildingController : MonoBehaviour {
    public bool labelAbove;
    public Image label;
    public Scenes targetScene;
    private bool setup;

    void Start () {
        Setup();
    }

    public void Setup () {
        if (setup) { 
            return;
        }
        setup = true;

        Color color = GameController.instance.hero.PanelColor();
        color.a = 0.5f;
        label.color = color;
        
        if (labelAbove) {
            // BuildingSlotController sets labelAbove for slots 0 and 1 before calling Setup.
            Util.SetLocalPosY(label.transform.parent, 5f);
        }
    }

    public virtual void OnClick () {
        var control = Util.FindSceneController();
        control.FadeToScene(targetScene);
        
        AnalyticsUtil.Track(targetScene.Name() + " clicked");
    }

    public void OnLongClick () {
        var control = Util.FindScene<IslandSceneController>();
        // A long click depends on a BuildingSlotController somewhere above this object.
        int slotId = GetComponentInParent<BuildingSlotController>().slotId;
        control.AskToDemolishStudio(slotId);
    }
}
