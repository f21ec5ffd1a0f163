/*
 * Extension giving a category's lowercase enum name, e.g. Item gives "item".
 */
using UnityEngine;

// extensions of NewCardCategory
public static class NewCardCategoryMethods {

    public static string Name(this NewCardCategory category) {
        return category.ToString().ToLowerInvariant();
    }
}
