/*
 * Builds the fixed card catalog once. Each card gets a sequential id that is both its index in
 * cards and its key in the saved card settings, and its unlock state is read from those settings
 * while it is built. GetIdFromTrackable turns a trackable name into that id. UnlockCard flips the
 * in-memory card and saves the change. GameController.instance and its persistence must exist
 * before SetupIfNeeded runs.
 */
using UnityEngine;

public class NewCardsDeck : MonoBehaviour {

    /// <summary>
    /// Guards against building the catalog twice.
    /// </summary>
    bool setup = false;
    /// <summary>
    /// Next id to hand out; it also counts the cards created so far.
    /// </summary>
    int cardId = 0;    
    /// <summary>
    /// The index equals the card id.
    /// </summary>
    public NewCard[] cards;

    public int GetIdFromTrackable(string trackable) {
        // Linear scan; the first card with a matching fullName wins.
        foreach (NewCard card in this.cards) {
            if (card.fullName == trackable) {
                return card.id;
            }
        }
        // -1 when no card matches.
        return -1;
    }

    public void UnlockCard(int id) {
        // The id indexes the array directly, so -1 or any id of 50 or more throws
        // IndexOutOfRangeException.
        NewCard card = this.cards[id];
        // Already unlocked cards skip the save.
        if (card.unlocked) {
            return;
        }

        // update the deck
        card.unlocked = true;

        // consolidate in the persistence
        CardSettings data = GameController.instance.persistence.cardSettings;
        // Uses the same id as the array index, so the deck and the saved data stay aligned.
        CardData entry = data.GetCardOrCreate(id);
        entry.unlocked = true;
        data.Save();
    }

