// Cards jobs: the album, the new album with its details and purchase, the AR cards, the cards
// battle; then the album's selection rules, a target lost before its unlock, and the camera
// permission dialog.
using System.Linq;
using UnityEngine;
using UnityEngine.Android;
using Vuforia;
using Xunit;

/// <summary>
/// Every test drives scenes through the inherited helpers Game.Load, Find, Click, Wait and
/// NoErrors. The Wait lengths decide how far each scene's timed steps have run before an assertion
/// is checked, so shortening a wait can turn a passing check into a failing one.
/// </summary>
public class CardsTests : GameTest
{
    /// <summary>
    /// Marks each listed id as unlocked in the persisted card settings, creating any entry not yet
    /// stored, then saves once. It has to run before the scene is loaded so that the scene reads
    /// the unlocked state.
    /// </summary>
    static void Unlock(params int[] ids)
    {
        var settings = GameController.instance.persistence.cardSettings;
        foreach (int id in ids) settings.GetCardOrCreate(id).unlocked = true;
        settings.Save();
    }

    /// <summary>
    /// True while the card's padlock object is active, which these tests read as the card still
    /// being locked.
    /// </summary>
    static bool Padlocked(GameObject card) => card.GetComponent<CardController>().padlock.activeSelf;

    /// <summary>Asked for directly, the scene comes through Loading with its bundles.</summary>
    static void LoadThroughLoading(string scene)
    {
        // The assertion right after Load checks that Loading came up in place of the requested
        // scene. The two-second wait then lets Loading hand over to it.
        Game.Load(scene);
        Assert.NotNull(Find<LoadingSceneController>());
        Wait(2f);
    }

    [Fact]
    public void AlbumShowsPagesOfCardsTurnsSelectsAndGoesToAr()
    {
        // With only card 8 unlocked, page one holds ids 0, 4, 8 and 9 with padlocks on, on, off,
        // on. Card 8 is then the only unlocked card on the page and is the one selected, so the AR
        // button offers the 3D view.
        Unlock(8);
        LoadThroughLoading("album");
        var album = Find<AlbumSceneController>();
        Assert.Equal(new[] { 0, 4, 8, 9 }, album.cardsInPage.Select(c => c.GetComponent<CardController>().id));
        Assert.Equal(new[] { true, true, false, true }, album.cardsInPage.Select(Padlocked));
        var face = album.cardsInPage[2].GetComponent<CardController>();
        Assert.Equal("card_lunetta_wand_title".Localize(), face.title.text);
        Assert.Equal("lunetta_wand", face.illustration.sprite.name);
        // Card 8 is expected to show five active magic markers.
        Assert.Equal(5, face.magic.Count(m => m.activeSelf));
        // the first unlocked card of the page is selected
        Assert.Equal(8, album.selectedCard.GetComponentInChildren<CardController>().id);
        Assert.Equal("album_card_3d".Localize(), album.arButtonText.text);

        // A 600-pixel drag from right to left turns to page 2. From there two next-page clicks end
        // on page 3, so the second click does not go past it, and id 2 sits in the last slot. A
        // drag the other way returns to page 2.
        Touches.Drag(new Vector2(800, 400), new Vector2(200, 400), 0.2f);
        Assert.Equal("2", album.pageNumber.text);
        Click("AlbumSceneController.GoToNextPage");
        Click("AlbumSceneController.GoToNextPage");
        Assert.Equal("3", album.pageNumber.text);
        Assert.Equal(2, album.cardsInPage[3].GetComponent<CardController>().id);
        Touches.Drag(new Vector2(200, 400), new Vector2(800, 400), 0.2f);
        Assert.Equal("2", album.pageNumber.text);

        // Selecting locked card 1 switches the AR button to the unlock wording.
        album.cardsInPage[1].GetComponent<CardController>().Select();
        Assert.Equal(1, album.selectedCard.GetComponentInChildren<CardController>().id);
        Assert.Equal("album_card_unlock".Localize(), album.arButtonText.text);

        // The AR button leads to the cards scene, whose "cards" dataset must then be active in the
        // object tracker.
        Click("AlbumSceneController.OnArButtonClick");
        Wait(3f);
        Assert.NotNull(Find<CardsSceneController>());
        Assert.Contains("cards", TrackerManager.Instance.GetTracker<ObjectTracker>().GetActiveDataSets().Select(d => d.Name));
        NoErrors();
    }

