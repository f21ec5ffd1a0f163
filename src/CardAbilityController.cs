/*
 * Fills an ability row with its localized description and one icon per requirement. For each
 * requirement, the next Image slot is enabled and given a sprite whose name depends on the
 * requirement kind; potion sprites are chosen per hero.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardAbilityController : MonoBehaviour {
    public Text description;
    public Image[] requirements;

    public void Setup (NewCardAbility ability, Heroes hero) {
        string text = ability.description.Localize();
        foreach (Image img in requirements) {
            img.enabled = false;
         }

        AssetsIndexController assetsIndex = Util.FindAssetsIndex();
        for(int i = 0; i < ability.requirements.Length; i++) {
            // Nine spaces are added per requirement to make room for the icons in front of the
            // words, so two requirements give 18 leading spaces.
            text = "         " + text;
            // There must be at least as many requirement images as the ability has requirements,
            // since both are indexed with i.
            requirements[i].enabled = true;
            string spriteName = "card_";
            switch (ability.requirements[i]) {
                case NewCardRequirement.Discard:
                    spriteName += "symbol_discard";
                    break;
                case NewCardRequirement.KeepInPlay:
                    spriteName += "symbol_keep";
                    break;
                case NewCardRequirement.PayPotion:
                    spriteName += "potion_" + hero.Name();
                    break;
                case NewCardRequirement.Roll:
                    spriteName += "symbol_roll";
                    break;
            }
            requirements[i].sprite = assetsIndex.GetSprite(spriteName);
        }
        description.text = text;
	}

}
