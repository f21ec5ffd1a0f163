/*
 * Shows progress through each ten collected items as a bar whose width SmoothDamps toward a target
 * fraction, with a level marker riding its end. SetCollected sets the fraction and power level.
 * When the bar passes 0.99 it wraps to empty, and UpdateLevel recolors the bar and backdrop from
 * the sorted hero list. Setup must run first to cache the full bar size.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionBarController : MonoBehaviour
{
    public Image bar;
    public Image backdrop;

    [Range(0, 1)]
    public float value = 0;

    bool firstValue = true;

    float currentValue;
    float velocity;

    RectTransform barT;
    Vector2 initialSize;

    public RectTransform level;
    public Text levelText;

    int powerLevel;

    public void Setup()
    {
        barT = bar.GetComponent<RectTransform>();
        initialSize = barT.sizeDelta;
        barT.sizeDelta = Vector2.zero;
    }

    public void SetCollected(int collected)
    {
        // For example, 23 collected gives 0.3; 20 gives 0, which after the first call becomes 1 so
        // the bar fills and wraps.
        value = (collected % 10) / 10f;
        if (!firstValue && value == 0)
            value = 1;
        // 0 to 9 collected gives level 1; 10 gives ceil(1.1) = 2.
        powerLevel = Mathf.CeilToInt((collected + 1) / 10f);

        if (firstValue)
        {
            firstValue = false;
            UpdateLevel();
        }
    }

    void UpdateLevel()
    {
        levelText.text = powerLevel.ToString();

        var level = powerLevel + (int)GameController.instance.hero;

        var heroes = Util.HeroesSorted();
        var potionColor = heroes[level % heroes.Length].PotionColor();
        bar.color = potionColor;

        if (powerLevel > 0)
        {
            potionColor = heroes[(level - 1) % heroes.Length].PotionColor();
            backdrop.color = potionColor;
            LeanTween.alpha(backdrop.GetComponent<RectTransform>(), .5f, 1f);
        }
        else
            backdrop.color = Color.clear;
    }

    void Update()
    {
        if (currentValue == value)
            return;

        currentValue = Mathf.SmoothDamp(currentValue, value, ref velocity, .5f);
        // Wrapping at 0.99 stops SmoothDamp from creeping slowly toward 1.
        if (currentValue > .99f)
        {
            value = currentValue = 0;
            UpdateLevel();
        }

        var size = initialSize;
        size.x *= currentValue;
        barT.sizeDelta = size;

        var levelX = initialSize.x - 42; // minus bar margins
        level.anchoredPosition = new Vector2(levelX * currentValue + 30, 0f);
    }
}
