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

    static void Near(float x, float y, Vector3 p) { Assert.Equal(x, p.x, 2); Assert.Equal(y, p.y, 2); }

    static void Turn(ScreenOrientation o) { Assert.True(Commands.Turn(o)); PlayerLoop.Frame(); }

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

        Turn(ScreenOrientation.Portrait);
        Assert.Equal(270f, scene.panel.localEulerAngles.z, 1);
        Assert.Equal(new Vector2(0.5f, 0), scene.panel.anchorMin);
        Assert.Equal(15f, Camera.main.orthographicSize, 2);
        Assert.Equal(AspectRatioFitter.AspectMode.WidthControlsHeight, scene.previewFrameFitter.aspectMode);
        Assert.Equal(270f, preview.rectTransform.localEulerAngles.z, 1);
        Assert.Equal(0f, scene.panel.GetChild(0).eulerAngles.z, 1);

        Turn(ScreenOrientation.LandscapeRight);
        Assert.Equal(180f, scene.panel.localEulerAngles.z, 1);
        Assert.Equal(new Vector2(0, 0.5f), scene.panel.anchorMin);
        Assert.Equal(11.25f, Camera.main.orthographicSize, 2);

        Click("TransformationSceneController.SwitchCamera");
        Assert.True(GameController.instance.transformationFrontCamera);
        Assert.Equal("Front Camera", ((WebCamTexture)preview.texture).deviceName);
        Assert.Equal(-1f, preview.transform.localScale.x);

        WebCamTexture.frameColor = new Color32(200, 10, 10, 255);
        try { Click("TransformationSceneController.TakePicture"); }
        finally { WebCamTexture.frameColor = new Color32(128, 128, 128, 255); }
        Texture2D shot = GameController.instance.transformationPicture;
        Assert.Equal((800, 600), (shot.width, shot.height));
        Assert.Equal(new Color32(200, 10, 10, 255), shot.GetPixels32()[0]);
        Assert.Equal(-180f, GameController.instance.transformationRotation);
        Assert.False(Commands.Turn(ScreenOrientation.Portrait));
        Wait(3.1f);
        Assert.NotNull(Find<TransformationEditSceneController>());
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
        Touches.Pinch(new Vector2(300, 300), 50, 100, 0, 0.3f);
        Assert.Equal(0.8f, mask.transform.localScale.x, 3);
        Touches.Pinch(new Vector2(300, 300), 80, 80, 90, 0.3f);
        Assert.Equal(90f, mask.transform.localEulerAngles.z, 1);

        Click("TransformationEditSceneController.SavePicture");
        string file = Directory.GetFiles(Constants.picturesDir, "*.jpg").Single();
        var saved = new Texture2D(2, 2);
        Assert.True(saved.LoadImage(File.ReadAllBytes(file)));
        Assert.Equal((800, 600), (saved.width, saved.height));
        Assert.Equal(Camera.main.backgroundColor.b, saved.GetPixel(400, 300).b, 1);
        Wait(1.1f);
        Assert.NotNull(Find<GallerySceneController>());
        NoErrors();
    }
}
