// Scene builders of the magic detector (gyro hunt, stickers, stamp book) and the certificate.
// Both come through Loading (the Posters dataset; the detector's bundles).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

static class DetectorScenes
{
    /// <summary>Sticker targets of the Posters dataset: name, on a cylinder, selection offset.</summary>
    public static readonly (string name, bool cylinder, int offset)[] stickers = { ("sticker_flat", false, 0), ("sticker_cup", true, 3) };

    /// <summary>
    /// The models the detector shows, made up as their prefabs hold them: a card is a model that
    /// grows and spins; a posing hero has an Animator, a skinned mesh and six poses (Doc Potion's from
    /// Resources, the others' from the heroes bundle). Each hero's voice clips lie in the speech folders.
    /// Returns the stamps of the collection, one a card or a hero's pose.
    /// </summary>
    static string[] Models()
    {
        var stamps = new List<string>();
        foreach (Heroes hero in new[] { Heroes.DocPotion, Heroes.Brave, Heroes.Lilla, Heroes.Lunetta, Heroes.Wata, Heroes.Itzel, Heroes.Ultra })
        {
            string name = hero.Name();
            if (hero != Heroes.DocPotion)
                for (int i = 0; i < 4; i++)
                {
                    Resources.assets["cards/models/" + name + "_card_" + i] = Model(name + "_card_" + i);
                    stamps.Add(name + "_card_" + i);
                }
            if (hero == Heroes.Itzel || hero == Heroes.Ultra) continue;
            GameObject model = Model(name + "_card_hero");
            GameObject body = Builder.Create("body", model.transform, typeof(Animator), typeof(SkinnedMeshRenderer), typeof(HeroPoseController));
            body.GetComponent<HeroPoseController>().blendShapesForPose =
                Enumerable.Range(0, 6).Select(p => new BlendShapeValues { values = new[] { p * 20, 100 - p * 20 } }).ToArray();
            Resources.assets[(hero == Heroes.DocPotion ? "" : "cards/heroes/") + name + "_card_hero"] = model;
            stamps.AddRange(Enumerable.Range(0, 6).Select(p => name + "_card_hero_" + p));
            if (hero != Heroes.DocPotion)
                foreach (string language in new[] { "it", "en" })
                    for (int i = 1; i <= 6; i++)
                        Resources.assets["speech/" + language + "/detector_" + name + "_" + i] = Builder.Art<AudioClip>("detector_" + name + "_" + i);
        }
        return stamps.ToArray();
    }

    static GameObject Model(string name)
    {
        GameObject go = PlayerLoop.Prefab(name);
        go.AddComponent<MeshRenderer>();
        go.AddComponent<CardModelController>();
        return go;
    }

    [Scene("magicdetector")]
    static void MagicDetector()
    {
        var scene = Builder.Scene<MagicDetectorSceneController>(Scenes.MagicDetector);
        Camera cam = Camera.main;
        cam.orthographic = false;
        cam.transform.position = Vector3.zero;
        Builder.Index(Models());
        Util.FindAssetsIndex().sounds = new[] { Builder.Art<AudioClip>("card_magic") };
        Transform ui = Util.FindUI().transform;

        // The hidden spot: ten units ahead of the device, turned elsewhere at each search; about
        // as wide as the cone in which the dial reads hot.
        Builder.Needs(typeof(HiddenModelController), typeof(AudioSource));
        GameObject hidden = Builder.Create("HiddenModel", null, typeof(HiddenModelController));
        GameObject container = Builder.Create("ModelContainer", hidden.transform, typeof(BoxCollider));
        container.transform.localPosition = new Vector3(0, 0, 10);
        container.GetComponent<BoxCollider>().size = Vector3.one * 8;
        var hiddenModel = hidden.GetComponent<HiddenModelController>();
        hiddenModel.modelContainer = container.transform;
        hiddenModel.poof = Builder.Create("Poof", hidden.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        scene.hiddenModel = hiddenModel;

        // The compass, in front of the device; the collection shows it once bought.
        GameObject compass = Builder.Create("Compass", cam.transform, typeof(MagicCompassController));
        compass.transform.localPosition = new Vector3(0, -1, 3);
        Builder.Create("Star", compass.transform, typeof(MeshRenderer));
        scene.compass = compass.GetComponent<MagicCompassController>();

        // The stamp book, its stamps and the upgrade's payment dialog.
        var collection = Builder.Create("Collection", ui, typeof(CollectionMenuController)).GetComponent<CollectionMenuController>();
        collection.transaction = Builder.Fill(Builder.Create("Transaction", ui, typeof(TransactionDialogController)).GetComponent<TransactionDialogController>());
        GameObject stamp = PlayerLoop.Prefab("Stamp");
        stamp.AddComponent<CollectionItemController>().image = Builder.Add<Image>(stamp);
        collection.itemPrefab = stamp;
        collection.compass = compass;
        Builder.Fill(collection);
        Builder.Fill(hiddenModel);

        foreach (var s in stickers)
        {
            GameObject target = Builder.Create(s.name, null, typeof(TrackableBehaviour), typeof(AudioSource), typeof(MagicDetectorVuforiaEventHandler));
            target.GetComponent<TrackableBehaviour>().TrackableName = s.name;
            var handler = target.GetComponent<MagicDetectorVuforiaEventHandler>();
            handler.cylinderTarget = s.cylinder;
            handler.selectionOffset = s.offset;
        }
        Builder.Fill(scene);
    }

    [Scene("certificate")]
    static void Certificate()
    {
        var scene = Builder.Scene<CertificateSceneController>(Scenes.Certificate);
        Util.FindAssetsIndex().prefabs = Util.HeroesSorted().Select(ActivatorModel).ToArray();
        // The hero laid out in the scene for editing, hidden on start.
        Builder.Create("Activator", null, typeof(MeshRenderer));
        scene.heroContainer = Builder.Create("HeroContainer", null, typeof(BoxCollider), typeof(ObjectSpinner));
        scene.heroContainer.GetComponent<BoxCollider>().size = new Vector3(5, 10, 5);

        GameObject poster = Builder.Create("Certificate", null, typeof(TrackableBehaviour), typeof(AudioSource), typeof(CertificateVuforiaEventHandler));
        poster.GetComponent<TrackableBehaviour>().TrackableName = "certificate";
        poster.GetComponent<AudioSource>().clip = Builder.Art<AudioClip>("poof");
        Builder.Create("Poof", poster.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        Builder.Fill(scene);
    }

    /// <summary>A hero's activator: its Animator (with the level-up), body and aura.</summary>
    static GameObject ActivatorModel(Heroes hero)
    {
        GameObject go = PlayerLoop.Prefab("activator_" + hero.Name());
        go.AddComponent<Animator>();
        Builder.Create("body", go.transform, typeof(MeshRenderer));
        Builder.Create("aura", go.transform, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        return go;
    }
}
