/*
 * Maps each card type to its abilities through a static table built on the first Abilities call,
 * and gives a type's lowercase name.
 */
using System.Collections.Generic;

// extensions of NewCardType
public static class NewCardTypeMethods {

    private static Dictionary<NewCardType, NewCardAbility[]> abilities = null;

    public static string Name(this NewCardType type) {
        return type.ToString().ToLowerInvariant();
    }

    public static NewCardAbility[] Abilities(this NewCardType type) {
        // Lazy setup; later calls reuse the same table.
        if (NewCardTypeMethods.abilities == null) {
            NewCardTypeMethods.SetupAbilities();
        }
        // A type with no entry throws KeyNotFoundException. The same array instance is returned on
        // every call, so a change made by one caller is seen by all later callers.
        return NewCardTypeMethods.abilities[type];
    }

    static void SetupAbilities() {
        // Six types are filled: Attack, Barrier, Battle, PermanentBonus, OneTimeBonus and Heal.
        NewCardTypeMethods.abilities = new Dictionary<NewCardType, NewCardAbility[]>();

        // Two Attack abilities; the second adds Roll to the same costs.
        NewCardTypeMethods.abilities[NewCardType.Attack] = new NewCardAbility[]{
            new NewCardAbility("card_ability_attack.0", new NewCardRequirement[]{NewCardRequirement.PayPotion, NewCardRequirement.Discard}),
            new NewCardAbility("card_ability_attack.1", new NewCardRequirement[]{NewCardRequirement.PayPotion, NewCardRequirement.Discard, NewCardRequirement.Roll})
        };
        NewCardTypeMethods.abilities[NewCardType.Barrier] = new NewCardAbility[]{
            new NewCardAbility("card_ability_barrier.0", new NewCardRequirement[]{NewCardRequirement.Discard}),
            new NewCardAbility("card_ability_barrier.1", new NewCardRequirement[]{NewCardRequirement.Discard})
        };
        NewCardTypeMethods.abilities[NewCardType.Battle] = new NewCardAbility[]{
            new NewCardAbility("card_ability_battle.0", new NewCardRequirement[]{NewCardRequirement.Discard, NewCardRequirement.Roll})
        };
        NewCardTypeMethods.abilities[NewCardType.PermanentBonus] = new NewCardAbility[]{
            new NewCardAbility("card_ability_permanentBonus.0", new NewCardRequirement[]{NewCardRequirement.PayPotion, NewCardRequirement.KeepInPlay})
        };
        NewCardTypeMethods.abilities[NewCardType.OneTimeBonus] = new NewCardAbility[]{
            new NewCardAbility("card_ability_oneTimeBonus.0", new NewCardRequirement[]{NewCardRequirement.Discard})
        };
        // Heal abilities use the "card_ability_potion" keys.
        NewCardTypeMethods.abilities[NewCardType.Heal] = new NewCardAbility[]{
            new NewCardAbility("card_ability_potion.0", new NewCardRequirement[]{NewCardRequirement.KeepInPlay}),
            new NewCardAbility("card_ability_potion.1", new NewCardRequirement[]{NewCardRequirement.Discard, NewCardRequirement.Roll})
        };

    }
}
