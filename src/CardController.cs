/*
 * Renders a card. It shows the padlock when the card is locked and assigns the four frame sprites.
 * It swaps the shader on all five renderers between the locked and unlocked versions. It fills
 * localized title, description, hero and category texts. It shows magic and strength symbols up to
 * the card's counts. The illustration loads asynchronously from the cards/illustrations asset
 * bundle, and Select passes the card id to the album scene.
 */
using System.Collections;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;

public class CardController : MonoBehaviour {
	public int id;
	
	public GameObject padlock;
	public Transform content;
	public SpriteRenderer top;
	public SpriteRenderer left;
	public SpriteRenderer right;
	public SpriteRenderer bottom;
	public SpriteRenderer illustration;
	public GameObject[] magic;
	public GameObject[] strength;
	
	public Shader lockedShader;
	public Shader unlockedShader;

	public Text title;
	public Text type;
	public Text description;
	public Text hero;

	public bool tilt;

	public void Setup (Card card) {
		id = card.id;
		
		padlock.SetActive(card.unlocked == false);
		
		top.sprite = card.top;
		left.sprite = card.left;
		right.sprite = card.right;
		bottom.sprite = card.bottom;
		
		// The loader clears the old sprite first, so a reused card never shows a previous
		// illustration while it loads. If no load request is returned, the illustration stays
		// empty.
		StartCoroutine(LoadIllustration(card.imgName));

		Shader shader = card.unlocked ? unlockedShader : lockedShader;
		// Reading .material gives each renderer its own material instance, so the shader swap
		// affects only this card.
		top.material.shader = shader;
		left.material.shader = shader;
		right.material.shader = shader;
		bottom.material.shader = shader;
		illustration.material.shader = shader;
		
		string text = card.title.Localize();
		title.text = text;
		text = card.description.Localize();
		description.text = text;

		if (tilt) {
            // At this point text holds the description, so the tilt is its length mod 7 minus 3,
            // which lies between -3 and 3 degrees. For example, 50 characters gives 1 − 3 = −2.
            int angle = text.Length % 7 - 3;
            transform.SetLocalRotationZ(angle);
        }

		string heroKey = card.hero.Name();
		text = ("card_hero_" + heroKey).Localize();
		hero.GetComponent<Text>().text = text;

		// The category key is the enum name in lower case, e.g. card_category_ followed by that
		// name.
		string typekey = card.type.ToString().ToLower();
		text = ("card_category_" + typekey).Localize();
		type.GetComponent<Text>().text = text;

		// Every slot gets the symbol sprite, but only the first card.magic slots are active. A
		// card with 2 magic shows slots 0 and 1.
		for (int i = 0; i < magic.Length; ++i) {
			magic[i].GetComponent<SpriteRenderer>().sprite = card.magicSymbol;
			magic[i].SetActive(i < card.magic);
		}
		for (int i = 0; i < strength.Length; ++i) {
			strength[i].GetComponent<SpriteRenderer>().sprite = card.strenghtSymbol;
			strength[i].SetActive(i < card.strenght);
		}
		
	}

	public void Select () {
		var control = Util.FindScene <AlbumSceneController>();
		control.SelectCard(id);
	}

	IEnumerator LoadIllustration(string imgName) {
		illustration.sprite = null;
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync("cards/illustrations", imgName, typeof(Sprite));
		if (request != null) {
			// The coroutine waits for the bundle operation to finish before reading the sprite.
			yield return StartCoroutine(request);
			Sprite sprite = request.GetAsset<Sprite>();
			illustration.sprite = sprite;
		}
	}
}
