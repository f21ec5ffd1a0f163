/*
 * Tints board UI from the current hero's colors. Titles get the accent color darkened halfway
 * toward black, subtitles get the plain accent, and inputs and images get the potion color
 * darkened halfway. The glow gets the accent at half opacity. Darkening halfway halves each RGB
 * channel, so (1, 0.6, 0.2) becomes (0.5, 0.3, 0.1).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoardColorizer : MonoBehaviour {
    public List<Text> titles;
    public List<Text> subtitles;
    public List<Text> inputs;
    public List<Image> images;
    public SpriteRenderer glow;

    public void Colorize () {
        Heroes hero = GameController.instance.hero;
        
        Color accent = Color.Lerp(hero.AccentColor(), Color.black, 0.5f);
        foreach (var title in titles) {
            title.color = accent;
        }

        accent = hero.AccentColor();
        foreach (var subtitle in subtitles) {
            subtitle.color = accent;
        }

        Color panel = Color.Lerp(hero.PotionColor(), Color.black, 0.5f);
        foreach (var input in inputs) {
            input.color = panel;
        }

        foreach (var image in images) {
            image.color = panel;
        }

        accent = hero.AccentColor();
        accent.a = 0.5f;
        glow.color = accent;
    }
    
}