    [Fact]
    public void AlbumOpensOnTheTrackedCardAndBackClearsIt()
    {
        Unlock(2, 5);
        // A card id stored before loading makes the album open on that card's page, which for card
        // 2 is page 3.
        GameController.instance.albumSelectedCard = 2;
        LoadThroughLoading("album");
        var album = Find<AlbumSceneController>();
        Assert.Equal("3", album.pageNumber.text);
        Assert.Equal(2, album.selectedCard.GetComponentInChildren<CardController>().id);
        // Going back resets albumSelectedCard to -1 at once. The world scene is in place after the
        // 1.5-second fade.
        Click("AlbumSceneController.GoBack");
        Assert.Equal(-1, GameController.instance.albumSelectedCard);
        Wait(1.5f);
        Assert.NotNull(Find<WorldSceneController>());

        // the cards of 12 and above are not in the album: it opens on card 0's page
        GameController.instance.albumSelectedCard = 14;
        LoadThroughLoading("album");
        album = Find<AlbumSceneController>();
        Assert.Equal("1", album.pageNumber.text);
        // Selecting id 20, which has no card on the page, leaves the selected-card display hidden.
        Click("AlbumSceneController.SelectCard", "20");
        Assert.False(album.selectedCard.activeSelf);
        NoErrors();
    }

    [Fact]
    public void NewAlbumShowsDetailsAndSellsCardsForStars()
    {
        // 150 stars are given up front. Buying card 4 leaves 50, and 50 is too few for card 8, so
        // both the paid path and the can't-afford path are covered.
        PlayerPrefs.SetInt("stars", 150);
        // The "new" variant brings NewAlbumSceneController and NewCardController in place of the
        // plain album, with the same first page of ids.
        Game.variant = "new";
        LoadThroughLoading("album");
        var album = Find<NewAlbumSceneController>();
        Assert.Equal(new[] { 0, 4, 8, 9 }, album.cardsInPage.Select(c => c.GetComponent<NewCardController>().id));
        Assert.Equal("card_lilla_blooming_title".Localize(), album.cardsInPage[1].GetComponent<NewCardController>().title.text);

        album.cardsInPage[1].GetComponent<NewCardController>().Select();
        Wait(1f);
        var menu = album.cardDetail;
        var details = menu.GetComponentInChildren<CardDetailsController>();
        Assert.True(menu.visible);
        Assert.Equal(4, menu.GetComponentInChildren<NewCardController>().id);
        Assert.Equal("card_lilla_blooming_description".Localize(), details.description.text);
        // Card 4 shows one active ability, whose enabled requirement icons are discard and then
        // roll, in that order.
        Assert.Equal(1, details.cardAbilities.Count(a => a.gameObject.activeSelf));
        Assert.EndsWith("card_ability_battle.0".Localize(), details.cardAbilities[0].description.text);
        Assert.Equal(new[] { "card_symbol_discard", "card_symbol_roll" },
            details.cardAbilities[0].requirements.Where(r => r.enabled).Select(r => r.sprite.name));
        Assert.True(details.purchase.activeSelf);
        // Four seconds later the detail still shows card 4, so nothing moves the selection on by
        // itself.
        Wait(4f);
        Assert.Equal(4, menu.GetComponentInChildren<NewCardController>().id);

        Click("NewAlbumSceneController.PurchaseCard");
        Wait(1f);
        Assert.True(album.transaction.visible);
        Assert.True(album.transaction.confirmButton.activeSelf);
        // Confirming with "true" takes the wallet from 150 to 50 and saves card 4 as unlocked. It
        // also clears card 4's padlock and switches the detail to the 3D view.
        Click("NewAlbumSceneController.ConfirmPurchase", "true");
        Wait(3f);
        Assert.Equal(50, Find<WalletController>().stars);
        Assert.True(SettingsMethods.Load<CardSettings>().GetCardOrCreate(4).unlocked);
        Assert.False(album.cardsInPage[1].GetComponent<NewCardController>().padlock.activeSelf);
        Assert.True(details.view3d.activeSelf);

        // Card 8 costs more than the 50 stars left, so the dialog hides its confirm button and
        // shows the can't-afford text. Closing it with "false" leaves the stars and card 8
        // unchanged and keeps the detail open.
        album.cardsInPage[2].GetComponent<NewCardController>().Select();
        Click("NewAlbumSceneController.PurchaseCard");
        Wait(1f);
        Assert.False(album.transaction.confirmButton.activeSelf);
        Assert.Equal("album_cantAfford".Localize(), album.transaction.text.text);
        Click("NewAlbumSceneController.ConfirmPurchase", "false");
        Wait(1f);
        Assert.Equal(50, Find<WalletController>().stars);
        Assert.False(GameController.instance.newdeck.cards[8].unlocked);
        Assert.True(menu.visible);

        // A card that the AR cards scene unlocks (Sorriso, 3) is then owned here too.
        Click("NewAlbumSceneController.OnArButtonClick");
        Wait(3f);
        // Keeping lilla_smile tracked for 4.5 seconds is long enough for the cards scene to unlock
        // it. Back in the album, card 3 is unpadlocked and its detail hides the purchase.
        TrackableBehaviour.SetStatus("lilla_smile", true);
        Wait(4.5f);
        Click("CardsSceneController.GoBack");
        Wait(3f);
        album = Find<NewAlbumSceneController>();
        Assert.False(album.cardsInPage[3].GetComponent<NewCardController>().padlock.activeSelf);
        album.SelectCard(3);
        Assert.False(album.cardDetail.GetComponentInChildren<CardDetailsController>().purchase.activeSelf);
        NoErrors();
    }

