// Scene builders of the transformation photo and the gallery: the camera with the hero's mask, the
// photo editor, the strip of polaroids and one picture.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the transformation photo scenes and the gallery scenes on top of Builder.Scene, each
/// registered under its [Scene] name. Each builder sets by hand the fields and same-object
/// components that Builder.Fill can't work out, then calls Fill so the remaining unset fields get
/// objects of their own. Masks adds one mask sprite per hero to the assets index and sets one aura
/// material per hero, both in the order of Util.HeroesSorted.
/// </summary>
static class CameraScenes
{
    /// <summary>
    /// Sorted once; the index's mask sprites and aura materials both follow this order, so the two
    /// arrays line up by position.
    /// </summary>
    static readonly Heroes[] heroes = Util.HeroesSorted();

    /// <summary>Every hero's mask, and the aura materials.</summary>
    static void Masks()
    {
        Builder.Index(heroes.Select(h => "mask_" + h.Name()).ToArray());
        UnityEngine.Object.FindObjectOfType<AssetsIndexController>().materials =
            heroes.Select(h => Builder.Art<Material>("aura_" + h.Name())).ToArray();
    }

    /// <summary>
    /// Parents the new object under the canvas found by Util.FindUI, so it only works after
    /// Builder.Scene has made that canvas.
    /// </summary>
    static RectTransform Ui(string name, params Type[] components) =>
        (RectTransform)Builder.Create(name, Util.FindUI().transform, components).transform;

    [Scene("transformation")]
    static void Transformation()
    {
        // Needs must come before Scene, because the controller's object is created inside Scene
        // and gets these components then.
        Builder.Needs(typeof(TransformationSceneController), typeof(AudioSource), typeof(OrientationController), typeof(TransformationWebCamTexture));
        var scene = Builder.Scene<TransformationSceneController>(Scenes.Transformation);
        Masks();
        scene.previewFrame = Ui("PreviewFrame", typeof(AspectRatioFitter));
        scene.previewFrameFitter = scene.previewFrame.GetComponent<AspectRatioFitter>();
        // This component sits on the controller's own object, put there by the Needs call above.
        var cam = scene.GetComponent<TransformationWebCamTexture>();
        GameObject preview = Builder.Create("Preview", scene.previewFrame, typeof(RawImage), typeof(AspectRatioFitter));
        cam.preview = preview.GetComponent<RawImage>();
        cam.preview.material = Builder.Art<Material>("preview");
        cam.fitter = preview.GetComponent<AspectRatioFitter>();
        scene.panel = Ui("Panel", typeof(Image), typeof(CanvasGroup));
        // These three buttons are children of the panel only; no field points at them.
        foreach (string button in new[] { "TakePicture", "SwitchCamera", "Gallery" })
            Builder.Create(button, scene.panel, typeof(Button), typeof(Image));
        scene.backButton = Ui("BackButton", typeof(Button), typeof(Image)).GetComponent<Button>();
        scene.optButton = Ui("OptionsButton", typeof(Button), typeof(Image)).GetComponent<Button>();
        // Foreground is a root object outside the canvas, holding the sparkles and the mask
        // sprite.
        scene.foreground = Builder.Create("Foreground", null, typeof(ParticleSystem)).transform;
        Builder.Create("Sparkles", scene.foreground, typeof(ParticleSystem));
        scene.mask = Builder.Create("Mask", scene.foreground, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // Fill runs after the fields above are set, so it only makes objects for those still
        // unset; cam needs its own call because Fill only sets fields of the script it is given.
        Builder.Fill(scene);
        Builder.Fill(cam);
    }

    [Scene("transformationedit")]
    static void TransformationEdit()
    {
        var scene = Builder.Scene<TransformationEditSceneController>(Scenes.TransformationEdit);
        scene.prevScene = Scenes.Transformation;
        Masks();
        scene.picture = Builder.Create("Picture", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // The overlay prefab comes from PlayerLoop.Prefab with its controller added, and the field
        // holds the controller rather than the object.
        scene.overlayPrefab = PlayerLoop.Prefab("Overlay").AddComponent<PictureOverlayController>();
        scene.logo = Builder.Create("Logo", null, typeof(SpriteRenderer));
        scene.addonsButton = Ui("AddonsButton", typeof(Button), typeof(Image));
        scene.aura = Builder.Create("Aura", null, typeof(AuraController)).GetComponent<AuraController>();
        Builder.Fill(scene);
    }

    [Scene("gallery")]
    static void Gallery()
    {
        var scene = Builder.Scene<GallerySceneController>(Scenes.Gallery);
        scene.prevScene = Scenes.House;
        // The gallery keeps at most five polaroids in its pool.
        scene.maxPoolSize = 5;
        GameObject prefab = PlayerLoop.Prefab("Polaroid");
        // Each slot takes touches over its whole width, so the strip has no gaps to drag from.
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(15, 20);
        // The picture and label are children of the prefab itself, so every polaroid made from it
        // has them.
        var polaroid = prefab.AddComponent<PolaroidController>();
        polaroid.picture = Builder.Create("Picture", prefab.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        polaroid.label = Builder.Create("Label", prefab.transform, typeof(Text)).GetComponent<Text>();
        scene.polaroidPrefab = polaroid;
        Builder.Fill(scene);
    }

    [Scene("gallerydetail")]
    static void GalleryDetail()
    {
        Builder.Needs(typeof(GalleryDetailSceneController), typeof(OrientationController));
        var scene = Builder.Scene<GalleryDetailSceneController>(Scenes.GalleryDetail);
        scene.prevScene = Scenes.Gallery;
        scene.ui = (RectTransform)Util.FindUI().transform;
        scene.picture = Ui("Picture", typeof(RawImage)).GetComponent<RawImage>();
        scene.shareButton = Ui("ShareButton", typeof(Button), typeof(Image));
        scene.deleteButton = Ui("DeleteButton", typeof(Button), typeof(Image));
        // Fill returns the script it filled, so each dialog is built, filled and assigned in one
        // line.
        scene.alert = Builder.Fill(Ui("Alert", typeof(AlertDialogController)).GetComponent<AlertDialogController>());
        // Set after Fill, which only touches unset fields of component, object or art types.
        scene.alert.confirmable = true;
        scene.transaction = Builder.Fill(Ui("Transaction", typeof(TransactionDialogController)).GetComponent<TransactionDialogController>());
        Builder.Fill(scene);
    }
}
