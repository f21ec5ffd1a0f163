/*
 * Runs the collection menu. It fills a grid with one tile per index in a fixed order, marks tiles
 * whose titles appear in the saved catches, shows a progress bar, and offers a one-time compass
 * upgrade. ModelCaught records a new catch, saves it, and pays logged-in users stars equal to the
 * new catch count. Appear slides a button away and delays the base appearance by a quarter second;
 * Disappear slides the button back. Start finds the wallet and the assets index before Setup,
 * which uses both.
 */
using System; 
using UnityEngine;

public class CollectionMenuController : MenuController {
	public static string upgradeName = "MagicCompass";
	public static int upgradeCost = 500;

	public RectTransform button;
	public GameObject upgradeButton;
	public CollectionBarController bar;
	public GameObject itemPrefab;
	public RectTransform list;
	private WalletController wallet;
	private AssetsIndexController assetsIndex;
	public StarBurstController starBurst;
	public GameObject compass;
	public TransactionDialogController transaction;

	/// <summary>
	/// Display order of the tiles. Each value is an index into assetsIndex.sprites, and the array
	/// lists every index from 0 to 53 once, so the sprite list needs at least 54 entries.
	/// </summary>
	int[] itemsOrder = new int[] { 12, 50, 6, 45, 7, 44, 14, 51, 36, 41, 2, 53, 46, 32, 11, 20, 34, 43, 52, 28, 33, 23, 9, 38, 29, 35, 3, 19, 17, 21, 4, 31, 40, 37, 5,
		42, 18, 26, 47, 30, 0, 24, 10, 15, 8, 25, 39, 13, 48, 22, 1, 27, 49, 16
	};

	private void Start() {
		wallet = Util.FindWallet();
		assetsIndex = Util.FindAssetsIndex();
		BaseSetup();
		Setup();
	}

	/// <summary>
	/// Call once: each call appends another full set of tiles, because nothing clears list first.
	/// </summary>
	public void Setup() {
		// add stamps
		foreach (var i in itemsOrder) {
			AddItem(i);
		}

		// wallet
		wallet.SetupIfNeeded();

		// bar
		bar.Setup();
		// The bar counts every saved catch, including any whose name matches no tile.
		bar.SetCollected(GameController.instance.persistence.detectorSettings.catches.Count);

		// upgrade
		compass.SetActive(CompassUpgraded());
	}

	public void AddItem(int index) {
		var itemObject = Instantiate(itemPrefab);

		var sprite = assetsIndex.sprites[index];
		var item = itemObject.GetComponent<CollectionItemController>();
		// The sprite name doubles as the tile title, which Appear matches against catch names.
		item.Setup(sprite.name, sprite);

		itemObject.transform.SetParent(list, false);
	}

	public override void Appear() {
		LeanTween.moveY(button, -100, 0.5f).setEaseInBack();
		// Invoke finds AppearDelayed by its name string, so renaming that method breaks this call
		// without a compile error. The 0.25 s delay is half the button tween.
		Invoke("AppearDelayed", 0.25f);

		var detector = GameController.instance.persistence.detectorSettings;

		// Collected state is refreshed on every Appear, so catches added since Setup show up.
		for (int i = 0; i < list.childCount; i++) {
			var child = list.GetChild(i);
			var item = child.GetComponent<CollectionItemController>();

			item.SetCollected(detector.catches.Contains(item.title));
		}

		upgradeButton.SetActive(!CompassUpgraded());
	}

	/// <summary>
	/// Requires a logged-in user with an id above zero, enough for upgradeCost stars, and no
	/// existing upgrade.
	/// </summary>
	private bool CanUpgrade() {
		if (GameController.instance.loggedUser <= 0) {
			return false;
		}

		if (!wallet.CanAfford(upgradeCost, 0)) {
			return false;
		}

		return !CompassUpgraded();
	}

	public void ShowUpgradeDialog() {
		Disappear();

		transaction.messageRes = "transaction_upgrade_magicCompass";
		transaction.messageCantAffordRes = "transaction_cantAfford_magicCompass";
		transaction.stars = upgradeCost;
		transaction.potions = 0;
		// This only configures and opens the dialog; PurchaseUpgrade records the upgrade.
		transaction.ShowPayment();
	}

	public void PurchaseUpgrade() {
		var upgrades = GameController.instance.persistence.upgradeSettings;
		// CompassUpgraded later matches records on this same user id and upgradeName.
		upgrades.GetUpgradeOrCreate(GameController.instance.loggedUser, upgradeName);
		upgrades.Save();

		compass.SetActive(true);
	}

	/// <summary>
	/// Linear scan that returns true as soon as any saved upgrade belongs to the logged-in user and
	/// carries upgradeName.
	/// </summary>
	private bool CompassUpgraded() {
		var upgrades = GameController.instance.persistence.upgradeSettings;

		foreach (var upgrade in upgrades.upgrades) {
			if (upgrade.ownerId == GameController.instance.loggedUser && upgrade.upgrade == upgradeName) {
				return true;
			}
		}

		return false;
	}

	private void AppearDelayed() {
		base.Appear();
	}

	public override void Disappear() {
		LeanTween.moveY(button, 0, 0.5f).setEaseOutBack();
		base.Disappear();
	}

	/// <summary>
	/// The name is compared with tile titles; a repeated name returns early, so it gives no reward
	/// and no save.
	/// </summary>
	public void ModelCaught(string name) {
		var detector = GameController.instance.persistence.detectorSettings;

		// already saved
		if (detector.catches.Contains(name)) {
			return;
		}

		// new catch
		detector.catches.Add(name);
		detector.Save();

		// star burst
		var count = detector.catches.Count;

		// if signed in
		if (GameController.instance.loggedUser >= 0) {
			// reward
			wallet.Appear(false);
			starBurst.CollectStarBurst(count);
			// The wallet hides 2 s later than the value AddStars returns, used here as a delay in
			// seconds.
			var delay = 2 + wallet.AddStars(count, 1.5f);
			wallet.Disappear(delay);
		}

		// update bar
		this.bar.SetCollected(count);
	}
}
