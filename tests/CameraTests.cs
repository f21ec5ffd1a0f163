// Transformation photo and gallery: the camera turning with the screen, the photo editor, the
// strip of polaroids and one picture with share and delete.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests : GameTest
{
    /// <summary>Runs the body, then turns the screen back to landscape, as every other test expects.</summary>
    static void Turned(Action body)
    {
        try { body(); }
        finally { Screen.autorotateToPortrait = Screen.autorotateToLandscapeLeft = true; Commands.Turn(ScreenOrientation.LandscapeLeft); }
    }

    /// <summary>
    /// Checks only x and y, rounded to two decimals; z is ignored. Vector2 arguments such as
    /// sizeDelta reach it through the implicit Vector2-to-Vector3 conversion.
    /// </summary>
    static void Near(float x, float y, Vector3 p) { Assert.Equal(x, p.x, 2); Assert.Equal(y, p.y, 2); }

    /// <summary>
    /// Fails the test if the turn is refused, then runs one frame so the scene can react to the new
    /// orientation before anything is asserted.
    /// </summary>
    static void Turn(ScreenOrientation o) { Assert.True(Commands.Turn(o)); PlayerLoop.Frame(); }

    /// <summary>
    /// Base timestamp for the pictures. The tests add multiples of 60000 to it, so every picture
    /// has a distinct, ordered time and path.
    /// </summary>
    const long day = 1700000000000;

    /// <summary>A photo saved at that time, as the editor names them.</summary>
    static GalleryItem Picture(long timestamp, int width = 160, int height = 120)
    {
        Util.CreateDirIfNeeded(Constants.picturesDir);
        var item = new GalleryItem(timestamp);
        // Writes a blank JPG of the given size to the path the GalleryItem derives from its
        // timestamp, so the gallery lists it like a saved photo.
        File.WriteAllBytes(item.path, new Texture2D(width, height).EncodeToJPG());
        return item;
    }

    /// <summary>
    /// Sorted by world x, so index 0 is the leftmost polaroid on screen.
    /// </summary>
    static PolaroidController[] Polaroids() => UnityEngine.Object.FindObjectsOfType<PolaroidController>().OrderBy(p => p.transform.position.x).ToArray();

    [Fact]
    public void CameraAdaptsToOrientationSwitchesAndTakesPicture() => Turned(() =>
    {
        GameController.instance.hero = Heroes.Lunetta;
        Game.Load("transformation");
        var scene = Find<TransformationSceneController>();
        Assert.Equal("mask_lunetta", scene.mask.sprite.name);
        Assert.Equal(2.6f, scene.mask.transform.localPosition.y, 3);
        Assert.Equal(new Vector2(1, 0.5f), scene.panel.anchorMin);
        var preview = scene.GetComponent<TransformationWebCamTexture>().preview;

        // In portrait the panel turns to 270 degrees and anchors to the bottom centre. The
        // orthographic size grows from the landscape 11.25 to 15, that is 11.25 × 1024 / 768.
        Turn(ScreenOrientation.Portrait);
        Assert.Equal(270f, scene.panel.localEulerAngles.z, 1);
        Assert.Equal(new Vector2(0.5f, 0), scene.panel.anchorMin);
        Assert.Equal(15f, Camera.main.orthographicSize, 2);
        Assert.Equal(AspectRatioFitter.AspectMode.WidthControlsHeight, scene.previewFrameFitter.aspectMode);
        Assert.Equal(270f, preview.rectTransform.localEulerAngles.z, 1);
        // The panel's first child must stay upright in world space while the panel itself is
        // turned.
        Assert.Equal(0f, scene.panel.GetChild(0).eulerAngles.z, 1);

        Turn(ScreenOrientation.LandscapeRight);
        Assert.Equal(180f, scene.panel.localEulerAngles.z, 1);
        Assert.Equal(new Vector2(0, 0.5f), scene.panel.anchorMin);
        Assert.Equal(11.25f, Camera.main.orthographicSize, 2);

        Click("TransformationSceneController.SwitchCamera");
        Assert.True(GameController.instance.transformationFrontCamera);
        Assert.Equal("Front Camera", ((WebCamTexture)preview.texture).deviceName);
        // The front camera preview is mirrored by a negative x scale.
        Assert.Equal(-1f, preview.transform.localScale.x);

        // A distinctive frame colour proves the shot's pixels come from the webcam. The finally
        // block puts back the grey that other tests expect.
        WebCamTexture.frameColor = new Color32(200, 10, 10, 255);
        try { Click("TransformationSceneController.TakePicture"); }
        finally { WebCamTexture.frameColor = new Color32(128, 128, 128, 255); }
        Texture2D shot = GameController.instance.transformationPicture;
        Assert.Equal((800, 600), (shot.width, shot.height));
        Assert.Equal(new Color32(200, 10, 10, 255), shot.GetPixels32()[0]);
        // LandscapeRight records a rotation of -180 with the picture. The next assertion shows the
        // orientation is locked once the shot is taken.
        Assert.Equal(-180f, GameController.instance.transformationRotation);
        Assert.False(Commands.Turn(ScreenOrientation.Portrait));
        Wait(3.1f);
        Assert.NotNull(Find<TransformationEditSceneController>());

        // A device with only a front camera shows it, though the back one was chosen.
        var devices = WebCamTexture.devices;
        // Leaves only the second device, the one named "Front Camera", so the scene must fall back
        // to it although the back camera is chosen. The finally block restores the list.
        WebCamTexture.devices = new[] { devices[1] };
        GameController.instance.transformationFrontCamera = false;
        try { Game.Load("transformation"); Wait(0.5f); }
        finally { WebCamTexture.devices = devices; }
        Assert.Equal("Front Camera", ((WebCamTexture)Find<TransformationWebCamTexture>().preview.texture).deviceName);
        NoErrors();
    });

    [Fact]
    public void EditPlacesMaskMovesItWithFingersAndSavesJpg()
    {
        GameController.instance.hero = Heroes.Lunetta;
        GameController.instance.transformationPicture = new Texture2D(800, 600);
        Game.Load("transformationedit");
        var mask = Find<PictureOverlayController>();
        Assert.Equal("mask_lunetta", mask.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(0.4f, mask.transform.localScale.x, 3);
        Near(0, 1.84f, mask.transform.position);
        var aura = Find<AuraController>();
        Assert.Same(mask.transform, aura.transform.parent);
        Assert.True(aura.GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal("aura_lunetta", aura.GetComponent<ParticleSystemRenderer>().material.name);

        Touches.Drag(new Vector2(512, 620), new Vector2(612, 620), 0.3f);
        Near(0.78f, 1.84f, mask.transform.position);
        // Pinching from 50 to 100 pixels apart doubles the scale: 0.4 × 2 = 0.8. The next pinch
        // keeps the distance and turns the fingers 90 degrees, which only rotates the mask.
        Touches.Pinch(new Vector2(300, 300), 50, 100, 0, 0.3f);
        Assert.Equal(0.8f, mask.transform.localScale.x, 3);
        Touches.Pinch(new Vector2(300, 300), 80, 80, 90, 0.3f);
        Assert.Equal(90f, mask.transform.localEulerAngles.z, 1);

        Click("TransformationEditSceneController.SavePicture");
        string file = Directory.GetFiles(Constants.picturesDir, "*.jpg").Single();
        var saved = new Texture2D(2, 2);
        Assert.True(saved.LoadImage(File.ReadAllBytes(file)));
        Assert.Equal((800, 600), (saved.width, saved.height));
        // The blue channel is compared to one decimal only, leaving room for JPG loss.
        Assert.Equal(Camera.main.backgroundColor.b, saved.GetPixel(400, 300).b, 1);
        Wait(1.1f);
        Assert.NotNull(Find<GallerySceneController>());
        NoErrors();
    }

    [Fact]
    public void GalleryShowsNewestFirstScrollsAndOpensTappedPicture()
    {
        // Seven pictures a minute apart, but only five polaroids are built; the newest sits first
        // at x = 0.
        for (int i = 0; i < 7; i++) Picture(day + i * 60000);
        Game.Load("gallery");
        PolaroidController[] strip = Polaroids();
        Assert.Equal(5, strip.Length);
        Assert.Equal(new GalleryItem(day + 6 * 60000).label, strip[0].label.text);
        Assert.Equal(0f, strip[0].transform.position.x);
        // The photo's shown width is its sprite width times its scale, 10 world units.
        Assert.Equal(10f, strip[0].picture.sprite.bounds.size.x * strip[0].picture.transform.localScale.x, 2);

        Touches.Drag(new Vector2(512, 384), new Vector2(212, 384), 0.3f);
        strip = Polaroids();
        // A 1024-pixel screen spans 30 world units and polaroids sit 15 apart. A 300-pixel drag
        // left moves the second polaroid to 15 − 300 × 30 / 1024 ≈ 6.21.
        Assert.Equal(15 - 300 * 30 / 1024f, strip[1].transform.position.x, 2);
        Assert.Equal(day + 5 * 60000, strip[1].item.timestamp);

        // Turns the polaroid's world x back into a screen pixel, 512 + x × 1024 / 30, so the tap
        // lands on it.
        Touches.Tap(new Vector2(512 + strip[1].transform.position.x * 1024 / 30, 384));
        Wait(1.1f);
        Assert.Equal(day + 5 * 60000, GameController.instance.galleryCurrentItem.timestamp);
        Assert.NotNull(Find<GalleryDetailSceneController>());
        NoErrors();
    }

    static void LogIn()
    {
        var users = GameController.instance.persistence.userSettings;
        users.GetUserOrCreate(0).username = "anna";
        users.loggedUser = 0;
    }

    [Fact]
    public void DetailZoomsPansSharesWithDailyBonusAndDeletes()
    {
        // The older picture is landscape (160×120) and the newer is portrait (120×160). Newest
        // comes first, so the centre tap opens the newer one, as its height of 160 confirms.
        GalleryItem older = Picture(day), newer = Picture(day + 60000, 120, 160);
        LogIn();
        Game.Load("gallery");
        Touches.Tap(new Vector2(512, 384));
        Wait(1.6f);
        var scene = Find<GalleryDetailSceneController>();
        RectTransform picture = scene.picture.rectTransform;
        Assert.Equal(160, scene.picture.texture.height);
        Near(450, 600, picture.sizeDelta);
        Assert.Equal(1f, scene.picture.canvasRenderer.GetAlpha());

        Touches.Pinch(new Vector2(512, 384), 50, 100, 0, 0.3f);
        // Zooming keeps the picture's 3:4 shape: 800 wide gives 800 × 4 / 3 ≈ 1066.67 high.
        Near(800, 1066.67f, picture.sizeDelta);
        Touches.Drag(new Vector2(512, 384), new Vector2(612, 484), 0.3f);
        // A drag of (100, 100) pixels leaves x at 0 and moves y by 100 × 800 / 1024 = 78.125.
        Near(0, 100 * 800 / 1024f, picture.anchoredPosition);

        Click("GalleryDetailSceneController.Share");
        Assert.Equal(newer.path, Device.ShareSheet.shared.Single().file);
        Wait(1.1f);
        Assert.True(scene.transaction.visible);
        // With a user logged in, the first share offers a 10-star bonus. After it is applied to
        // the wallet, a second share shows no dialog, though the file is still shared.
        Assert.Equal(10, scene.transaction.stars);
        Click("TransactionDialogController.ApplyToWallet");
        Wait(1.5f);
        Assert.Equal(10, Find<WalletController>().stars);
        Click("GalleryDetailSceneController.Share");
        Wait(1.5f);
        Assert.Equal(2, Device.ShareSheet.shared.Count);
        Assert.False(scene.transaction.visible);

        Click("AlertDialogController.Appear");
        Wait(1.1f);
        Assert.True(scene.alert.visible);
        Assert.Equal("dialog_delete_picture".Localize(), scene.alert.text.text);
        Click("GalleryDetailSceneController.Delete");
        Assert.False(File.Exists(newer.path));
        // Deleting the shown picture makes the remaining older one current. After the transition,
        // the strip holds only that one polaroid.
        Assert.Equal(older.path, GameController.instance.galleryCurrentItem.path);
        Wait(1.1f);
        Assert.Equal(older.label, Polaroids().Single().label.text);
        NoErrors();
    }

    [Fact]
    public void EditKeepsMaskOnPhotoAndSavesPortraitPhotoUpright() => Turned(() =>
    {
        Turn(ScreenOrientation.Portrait);
        GameController.instance.transformationPicture = new Texture2D(800, 600);
        // -90 is the rotation recorded with a portrait shot, so the saved file must come out
        // 600×800.
        GameController.instance.transformationRotation = -90;
        Game.Load("transformationedit");
        var mask = Find<PictureOverlayController>();
        Assert.Equal(0.4f, mask.transform.localScale.x, 3);
        Touches.Drag(new Vector2(384, 512), new Vector2(2384, 512), 0.3f);
        // A 2000-pixel drag stops the mask at x = 3 instead of carrying it off the photo.
        Assert.Equal(3f, mask.transform.position.x, 2);
        Touches.Pinch(new Vector2(384, 512), 10, 300, 0, 0.3f);
        // The pinch would multiply the scale by 30 (0.4 × 30 = 12), but the scale stops at 1.6.
        Assert.Equal(1.6f, mask.transform.localScale.x, 3);

        Click("TransformationEditSceneController.SavePicture");
        var saved = new Texture2D(2, 2);
        saved.LoadImage(File.ReadAllBytes(Directory.GetFiles(Constants.picturesDir).Single()));
        Assert.Equal((600, 800), (saved.width, saved.height));
        NoErrors();
    });

    static void StripAt(float scroll)
    {
        GalleryManager gallery = GameController.instance.gallery;
        PolaroidController[] strip = Polaroids();
        // Polaroids are recycled, so there must still be five, each showing a different picture.
        Assert.Equal(5, strip.Select(p => p.item.path).Distinct().Count());
        foreach (PolaroidController p in strip)
        {
            // Each polaroid must sit at its gallery index times 15 minus the scroll, with the
            // label of the item it now shows.
            Assert.Equal(gallery.IndexOf(p.item) * 15 - scroll, p.transform.position.x, 2);
            Assert.Equal(p.item.label, p.label.text);
        }
    }

    [Fact]
    public void GalleryRecyclesPolaroidsAlongTheWholeStripAndCentresTheCurrentPicture()
    {
        for (int i = 0; i < 8; i++) Picture(day + i * 60000);
        // With eight pictures newest first, the picture at day + 60000 has index 6. Centring it
        // puts the scroll at 6 × 15 = 90.
        GameController.instance.galleryCurrentItem = new GalleryItem(day + 60000);
        Game.Load("gallery");
        StripAt(6 * 15);
        // Seven 500-pixel drags right would overshoot, but the scroll stops at the first picture,
        // 0. A 300-pixel drag left then scrolls 300 × 30 / 1024.
        for (int i = 0; i < 7; i++) Touches.Drag(new Vector2(512, 384), new Vector2(1012, 384), 0.3f);
        StripAt(0);
        Touches.Drag(new Vector2(812, 384), new Vector2(512, 384), 0.3f);
        StripAt(300 * 30 / 1024f);
        // Eight drags left end at the last index, 7, so the scroll is 105.
        for (int i = 0; i < 8; i++) Touches.Drag(new Vector2(512, 384), new Vector2(12, 384), 0.3f);
        StripAt(7 * 15);
        NoErrors();
    }

    [Fact]
    public void EmptyGalleryFromCameraGoesBackToCamera()
    {
        Game.Load("transformation");
        Click("TransformationSceneController.GoToGallery");
        Wait(1.1f);
        Assert.Empty(Polaroids());
        // Dragging an empty strip must not raise errors. GoBack returns to the camera scene, since
        // the gallery was opened from it.
        Touches.Drag(new Vector2(812, 384), new Vector2(512, 384), 0.3f);
        Click("GallerySceneController.GoBack");
        Wait(1.1f);
        Assert.NotNull(Find<TransformationSceneController>());
        NoErrors();
    }

    [Fact]
    public void DetailSharesWithoutBonusWhenNobodyIsLoggedAndGoesHomeAfterLastPicture()
    {
        bool home = false;
        // Replaces the house scene with a flag, so the test sees the scene being loaded without
        // building it.
        PlayerLoop.sceneBuilders["house"] = () => home = true;
        GalleryItem only = Picture(day);
        Game.Load("gallerydetail");
        Wait(0.6f);
        var scene = Find<GalleryDetailSceneController>();
        Assert.Equal(120, scene.picture.texture.height);
        Click("GalleryDetailSceneController.Share");
        Wait(1.1f);
        Assert.Equal(only.path, Device.ShareSheet.shared.Single().file);
        // With nobody logged in, sharing gives no bonus dialog. Deleting the only picture then
        // goes home and leaves no current item.
        Assert.False(scene.transaction.visible);
        Click("GalleryDetailSceneController.Delete");
        Wait(1.1f);
        Assert.False(File.Exists(only.path));
        Assert.True(home);
        Assert.Null(GameController.instance.galleryCurrentItem);
        NoErrors();
    }
}
