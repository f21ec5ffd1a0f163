// Scene builders of the cards: the album (and, on `load album new`, the new album), the AR cards and
// the cards battle. The album and the AR cards need bundles (and the AR cards a dataset), so asked
// for directly they go through Loading first, as FadeToScene sends them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the card scenes: the album or new album, the AR cards and the cards battle.
/// ThroughLoading sends a directly asked album or AR cards scene to Loading first, and the builder
/// goes on only when Loading is the active scene. Decks puts both decks on the GameController's
/// object once; Card and NewCard build card objects with their child slots and fill the rest.
/// Models registers the card model prefabs in Resources.assets under "cards/models/" before the AR
/// cards scene is built.
/// </summary>
static class CardsScenes
{
    static readonly string[] heroes = { "brave", "lilla", "lunetta", "wata" };
    /// <summary>
    /// Eighteen target names; the AR cards scene makes one tracked object for each.
    /// </summary>
    static readonly string[] targets = ("brave_beam brave_tornado brave_armor lilla_smile lilla_blooming lilla_crown "
        + "lunetta_kiss lunetta_shine lunetta_wand wata_haste wata_dragon wata_stars itzel_fruits itzel_ring itzel_crystal "
        + "ultra_algebra ultra_jetpack ultra_repair").Split(' ');

    static bool ThroughLoading(Scenes target)
    {
        // When Loading is active the scene was sent on from there, so the builder goes on; from
        // any other scene it loads Loading instead and returns true, which makes the caller stop.
        if (SceneManager.GetActiveScene().name == Scenes.Loading.Name()) return false;
        // The target becomes both the scene Loading is to load and the one whose back goes to
        // World.
        GameController.instance.sceneToLoad = target;
        GameController.instance.forceBackFrom = target;
        GameController.instance.forceBackTo = Scenes.World;
        SceneManager.LoadScene(Scenes.Loading.Name());
        return true;
    }

    /// <summary>The decks on the GameController's object, with the frame art of each hero.</summary>
    static void Decks()
    {
        GameController game = GameController.instance;
        // The decks live on the GameController's object, which outlives scenes, so a second call
        // finds them and returns.
        if (game.deck != null) return;
        game.deck = Builder.Add<CardsDeck>(game.gameObject);
        // Four heroes times six parts give 24 sprites, hero by hero: card_brave_top through
        // card_brave_strenght, then lilla's six, and so on.
        game.deck.allSprites = heroes.SelectMany(h => new[] { "top", "left", "right", "bottom", "magic", "strenght" }
            .Select(p => Builder.Art<Sprite>("card_" + h + "_" + p))).ToArray();
        game.newdeck = Builder.Add<NewCardsDeck>(game.gameObject);
    }

    static GameObject Card(string name, Transform parent)
    {
        var card = Builder.Create(name, parent, typeof(CardController)).GetComponent<CardController>();
        // Five children each, named magic0 to magic4 and strength0 to strength4.
        card.magic = Builder.Children(card.transform, "magic", 5, typeof(SpriteRenderer));
        card.strength = Builder.Children(card.transform, "strength", 5, typeof(SpriteRenderer));
        card.lockedShader = Shader.Find("Cards/Locked");
        card.unlockedShader = Shader.Find("Sprites/Default");
        // Fill runs after the arrays and shaders are set, so it only adds what is still missing.
        return Builder.Fill(card).gameObject;
    }

    static GameObject NewCard(string name, Transform parent)
    {
        var card = Builder.Create(name, parent, typeof(NewCardController)).GetComponent<NewCardController>();
        // Three Text children, attribute0 to attribute2.
        card.attributes = Builder.Children(card.transform, "attribute", 3, typeof(Text)).Select(a => a.GetComponent<Text>()).ToArray();
        return Builder.Fill(card).gameObject;
    }

    [Scene("album")]
    static void Album()
    {
        if (ThroughLoading(Scenes.Album)) return;
        Decks();
        // The variant is read after Decks, so both album forms find the decks in place.
        if (Game.variant == "new")
        {
            NewAlbum();
            return;
        }
        Builder.Needs(typeof(AlbumSceneController), typeof(AudioSource));
        var scene = Builder.Scene<AlbumSceneController>(Scenes.Album);
        scene.prevScene = Scenes.House;
        // Four cards, card0 to card3, at the scene root; the new album puts its cards under the
        // canvas instead.
        scene.cardsInPage = Enumerable.Range(0, 4).Select(i => Card("card" + i, null)).ToArray();
        scene.selectedCard = Builder.Create("SelectedCard");
        // Only the card inside SelectedCard tilts.
        Card("Card", scene.selectedCard.transform).GetComponent<CardController>().tilt = true;
        Builder.Fill(scene);
        Builder.Create("Swipe", null, typeof(SceneSwipeController));
    }