    /// <summary>
    /// Returns the transform of the CardModelController under the named target, so tests can read
    /// its scale, rotation and renderers.
    /// </summary>
    static Transform Model(string target) => GameObject.Find(target).GetComponentInChildren<CardModelController>().transform;

    [Fact]
    public void ArCardsShowModelsUnlockLockedOnesAndBringTheHintBack()
    {
        // Card 6 is unlocked beforehand, so lunetta_kiss shows its model straight away. brave_beam
        // (card 0) is locked and has to go through the padlock unlock.
        Unlock(6);
        LoadThroughLoading("cards");
        var scene = Find<CardsSceneController>();
        Assert.True(scene.arTarget.activeSelf);

        TrackableBehaviour.SetStatus("lunetta_kiss", true);
        Wait(0.5f);
        Transform kiss = Model("lunetta_kiss");
        // The model grows in over time. Its scale is part-way at 0.5 seconds, a blend shape is
        // active by 1.3 seconds, and it reaches full scale 1 by 2.8 seconds, after which it keeps
        // turning.
        Assert.InRange(kiss.localScale.x, 0.05f, 0.95f);
        Wait(0.8f);
        Assert.True(kiss.GetComponentInChildren<SkinnedMeshRenderer>().GetBlendShapeWeight(0) > 0);
        Wait(1.5f);
        Assert.Equal(1f, kiss.localScale.x, 2);
        Quaternion turned = kiss.localRotation;
        Wait(0.5f);
        Assert.NotEqual(turned, kiss.localRotation);
        Assert.True(kiss.GetComponent<MeshRenderer>().enabled);
        var audio = GameObject.Find("lunetta_kiss").GetComponent<AudioSource>();
        // Only the magic sound plays. albumSelectedCard follows the card shown, and the AR hint
        // hides while a card is tracked.
        Assert.Equal(new[] { "magicSound" }, audio.played.Select(c => c.name));
        Assert.Equal(6, GameController.instance.albumSelectedCard);
        Assert.False(scene.arTarget.activeSelf);

        TrackableBehaviour.SetStatus("brave_beam", true);
        Wait(0.6f);
        // The padlock shows first while deck card 0 stays locked. Three seconds later the padlock
        // is gone, the unlock is saved, the model is visible and albumSelectedCard has moved to 0.
        GameObject padlock = GameObject.Find("brave_beam").GetComponentInChildren<CardLockController>().gameObject;
        Assert.True(padlock.activeSelf);
        Assert.False(GameController.instance.deck.cards[0].unlocked);
        Wait(3f);
        Assert.False(padlock.activeSelf);
        Assert.True(SettingsMethods.Load<CardSettings>().GetCardOrCreate(0).unlocked);
        Assert.True(Model("brave_beam").GetComponent<MeshRenderer>().enabled);
        Assert.Equal(0, GameController.instance.albumSelectedCard);

        // The status passes through extended and then limited tracking before the loss, after
        // which the model is hidden. The hint stays off while brave_beam is still tracked and
        // returns only once that target is lost too.
        TrackableBehaviour.SetStatus("lunetta_kiss", TrackableBehaviour.Status.EXTENDED_TRACKED);
        TrackableBehaviour.SetStatus("lunetta_kiss", TrackableBehaviour.Status.LIMITED);
        TrackableBehaviour.SetStatus("lunetta_kiss", false);
        Wait(0.1f);
        Assert.False(kiss.GetComponent<MeshRenderer>().enabled);
        Assert.False(scene.arTarget.activeSelf);
        TrackableBehaviour.SetStatus("brave_beam", false);
        Wait(0.1f);
        Assert.True(scene.arTarget.activeSelf);
        NoErrors();
    }

