/*
 * Splits a word on '-' into a building name and a number, and sets creationDay to that number only
 * when it equals the last digit of today's day of month. Any failed step leaves creationDay at -1.
 */
using UnityEngine;
using System;

public class DemoMagicWord : MonoBehaviour {
    public BuildingType building;
    public int creationDay;

    public DemoMagicWord(string word) {
        this.creationDay = -1;

        string[] components = word.Split('-');
        if (components.Length != 2) {
            return;
        }

        try {
            this.building = Util.ParseEnum<BuildingType>(components[0]);
        } catch (Exception) {
            return;
        }

        string result = components[1].ToLowerInvariant();
        int n = Util.ParseNumber(result);

        if (n < 0) {
            return;
        }

        // Example: on the 23rd today is 3, so only a word whose number parses to 3 passes.
        int today = DateTime.Today.Day % 10;
        if (today != n) {
            return;
        }

        this.creationDay = n;
    }
}
