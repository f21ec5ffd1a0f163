/*
 * One entry in a selection menu. Setup keeps a descriptor and shows its localized text. A click
 * sends an analytics event, stores the descriptor's param in GameController and fades to the
 * descriptor's target scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SelectionItemController : MonoBehaviour {

    public Image image;
    public Text title;

    private SelectionItemDescriptor descriptor;

    public void Setup(SelectionItemDescriptor descriptor) {
        title.text = Util.Localize(descriptor.text);
        this.descriptor = descriptor;
    }

    public void OnClick() {
        // The event name is built from the lowercase menu type name. For example, a type named
        // Books gives "books clicked".
        string name = descriptor.type.Name() + " clicked";
        var dataset = new Dictionary<string, object>(){
            {"param", descriptor.param}
        };
        AnalyticsUtil.Track(name, dataset);
        GameController.instance.selectionParam = descriptor.param;
        var sceneController = Util.FindSceneController();
        sceneController.FadeToScene(descriptor.targetScene);
    }

}