    [Fact]
    public void LockedCardLostBeforeItsUnlockStaysLocked()
    {
        LoadThroughLoading("cards");
        // wata_dragon (card 10) is lost 1.5 seconds after being found, sooner than the unlock
        // above took. Neither the deck nor the saved settings then mark it unlocked, and no
        // padlock object is left.
        TrackableBehaviour.SetStatus("wata_dragon", true);
        Wait(1.5f);
        TrackableBehaviour.SetStatus("wata_dragon", false);
        Wait(3f);
        Assert.False(GameController.instance.deck.cards[10].unlocked);
        Assert.False(SettingsMethods.Load<CardSettings>().GetCardOrCreate(10).unlocked);
        Assert.False(Find<CardLockController>());
        NoErrors();
    }

    [Fact]
    public void CardsBattleScoresStayWithinZeroAndTenAndTheDieLandsOnAFace()
    {
        // A fixed seed keeps the die roll repeatable.
        Random.InitState(3);
        Game.Load("cardsbattle");
        // The battle scene is loaded directly, not through Loading, and it keeps the screen from
        // sleeping.
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        var battle = Find<CardsBattleSceneController>();
        // With both scores at 10, as Reset sets them, an increase leaves player 1 at 10 and the
        // following decrease gives 9. Twelve decreases stop player 2 at 0, not -2.
        Click("CardsBattleSceneController.IncreasePlayer1");
        for (int i = 0; i < 12; i++) Click("CardsBattleSceneController.DecreasePlayer2");
        Click("CardsBattleSceneController.DecreasePlayer1");
        Assert.Equal("9", battle.scoreText1.text);
        Assert.Equal("0", battle.scoreText2.text);
        Click("CardsBattleSceneController.IncreasePlayer2");
        Assert.Equal("1", battle.scoreText2.text);
        Click("CardsBattleSceneController.Reset");
        Assert.Equal(new[] { "10", "10" }, new[] { battle.scoreText1.text, battle.scoreText2.text });

        Transform die = Find<MagicDieController>().transform;
        Quaternion before = die.localRotation;
        Click("MagicDieController.Roll");
        Wait(0.3f);
        Assert.NotEqual(before, die.localRotation);
        Wait(1f);
        // Once the die has settled, each local axis turned by its rotation must lie along a world
        // axis (largest component 1 to three places), so the die rests on a face and not on an
        // edge or corner.
        foreach (Vector3 axis in new[] { Vector3.right, Vector3.up, Vector3.forward })
        {
            Vector3 v = die.localRotation * axis;
            Assert.Equal(1f, Mathf.Max(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)), 3);
        }
        NoErrors();
    }

    [Fact]
    public void CameraPermissionDialogOnlyWhenTheCameraIsDenied()
    {
        LoadThroughLoading("cards");
        var dialog = Find<CameraPermissionChecker>().dialog;
        // A successful init and a generic init error do not bring up the dialog.
        VuforiaRuntime.Instance.RaiseInitError(VuforiaUnity.InitError.INIT_SUCCESS);
        VuforiaRuntime.Instance.RaiseInitError(VuforiaUnity.InitError.INIT_ERROR);
        Wait(2f);
        Assert.False(dialog.visible);

        // With the camera denied, the no-access error shows the dialog later than 0.5 seconds but
        // within 2 seconds, with the camera text. Its button then requests the camera permission.
        Permission.denied.Add(Permission.Camera);
        VuforiaRuntime.Instance.RaiseInitError(VuforiaUnity.InitError.INIT_NO_CAMERA_ACCESS);
        Wait(0.5f);
        Assert.False(dialog.visible);
        Wait(1.5f);
        Assert.True(dialog.visible);
        Assert.Equal("permission_camera".Localize(), dialog.text.text);
        Click("CameraPermissionChecker.RequestPermission");
        Assert.Contains(Permission.Camera, Permission.requested);

        Game.Load("cardsbattle");
        // In the battle scene the same error only has to pass without logged errors.
        VuforiaRuntime.Instance.RaiseInitError(VuforiaUnity.InitError.INIT_NO_CAMERA_ACCESS);
        Wait(1.5f);
        NoErrors();
    }
}