    static void NewAlbum()
    {
        Builder.Needs(typeof(NewAlbumSceneController), typeof(AudioSource));
        var scene = Builder.Scene<NewAlbumSceneController>(Scenes.Album);
        scene.prevScene = Scenes.House;
        Transform ui = Util.FindUI().transform;
        scene.cardsInPage = Enumerable.Range(0, 4).Select(i => NewCard("card" + i, ui)).ToArray();
        scene.selectedCard = Builder.Create("SelectedCard", ui);

        GameObject menu = Builder.Create("CardDetail", ui, typeof(CardDetailMenuController));
        NewCard("Card", menu.transform);
        var details = Builder.Create("Details", menu.transform, typeof(CardDetailsController)).GetComponent<CardDetailsController>();
        // Two abilities, each filled as it is made, then each given three requirement images.
        details.cardAbilities = Builder.Children(details.transform, "ability", 2, typeof(CardAbilityController))
            .Select(a => Builder.Fill(a.GetComponent<CardAbilityController>())).ToArray();
        foreach (CardAbilityController ability in details.cardAbilities)
            ability.requirements = Builder.Children(ability.transform, "requirement", 3, typeof(Image)).Select(r => r.GetComponent<Image>()).ToArray();
        Builder.Fill(details);
        scene.cardDetail = menu.GetComponent<CardDetailMenuController>();

        scene.transaction = Builder.Fill(Builder.Create("Transaction", ui, typeof(TransactionDialogController)).GetComponent<TransactionDialogController>());
        // The new album's transaction dialog uses this text key when the player can't afford
        // something.
        scene.transaction.messageCantAffordRes = "album_cantAfford";
        Builder.Fill(scene);
        // Three card symbols and seven potions, one per hero plus ultra, itzel and owl, add ten
        // sprites to the index.
        Builder.Index(new[] { "card_symbol_discard", "card_symbol_keep", "card_symbol_roll" }
            .Concat(heroes.Concat(new[] { "ultra", "itzel", "owl" }).Select(h => "card_potion_" + h)).ToArray());
        Builder.Create("Swipe", null, typeof(SceneSwipeController));
    }

    /// <summary>
    /// The card models the "cards/models" bundle holds: each grows and spins (CardModelController);
    /// Lilla's smile smiles and Lunetta's kiss blows kisses and moons.
    /// </summary>
    static void Models()
    {
        // Six heroes times four models give 24 prefabs, such as brave_card_0 to brave_card_3.
        foreach (string hero in heroes.Concat(new[] { "itzel", "ultra" }))
            for (int n = 0; n < 4; n++)
            {
                GameObject model = PlayerLoop.Prefab(hero + "_card_" + n);
                Builder.Add(model, typeof(CardModelController));
                Builder.Add(model, typeof(MeshRenderer));
                Builder.Add(model, typeof(BoxCollider));
                // Stored under the bundle's path, so a later lookup of "cards/models/NAME" returns
                // this prefab.
                Resources.assets["cards/models/" + model.name] = model;
            }
        // Only the first model of Lilla and of Lunetta get a face and their own controller.
        GameObject smile = Resources.assets["cards/models/lilla_card_0"] as GameObject, kiss = Resources.assets["cards/models/lunetta_card_0"] as GameObject;
        Builder.Create("Face", smile.transform, typeof(SkinnedMeshRenderer));
        Builder.Add(smile, typeof(SmileController));
        Builder.Create("Face", kiss.transform, typeof(SkinnedMeshRenderer));
        Builder.Create("Moons", kiss.transform, typeof(ParticleSystem));
        Builder.Add(kiss, typeof(KissController));
    }

    [Scene("cards")]
    static void Cards()
    {
        if (ThroughLoading(Scenes.Cards)) return;
        Decks();
        Models();
        var scene = Builder.Scene<CardsSceneController>(Scenes.Cards);
        scene.prevScene = Scenes.Album;
        Builder.Fill(scene);
        Builder.Fill(Builder.Create("CameraPermission", null, typeof(CameraPermissionChecker)).GetComponent<CameraPermissionChecker>());
        // One padlock object is shared by every target's handler.
        GameObject padlock = Builder.Create("Padlock", null, typeof(MeshRenderer), typeof(CardLockController));
        foreach (string name in targets)
        {
            GameObject target = Builder.Create(name, null, typeof(Vuforia.TrackableBehaviour), typeof(AudioSource), typeof(CardVuforiaEventHandler));
            // Each target's TrackableName matches its object name.
            target.GetComponent<Vuforia.TrackableBehaviour>().TrackableName = name;
            var handler = target.GetComponent<CardVuforiaEventHandler>();
            handler.padlock = padlock;
            Builder.Fill(handler);
        }
    }

    [Scene("cardsbattle")]
    static void CardsBattle()
    {
        // The battle has no tutorial, and its back goes to World.
        var scene = Builder.Scene<CardsBattleSceneController>(Scenes.CardsBattle, tutorial: false);
        scene.prevScene = Scenes.World;
        Builder.Fill(scene);
        Builder.Create("MagicDie", null, typeof(MagicDieController));
    }
}
