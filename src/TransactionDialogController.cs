/*
 * A dialog that shows star and potion amounts. ShowBonus makes both amounts positive. ShowPayment
 * makes them negative and blocks confirming when the wallet can't afford them. Both refresh the
 * view through Setup and open the dialog, which also shows the wallet. ApplyToWallet adds the
 * signed amounts, closes the dialog, hides the wallet after its counting delay, and records any
 * named bonus as collected for the logged user.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransactionDialogController : MenuController {

    public int stars = 0;
    public int potions = 0;
    public string messageRes = null;
    public string message = null;
    public string messageCantAffordRes = null;
    public Bonuses bonus = default(Bonuses);

    public bool cancellable = true;
    public bool confirmable = true;

    // Controls
    public Text text;
    public Image star;
    public Image potion;
    public Text starsCount;
    public Text potionsCount;
    public GameObject confirmButton;
    public GameObject cancelButton;

    private WalletController wallet;
    private bool hideWallet;
    private float hideWalletDelay;

    protected override void Awake() {
        base.Awake();
        wallet = Util.FindWallet();
    }

    void Start() {
        BaseSetup();
        Setup();
    }

    public void Setup() {
        // A zero amount hides its icon and count.
        bool validStars = stars != 0;
        star.gameObject.SetActive(validStars);
        starsCount.gameObject.SetActive(validStars);

        Heroes hero = GameController.instance.hero;

        // Potions are also hidden when no hero is chosen, because the potion sprite is looked up
        // by the hero's name.
        bool validPotions = potions != 0 && hero != Heroes.None;
        potion.gameObject.SetActive(validPotions);
        potionsCount.gameObject.SetActive(validPotions);
        if (validPotions) {
            potion.sprite = Util.LoadFromMultiple("potion_" + HeroesMethods.Name(GameController.instance.hero), "potions");
        }
        
        // Only the magnitude is shown, so a payment of -30 and a bonus of 30 display the same
        // count.
        starsCount.text = "x " + Util.Format(Mathf.Abs(stars));
        potionsCount.text = "x " + Util.Format(Mathf.Abs(potions));
        confirmButton.SetActive(confirmable);
        cancelButton.SetActive(cancellable);
        // A set message is shown as it is; otherwise the messageRes key is localized.
        text.text = Util.EmptyString(message) ? Util.Localize(messageRes) : message;
    }

    // Show bonus
    public void ShowBonus() {
        // Taking absolute values makes the sign independent of how the fields were set. For
        // example, 30 and -30 both become 30 here.
        stars = Mathf.Abs(stars);
        potions = Mathf.Abs(potions);
        cancellable = false;
        confirmable = true;
        Setup();
        Appear();
    }

    // Show payment
    public void ShowPayment() {
        // Payments are stored as negative amounts, so ApplyToWallet subtracts them through the
        // same Add calls.
        stars = -Mathf.Abs(stars);
        potions = -Mathf.Abs(potions);
        cancellable = true;
        confirmable = true;
        if (!wallet.CanAfford(stars, potions)) {
            // Not enough stars!
            confirmable = false;
            // Clearing message is required; otherwise Setup would keep showing it instead of the
            // can't-afford text.
            message = null;
            messageRes = messageCantAffordRes;
        }
        Setup();
        Appear();
    }

    public override void Appear() {
        base.Appear();    
        // Set to zero so that closing without ApplyToWallet hides the wallet with no delay.
        hideWalletDelay = 0f;
        // The wallet is hidden again on Disappear only when this call returned true.
        hideWallet = wallet.Appear(false);  // Show wallet with stars
    }

    // Apply this bonus to wallet
    public void ApplyToWallet() {
        float starsDelay = wallet.AddStars(stars);
        float potionsDelay = wallet.AddPotions(potions);
        // For example, delays of 1.2 s for stars and 0.5 s for potions hide the wallet 3.2 seconds
        // later.
        hideWalletDelay = 2 + Mathf.Max(starsDelay, potionsDelay);
        // Disappear must run after hideWalletDelay is set, because it passes that delay on to the
        // wallet.
        Disappear();

        if (bonus != Bonuses.None) {
            // Store bonus as collected
            DailyBonusSettings settings = GameController.instance.persistence.dailyBonusSettings;
            settings.SetupIfNeeded();
            DailyBonusData data = settings.GetBonusOrCreate(
				GameController.instance.loggedUser, bonus.Name(), true);
            // Each confirmation of a named bonus raises its stored count by one, updates its
            // timestamp and saves the settings.
            data.count++;
            data.UpdateTimestamp();
            settings.Save();
        }
    }
	
    public override void Disappear() {
        base.Disappear();    
        if (hideWallet) {
            wallet.Disappear(hideWalletDelay);
        }
    }
}
