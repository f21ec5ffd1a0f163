// Magic detector jobs (gyro hunt, sticker, stamp book and compass upgrade) and the certificate.
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;

public class DetectorTests : GameTest
{
    /// <summary>
    /// The tap point used for every screen tap below.
    /// </summary>
    static readonly Vector2 centre = new Vector2(512, 384);

    /// <summary>The scene through Loading, as FadeToScene sends it there, until it has come.</summary>
    static void Open(Scenes scene)
    {
        GameController.instance.sceneToLoad = scene;
        Game.Load("loading");
        while (Find<SceneController>() == null) Wait(0.1f);
        Wait(0.1f);
    }

    /// <summary>Turns the device so that the detector's camera looks along the direction.</summary>
    static void Aim(Vector3 direction) =>
        Input.gyro.attitude = Util.GyroToUnity(Quaternion.Euler(-90, 0, 0) * Quaternion.LookRotation(direction));

    /// <summary>
    /// The single model under the parent, or null when there is none. SingleOrDefault throws if
    /// there are several.
    /// </summary>
    static CardModelController Shown(Component parent) => parent.GetComponentsInChildren<CardModelController>().SingleOrDefault();

    [Fact]
    public void HuntWarmsDialPointsCompassThenCatchesModelAndSleeps()
    {
        var upgrades = GameController.instance.persistence.upgradeSettings;
        // The compass upgrade entry is stored before opening so that the compass is active in this
        // hunt.
        upgrades.GetUpgradeOrCreate(-1, CollectionMenuController.upgradeName);
        upgrades.Save();
        Open(Scenes.MagicDetector);
        var scene = Find<MagicDetectorSceneController>();
        var hidden = Find<HiddenModelController>();
        // After 5.5 seconds the hidden model has its spot. Aiming directly away from it keeps the
        // detector Cold, while the compass points at it within 5°.
        Wait(5.5f);
        Vector3 spot = hidden.modelContainer.position;
        Aim(-spot);
        Wait(5);
        Assert.Equal(DetectorStatus.Cold, scene.detectorStatus);
        Assert.Equal("detector_cold".Localize(), scene.dial.message.text);
        Transform compass = scene.compass.transform;
        Assert.InRange(Vector3.Angle(compass.forward, spot - compass.position), 0, 5);

        // Aiming at the spot makes the detector Hot within 3 seconds, and the tap starts the
        // catch.
        Aim(spot);
        Wait(3);
        Assert.Equal(DetectorStatus.Hot, scene.detectorStatus);
        Assert.Equal("detector_hot".Localize(), scene.dial.message.text);
        Touches.Tap(centre);
        Wait(1);
        CardModelController model = Shown(hidden.modelContainer);
        var pose = model.GetComponentInChildren<HeroPoseController>();
        if (pose != null)
            Assert.True(pose.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Pose " + pose.currentPose));
        // A second tap right after the first saves nothing. The tap 2.5 seconds later records the
        // catch, which a fresh Persistence reads back as saved, with no stars paid.
        Touches.Tap(centre);
        Assert.Empty(GameController.instance.persistence.detectorSettings.catches);

        Wait(2.5f);
        Touches.Tap(centre);
        Assert.Equal(new[] { model.GetName() }, new Persistence().detectorSettings.catches);
        Assert.Equal(0, Find<WalletController>().stars);
        Wait(4.5f);
        // After 4.5 more seconds the hunt is back to Cold, the model is hidden and the camera
        // rotation is reset.
        Assert.Equal(DetectorStatus.Cold, scene.detectorStatus);
        Assert.False(model.GetComponent<Renderer>().enabled);
        Assert.True(Camera.main.transform.localRotation == Quaternion.identity);
        NoErrors();
    }

    [Fact]
    public void ModelTurnedAwayFromIsLostAndWithoutGyroSpotWaitsAhead()
    {
        Open(Scenes.MagicDetector);
        var hidden = Find<HiddenModelController>();
        Wait(5.5f);
        Vector3 spot = hidden.modelContainer.position;
        Aim(spot);
        Touches.Tap(centre);
        Wait(1);
        CardModelController model = Shown(hidden.modelContainer);
        // Turning away keeps the model shown for 4.5 seconds but not for 5.5, after which the
        // status is Cold.
        Aim(-spot);
        Wait(4.5f);
        Assert.True(model.GetComponent<Renderer>().enabled);
        Wait(1);
        Assert.False(model.GetComponent<Renderer>().enabled);
        Assert.Equal(DetectorStatus.Cold, Find<MagicDetectorSceneController>().detectorStatus);

        // Without a gyroscope the attitude set here is not followed. The spot waits straight ahead
        // at (0, 0, 10), and the magic zone starts between 9.5 and 10.5 seconds. The finally block
        // restores the gyroscope for later tests.
        SystemInfo.supportsGyroscope = false;
        try {
            Game.Start(dataDir);
            Input.gyro.attitude = Quaternion.Euler(30, 60, 0);
            Open(Scenes.MagicDetector);
            hidden = Find<HiddenModelController>();
            Wait(9.5f);
            Assert.False(hidden.magicZone.isPlaying);
            Wait(1);
            Assert.True(hidden.magicZone.isPlaying);
            Assert.Equal(new Vector3(0, 0, 10), hidden.modelContainer.position);
            Assert.Equal(DetectorStatus.Hot, Find<MagicDetectorSceneController>().detectorStatus);
        } finally {
            SystemInfo.supportsGyroscope = true;
        }
        Assert.Empty(GameController.instance.persistence.detectorSettings.catches);
        NoErrors();
    }

    [Fact]
    public void StickerShowsModelOfTimeSlotAndPutsHuntToSleep()
    {
        Open(Scenes.MagicDetector);
        var hidden = Find<HiddenModelController>();
        Wait(5.5f);
        Assert.True(hidden.magicZone.isPlaying);
        GameObject sticker = GameObject.Find("sticker_flat");
        // The slot is the current five-minute period, with Util.Now in milliseconds. Slot 14 gives
        // 14 % 7 = 0, DocPotion, which the % 3 rule skips, so the model is docpotion_card_hero_2
        // and the clip is totem_docpotion_3. Slot 15 gives Wata, and 15 % 3 == 0, so the model is
        // wata_card_3 with card_magic.
        long slot = Util.Now() / (5 * 60 * 1000);
        TrackableBehaviour.SetStatus("sticker_flat", true);
        Wait(0.5f);

        Heroes hero = new[] { Heroes.DocPotion, Heroes.Wata, Heroes.Lunetta, Heroes.Brave, Heroes.Itzel, Heroes.Ultra, Heroes.Lilla }[slot % 7];
        bool card = hero == Heroes.Itzel || hero == Heroes.Ultra || hero != Heroes.DocPotion && slot % 3 == 0;
        string clip = card ? "card_magic" : hero == Heroes.DocPotion ? "totem_docpotion_" + (slot % 6 % 3 + 1) : "detector_" + hero.Name() + "_" + (slot % 6 + 1);
        Assert.Equal(hero.Name() + (card ? "_card_" + slot % 4 : "_card_hero_" + slot % 6), Shown(sticker.transform).GetName());
        Assert.Equal(clip, sticker.GetComponent<AudioSource>().played.Single().name);
        // While the sticker shows its model, the dial targets Answer and the magic zone has
        // stopped after 20 seconds.
        Assert.Equal(DetectorStatus.Answer, Find<DetectorDialController>().targetStatus);
        Wait(20);
        Assert.False(hidden.magicZone.isPlaying);

        // Losing the sticker hides its model at once. The hunt resumes between 9.5 and 10.5
        // seconds later.
        TrackableBehaviour.SetStatus("sticker_flat", false);
        Assert.False(Shown(sticker.transform).GetComponent<Renderer>().enabled);
        Wait(9.5f);
        Assert.False(hidden.magicZone.isPlaying);
        Wait(1);
        Assert.True(hidden.magicZone.isPlaying);
        NoErrors();
    }

    [Fact]
    public void CollectionShowsCatchesFillsBarPaysStarsAndSellsCompass()
    {
        var persistence = GameController.instance.persistence;
        persistence.userSettings.loggedUser = 0;
        persistence.userSettings.Save();
        // Nine catches out of 54 items show as white and the other 45 at half alpha. At level 1
        // the 490 stars cannot pay for the compass.
        persistence.detectorSettings.catches.AddRange(new[] { "brave_card_0", "lilla_card_1", "wata_card_hero_2", "docpotion_card_hero_0", "itzel_card_3", "ultra_card_2", "lunetta_card_hero_5", "lilla_card_hero_1", "wata_card_2" });
        persistence.detectorSettings.Save();
        PlayerPrefs.SetInt("stars", 490);
        Open(Scenes.MagicDetector);
        var collection = Find<CollectionMenuController>();
        var items = collection.list.GetComponentsInChildren<CollectionItemController>();
        Click("CollectionMenuController.Appear");
        Assert.Equal(54, items.Length);
        Assert.Equal(9, items.Count(i => i.image.color == Color.white));
        Assert.Equal(45, items.Count(i => i.image.color.a == 0.5f));
        Assert.Equal("1", collection.bar.levelText.text);
        Assert.False(collection.compass.activeSelf);

        var dialog = collection.transaction;
        Click("CollectionMenuController.ShowUpgradeDialog");
        Assert.False(dialog.confirmButton.activeSelf);
        Assert.Equal("transaction_cantAfford_magicCompass".Localize(), dialog.text.text);
        Click("TransactionDialogController.Disappear");

        // brave_card_0 is already caught and brave_card_1 is new. Together they take the wallet
        // from 490 to 500 and the level to 2, and the wallet shows and then fades within 5.2
        // seconds.
        collection.ModelCaught("brave_card_0");
        collection.ModelCaught("brave_card_1");
        var wallet = Find<WalletController>();
        Wait(1);
        Assert.Equal(1, wallet.GetComponent<CanvasGroup>().alpha);
        Wait(4.2f);
        Assert.Equal(0, wallet.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(500, wallet.stars);
        Assert.Equal("2", collection.bar.levelText.text);

        Click("CollectionMenuController.ShowUpgradeDialog");
        Assert.True(dialog.confirmButton.activeSelf);
        Assert.Equal("transaction_upgrade_magicCompass".Localize(), dialog.text.text);
        // Paying takes all 500 stars and shows the compass. After a restart the compass stays and
        // its button is gone, and the count of 10 catches shows the repeat was not stored.
        Click("TransactionDialogController.ApplyToWallet");
        Click("CollectionMenuController.PurchaseUpgrade");
        Assert.Equal(0, wallet.stars);
        Assert.True(collection.compass.activeSelf);

        Game.Start(dataDir);
        Open(Scenes.MagicDetector);
        Assert.True(Find<CollectionMenuController>().compass.activeSelf);
        Assert.Equal(10, GameController.instance.persistence.detectorSettings.catches.Count);
        Click("CollectionMenuController.Appear");
        Assert.False(Find<CollectionMenuController>().upgradeButton.activeSelf);
        NoErrors();
    }

    [Fact]
    public void PosterShowsSpinningHeroThatLevelsUpOnTap()
    {
        // Lilla gives the activator_lilla clone, which stays hidden until the certificate is
        // tracked.
        GameController.instance.hero = Heroes.Lilla;
        Open(Scenes.Certificate);
        var scene = Find<CertificateSceneController>();
        Transform container = scene.heroContainer.transform;
        GameObject hero = container.GetChild(0).gameObject;
        var body = hero.GetComponentInChildren<MeshRenderer>();
        Assert.Equal("activator_lilla(Clone)", hero.name);
        Assert.False(body.enabled);

        // Tracking plays the particles and the poof sound and hides the hint. After 2.7 seconds
        // the hero shows at scale 0.2, turning about 45° every half second.
        TrackableBehaviour.SetStatus("certificate", true);
        GameObject poster = GameObject.Find("Certificate");
        Assert.True(poster.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.False(scene.arTarget.activeSelf);
        Assert.Equal("poof", poster.GetComponent<AudioSource>().played.Single().name);
        Wait(2.7f);
        Assert.True(body.enabled);
        Assert.Equal(0.2f, container.localScale.x, 3);
        Quaternion turned = container.rotation;
        Wait(0.5f);
        Assert.InRange(Quaternion.Angle(turned, container.rotation), 40, 50);
        Touches.Tap(centre);
        Assert.Equal(new[] { "LevelUp" }, hero.GetComponent<Animator>().triggers);

        // Once the certificate is lost, the hero hides, the hint returns and a tap adds no second
        // trigger.
        TrackableBehaviour.SetStatus("certificate", false);
        Assert.False(body.enabled);
        Assert.True(scene.arTarget.activeSelf);
        Touches.Tap(centre);
        Assert.Single(hero.GetComponent<Animator>().triggers);
        NoErrors();
    }
}
