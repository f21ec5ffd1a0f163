/*
 * Holds one card's data; the constructor sets only the id, and every other field stays at its
 * default until assigned.
 */
using UnityEngine;
using NameB;

public class NewCard
{
    public int id;
    public Heroes hero;
    public string name;
    public NewCardCategory category;
    public NewCardType type;
    public int[] bonuses;
    public int[] attributes;
    public int cost;
    public bool is3d;
    public bool unlocked;

    public NewCard(int id)
    {
        this.id = id;
    }

    public string fullName
    {
        get
        {
            // Joins the hero's name and the card name with an underscore, so "X" and "Y" give
            // "X_Y".
            return HeroesMethods.Name(hero) + "_" + name;
        }
    }
}