    public void SetupIfNeeded() {
        if (this.setup) {
            return;
        }
        // Set before building, so a second call returns at once.
        this.setup = true;

        // The calls below create exactly 50 cards, which fills this array. One more card without a
        // bigger array throws at the store in CreateCard.
        this.cards = new NewCard[50];

        // special
        this.CreateCard(Heroes.Brave, "beam", NewCardCategory.Power, NewCardType.Battle, new int[]{3, 4, 2}, 1, true);
        this.CreateCard(Heroes.Brave, "tornado", NewCardCategory.Power, NewCardType.Battle, new int[]{1, 5, 2}, 0, true);
        this.CreateCard(Heroes.Brave, "armor", NewCardCategory.Item, NewCardType.Battle, new int[]{3, 3, 2}, 0, true);

        this.CreateCard(Heroes.Lilla, "smile", NewCardCategory.Power, NewCardType.Battle, new int[]{2, 3, 3}, 0, true);
        this.CreateCard(Heroes.Lilla, "blooming", NewCardCategory.Power, NewCardType.Battle, new int[]{3, 2, 4}, 1, true);
        this.CreateCard(Heroes.Lilla, "crown", NewCardCategory.Item, NewCardType.Battle, new int[]{5, 1, 2}, 0, true);

        this.CreateCard(Heroes.Lunetta, "kiss", NewCardCategory.Power, NewCardType.Battle, new int[]{4, 2, 3}, 1, true);
        this.CreateCard(Heroes.Lunetta, "shine", NewCardCategory.Power, NewCardType.Battle, new int[]{2, 3, 3}, 0, true);
        this.CreateCard(Heroes.Lunetta, "wand", NewCardCategory.Item, NewCardType.Battle, new int[]{5, 2, 1}, 0, true);

        this.CreateCard(Heroes.Wata, "haste", NewCardCategory.Power, NewCardType.Battle, new int[]{1, 3, 4}, 0, true);
        this.CreateCard(Heroes.Wata, "dragon", NewCardCategory.Power, NewCardType.Battle, new int[]{2, 5, 2}, 1, true);
        this.CreateCard(Heroes.Wata, "stars", NewCardCategory.Item, NewCardType.Battle, new int[]{3, 2, 3}, 0, true);

        // regular
        this.CreateCard(Heroes.Brave, "hero", NewCardCategory.Hero, NewCardType.PermanentBonus, new int[]{2, 5, 3}, 1, false, new[] {0, 2, 0});
        this.CreateCard(Heroes.Brave, "mascot", NewCardCategory.Companion, NewCardType.Barrier, new int[]{2, 2, 3}, 0, false);
        this.CreateCard(Heroes.Brave, "germ", NewCardCategory.Germ, NewCardType.Attack, new int[]{1, 3, 2}, 0, false);
        this.CreateCard(Heroes.Brave, "potion", NewCardCategory.Potion, NewCardType.Heal, new int[]{1, 3, 3}, 0, true);
        this.CreateCard(Heroes.Brave, "boots", NewCardCategory.Item, NewCardType.Battle, new int[]{3, 1, 4}, 0, true);

        this.CreateCard(Heroes.Lilla, "hero", NewCardCategory.Hero, NewCardType.PermanentBonus, new int[]{4, 3, 3}, 1, false, new[] {1, 0, 1});
        this.CreateCard(Heroes.Lilla, "mascot", NewCardCategory.Companion, NewCardType.Barrier, new int[]{3, 2, 2}, 0, false);
        this.CreateCard(Heroes.Lilla, "germ", NewCardCategory.Germ, NewCardType.Attack, new int[]{2, 3, 1}, 0, false);
        this.CreateCard(Heroes.Lilla, "potion", NewCardCategory.Potion, NewCardType.Heal, new int[]{3, 1, 3}, 0, true);
        this.CreateCard(Heroes.Lilla, "cake", NewCardCategory.Item, NewCardType.Battle, new int[]{2, 4, 2}, 0, true);

        this.CreateCard(Heroes.Wata, "hero", NewCardCategory.Hero, NewCardType.PermanentBonus, new int[]{3, 3, 4}, 1, false, new[] {0, 1, 1});
        this.CreateCard(Heroes.Wata, "mascot", NewCardCategory.Companion, NewCardType.Barrier, new int[]{2, 3, 2}, 0, false);
        this.CreateCard(Heroes.Wata, "germ", NewCardCategory.Germ, NewCardType.Attack, new int[]{2, 1, 3}, 0, false);
        this.CreateCard(Heroes.Wata, "potion", NewCardCategory.Potion, NewCardType.Heal, new int[]{1, 3, 3}, 0, true);
        this.CreateCard(Heroes.Wata, "sai", NewCardCategory.Item, NewCardType.Battle, new int[]{1, 4, 3}, 0, true);

        this.CreateCard(Heroes.Lunetta, "hero", NewCardCategory.Hero, NewCardType.PermanentBonus, new int[]{5, 3, 2}, 1, false, new[] {2, 0, 0});
        this.CreateCard(Heroes.Lunetta, "mascot", NewCardCategory.Companion, NewCardType.Barrier, new int[]{3, 2, 2}, 0, false);
        this.CreateCard(Heroes.Lunetta, "germ", NewCardCategory.Germ, NewCardType.Attack, new int[]{1, 2, 3}, 0, false);
        this.CreateCard(Heroes.Lunetta, "potion", NewCardCategory.Potion, NewCardType.Heal, new int[]{3, 3, 1}, 0, true);
        this.CreateCard(Heroes.Lunetta, "monolith", NewCardCategory.Item, NewCardType.Battle, new int[]{3, 1, 4}, 0, true);

        // Ultra and Itzel list items before their hero card, so their ids follow that order.
        this.CreateCard(Heroes.Ultra, "jetpack", NewCardCategory.Item, NewCardType.Battle, new int[]{2, 2, 5}, 1, true);
        this.CreateCard(Heroes.Ultra, "repair", NewCardCategory.Item, NewCardType.Battle, new int[]{3, 3, 2}, 0, true);
        this.CreateCard(Heroes.Ultra, "contraption", NewCardCategory.Item, NewCardType.Battle, new int[]{1, 3, 4}, 0, true);
        this.CreateCard(Heroes.Ultra, "hero", NewCardCategory.Hero, NewCardType.PermanentBonus, new int[]{3, 2, 5}, 1, false, new[] {0, 0, 2});
        this.CreateCard(Heroes.Ultra, "mascot", NewCardCategory.Companion, NewCardType.Barrier, new int[]{2, 3, 2}, 0, false);
        this.CreateCard(Heroes.Ultra, "germ", NewCardCategory.Germ, NewCardType.Attack, new int[]{3, 2, 1}, 0, false);
        this.CreateCard(Heroes.Ultra, "potion", NewCardCategory.Potion, NewCardType.Heal, new int[]{3, 1, 3}, 0, true);
        this.CreateCard(Heroes.Ultra, "algebra", NewCardCategory.Item, NewCardType.Battle, new int[]{4, 2, 2}, 0, true);

        this.CreateCard(Heroes.Itzel, "fruits", NewCardCategory.Item, NewCardType.Battle, new int[]{4, 1, 3}, 0, true);
        this.CreateCard(Heroes.Itzel, "flame", NewCardCategory.Item, NewCardType.Battle, new int[]{5, 3, 1}, 1, true);
        this.CreateCard(Heroes.Itzel, "ring", NewCardCategory.Item, NewCardType.Battle, new int[]{2, 3, 3}, 0, true);
        this.CreateCard(Heroes.Itzel, "hero", NewCardCategory.Hero, NewCardType.PermanentBonus, new int[]{3, 4, 3}, 1, false, new[] {1, 1, 0});
        this.CreateCard(Heroes.Itzel, "mascot", NewCardCategory.Companion, NewCardType.Barrier, new int[]{2, 2, 3}, 0, false);
        this.CreateCard(Heroes.Itzel, "germ", NewCardCategory.Germ, NewCardType.Attack, new int[]{3, 1, 2}, 0, false);
        this.CreateCard(Heroes.Itzel, "potion", NewCardCategory.Potion, NewCardType.Heal, new int[]{3, 3, 1}, 0, true);
        this.CreateCard(Heroes.Itzel, "crystal", NewCardCategory.Item, NewCardType.Battle, new int[]{2, 4, 2}, 0, true);

        // The two Owl cards take the last ids, 48 and 49.
        this.CreateCard(Heroes.Owl, "docpotion", NewCardCategory.Doctor, NewCardType.OneTimeBonus, new int[]{5, 1, 1}, 0, false);
        this.CreateCard(Heroes.Owl, "docenchantment", NewCardCategory.Doctor, NewCardType.OneTimeBonus, new int[]{5, 1, 1}, 0, false);
    }

    void CreateCard(Heroes hero, string cardName, NewCardCategory category, NewCardType type, int[] attributes, int cost, bool is3d, int[] bonuses = null) {
        NewCard card = new NewCard(this.cardId);
        card.hero = hero;
        card.name = cardName;
        card.category = category;
        card.type = type;
        // The attribute and bonus arrays are stored as passed, not copied.
        card.attributes = attributes;
        card.bonuses = bonuses;
        card.cost = cost;
        card.is3d = is3d;
        CardSettings data = GameController.instance.persistence.cardSettings;
        // Saved state is fetched by the current id through GetCardOrCreate.
        CardData entry = data.GetCardOrCreate(this.cardId);
        card.unlocked = entry.unlocked;
        this.cards[cardId] = card;

        // Incremented only after the store, so ids run 0, 1, 2 without gaps.
        this.cardId++;
    }
}
