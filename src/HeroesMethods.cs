/*
 * Per-hero lookup tables, written as extension methods on Heroes: home scene, panel, card, accent
 * and potion colors, addon names, mask offset, aura shape and starting stat values. Each switch
 * returns its default for any hero it does not list, so a new hero gets defaults until cases are
 * added. The colors are packed hex values passed to Util.ColorFromHex.
 */
using UnityEngine;

// this file should only contain extensions of existing classes

// extensions of Hero
public static class HeroesMethods {

    public static Scenes Island(this Heroes hero) {
        switch (hero) {
        default:
            // Any hero without its own island gets Scenes.None.
            return Scenes.None;

        case Heroes.Brave:
            return Scenes.CapitalIsland;

        case Heroes.Lilla:
            return Scenes.EnchantedWoods;

        case Heroes.Lunetta:
            return Scenes.Silvania;

        case Heroes.Wata:
            return Scenes.Kootakka;

        case Heroes.Ultra:
            return Scenes.Omicron;

        case Heroes.Itzel:
            return Scenes.IslaDorada;
        }
    }

    public static Color PanelColor(this Heroes hero) {
        switch (hero) {
        default:
            // Unlisted heroes share the owl constant.
            return Constants.owl;

        case Heroes.Brave:
            return Util.ColorFromHex(0x0a6ea0ff);

        case Heroes.Lilla:
            return Util.ColorFromHex(0xce88b8ff);

        case Heroes.Lunetta:
            return Util.ColorFromHex(0x51a5aaff);

        case Heroes.Wata:
            return Util.ColorFromHex(0xd04f4fff);

        case Heroes.Ultra:
            return Util.ColorFromHex(0x886bb3ff);
            
        case Heroes.Itzel:
            return Util.ColorFromHex(0xccb652ff);
        }
    }

    public static Color CardPanelColor(this Heroes hero) {
        switch (hero) {
        default:
            // Unlisted heroes get their own fallback hex value here, not the panel fallback.
            return Util.ColorFromHex(0xa5c1e2ff);

        case Heroes.Brave:
            return Util.ColorFromHex(0x4e7cc9ff);

        case Heroes.Lilla:
            return Util.ColorFromHex(0xde4b95ff);

        case Heroes.Lunetta:
            return Util.ColorFromHex(0x006c64ff);

        case Heroes.Wata:
            return Util.ColorFromHex(0x149c9aff);

        case Heroes.Ultra:
            return Util.ColorFromHex(0xa185ccff);
            
        case Heroes.Itzel:
            return Util.ColorFromHex(0xf5c622ff);
        }
    }
    
    public static Color AccentColor(this Heroes hero) {
        switch (hero) {
        default:
            return Color.white;

        case Heroes.Brave:
            return Constants.braveAccent;

        case Heroes.Lilla:
            return Constants.lillaAccent;

        case Heroes.Lunetta:
            return Constants.lunettaAccent;

        case Heroes.Wata:
            return Constants.wataAccent;

        case Heroes.Ultra:
            return Constants.ultraAccent;
            
        case Heroes.Itzel:
            return Constants.itzelAccent;
        }
    }

    public static Color PotionColor(this Heroes hero) {
        switch (hero) {
        default:
            return Color.white;

        case Heroes.Brave:
            return Constants.bravePotion;

        case Heroes.Lilla:
            return Constants.lillaPotion;

        case Heroes.Lunetta:
            return Constants.lunettaPotion;

        case Heroes.Wata:
            return Constants.wataPotion;

        case Heroes.Ultra:
            return Constants.ultraPotion;
            
        case Heroes.Itzel:
            return Constants.itzelPotion;
        }
    }

    public static string Name(this Heroes hero) {
        // Lowercased enum name, e.g. Heroes.Lilla gives "lilla"; other classes build keys and
        // match stories with it.
        return hero.ToString().ToLowerInvariant();
    }

    public static string[] Addons(this Heroes hero) {
        switch (hero) {
        default:
            // Callers must handle null for any unlisted hero.
            return null;

        case Heroes.Brave:
            // Each listed hero has three entries in the same order: chest, mascot, owl.
            return new string[]{"chest_brave", "mascot_dash", "owl_brave"};

        case Heroes.Lilla:
            return new string[]{"chest_lilla", "mascot_cat", "owl_lilla"};

        case Heroes.Lunetta:
            return new string[]{"chest_lunetta", "mascot_volala", "owl_lunetta"};

        case Heroes.Wata:
            return new string[]{"chest_wata", "mascot_bambu", "owl_wata"};

        case Heroes.Ultra:
            return new string[]{"chest_ultra", "mascot_quark", "owl_ultra"};

        case Heroes.Itzel:
            return new string[]{"chest_itzel", "mascot_toco", "owl_itzel"};

        }
    }

    public static float MaskOffsetY(this Heroes hero) {
        switch (hero) {
        default:
            return 0;

        case Heroes.Brave:
            // Same as the default, listed so every named hero has an explicit value.
            return 0;

        case Heroes.Lilla:
            return 3;

        case Heroes.Lunetta:
            return 2.6f;

        case Heroes.Wata:
            return -0.2f;

        case Heroes.Ultra:
            return 1.1f;

        case Heroes.Itzel:
            return 3;
        }
    }

    public static Vector3 AuraSize(this Heroes hero) {
        switch (hero) {
        default:
            // The default is narrower in x; Lunetta and Ultra get full size, and Itzel is taller.
            return new Vector3(0.8f, 1, 1);

        case Heroes.Lunetta:
        case Heroes.Ultra:
            return Vector3.one;

        case Heroes.Itzel:
            return new Vector3(1, 1.5f, 1);
        }
    }

    public static float AuraArc(this Heroes hero) {
        switch (hero) {
        default:
            return 225;

        case Heroes.Itzel:
            return 90;
        }
    }

    public static float AuraRadius(this Heroes hero) {
        switch (hero) {
        default:
            return 4;

        case Heroes.Itzel:
            return 3;
        }
    }

    public static float[] InitialStatProgress(this Heroes hero) {
        switch (hero) {
        default:
            // This also covers Brave. Every case returns a new three-value array, so a caller may
            // change it freely.
            return new float[]{0.9f, 0.7f, 0.8f};

        case Heroes.Lilla:
            return new float[]{0.7f, 0.9f, 0.8f};

        case Heroes.Lunetta:
            return new float[]{0.7f, 0.8f, 0.9f};

        case Heroes.Wata:
            return new float[]{0.8f, 0.9f, 0.7f};

        case Heroes.Ultra:
            return new float[]{0.9f, 0.8f, 0.7f};
            
        case Heroes.Itzel:
            return new float[]{0.8f, 0.7f, 0.9f};
        }
    }
}
