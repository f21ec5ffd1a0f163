/*
 * A collection tile keeps its item title for matching and tints its sprite: white when collected,
 * dark and half transparent otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionItemController : MonoBehaviour {
	public Image image;
	public string title;

	public void Setup(string title, Sprite sprite) {
		this.title = title;
		image.sprite = sprite;
	}

	public void SetCollected(bool collected) {
		image.color = collected ? Color.white : new Color(0.2f, 0.2f, 0.2f, 0.5f);
	}
}
