// Scene builders of the foundation: the world map (the start) and Loading.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene builders for the world map and Loading. Each method tagged with a scene name lays out that
/// scene's objects and assigns them to its controller's fields.
/// </summary>
static class CoreScenes
{
    /// <summary>The game's logo: six "super" and six "powers" letters, stars and the big star.</summary>
    public static LogoController Logo(Transform parent)
    {
        // The logo root carries the LogoController. The letters, stars and big star are created as
        // its children, so they move with it.
        GameObject go = Builder.Create("Logo", parent, typeof(LogoController));
        LogoController logo = go.GetComponent<LogoController>();
        logo.sprites = new[] { Builder.Art<Sprite>("logo_powers_2_en"), Builder.Art<Sprite>("logo_powers_5_en") };
        // Twelve letter renderers in two rows of six, one named "super" and one named "powers",
        // each turned into a list.
        logo.super = Builder.Children(go.transform, "super", 6, typeof(SpriteRenderer)).ToList();
        logo.powers = Builder.Children(go.transform, "powers", 6, typeof(SpriteRenderer)).ToList();
        logo.stars = Builder.Children(go.transform, "star", 3, typeof(SpriteRenderer));
        logo.bigStar = Builder.Create("bigStar", go.transform, typeof(SpriteRenderer));
        return logo;
    }

    [Scene("world")]
    static void World()
    {
        var scene = Builder.Scene<WorldSceneController>(Scenes.World);
        // Passing null parents the logo at the scene root rather than under a canvas.
        scene.logo = Logo(null);
        // The transaction dialog goes under the canvas that Util.FindUI returns. It is filled
        // before it is assigned, and before the scene itself is filled.
        scene.transaction = Builder.Fill(Builder.Create("Transaction", Util.FindUI().transform, typeof(TransactionDialogController)).GetComponent<TransactionDialogController>());
        Builder.Fill(scene);
        Builder.Create("Language", null, typeof(LanguageController));
    }

    [Scene("loading")]
    static void Loading()
    {
        // Loading builds its own canvas and main camera rather than getting them from
        // Builder.Scene. The tags give other code a way to find them; "MainCamera" is what
        // Camera.main looks for.
        GameObject ui = Builder.Create("UI", null, typeof(RectTransform), typeof(Canvas));
        ui.tag = Tags.UI.ToString();
        GameObject cam = Builder.Create("Main Camera", null, typeof(Camera));
        cam.tag = "MainCamera";
        var loading = Builder.Create("Loading", null, typeof(LoadingSceneController)).GetComponent<LoadingSceneController>();
        loading.logo = Logo(null);
        // Italian and English fun-fact texts, both loaded from Resources.
        loading.funFactsIt = Resources.Load<TextAsset>("funfacts_it");
        loading.funFactsEn = Resources.Load<TextAsset>("funfacts_en");
        loading.progressBar = Builder.Create("ProgressBar", ui.transform, typeof(Image));
        Builder.Fill(loading);
    }
}
