/*
 * Shows the twelve album cards a page at a time, in the fixed display order held by cardsOrder. It
 * opens a detail panel for a chosen card and lets the player unlock that card with stars through a
 * transaction dialog. Start opens the page that holds the card GameController remembers. Buttons
 * or swipes change the page, and each change rebuilds the page's cards from the deck with their
 * saved unlocked state. The prev and next buttons slide in or out only when their availability
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class NewAlbumSceneController : SceneController, ISwipeControllerListener
{
    // Elementos para definir el orden
    private int[] cardsOrder = { 0, 4, 8, 9, 7, 1, 11, 3, 5, 10, 6, 2 };

    public GameObject selectedCard;

    public GameObject[] cardsInPage;

    public RectTransform prevButton;

    public RectTransform nextButton;

    public Text arButtonText;

    public Text pageNumber;

    private int currentPageIndex;

    private int numberOfPages;

    // Cuál es la carta que se está visualizando en detalle.
    private int selectedCardId = -1;

    private NewCardsDeck deck;

    public CardDetailMenuController cardDetail;

    private WalletController wallet;

    public TransactionDialogController transaction;

    private void Awake()
    {
        wallet = Util.FindWallet();
    }

	void Start ()
	{
        InitScene();

        StartTutorialIfNeeded();

        deck = GameController.instance.newdeck;
        deck.SetupIfNeeded();
        // Twelve cards over cardsInPage.Length slots, rounded up: with 4 slots that makes 3 pages.
        numberOfPages = (int)Math.Ceiling(12f / cardsInPage.Length);
        selectedCardId = GameController.instance.albumSelectedCard;
        // Page of the remembered card's position in cardsOrder: card 11 sits at position 6, so it
        // is on page 1 with 4 slots. With no remembered card (-1), IndexOf gives -1, and -1 / 4
        // truncates to page 0.
        currentPageIndex = Array.IndexOf(cardsOrder, selectedCardId) / cardsInPage.Length;

        // Siempre empieza con el botón siguiente visible.
        hadPrevPage = true;
        // Both flags start true, so UpdateButtons slides out whichever button the first page
        // lacks; on page 0 only prev moves.
        hadNextPage = true;

        SetupPage();
    }

     protected override List<TutorialStep> BuildTutorialSteps()
    {
        List<TutorialStep> steps = new List<TutorialStep>();
        TutorialStep step;

        step = new TutorialStep();
        step.balloonSteps = new BalloonStep[] {
            BalloonStep.Build("tutorial_album.message1", owlImage: "album_owl_1"),
        };        
        steps.Add(step);

        step = new TutorialStep();
        step.balloonSteps = new BalloonStep[] {
            BalloonStep.Build("tutorial_album.message2", owlImage: "album_owl_2"),
        };
        step.action = tutorial.DragTutorial;
        steps.Add(step);

        step = new TutorialStep();
        step.balloonSteps = new BalloonStep[] {
            BalloonStep.Build("tutorial_album.message3", owlImage: "album_owl_3"),
        };
        step.spotlightTarget = selectedCard.transform.position;
        step.spotlightSize = new Vector2(250, 350);
        steps.Add(step);
              
        step = new TutorialStep();
        step.spotlightTargetUi = arButtonText.transform.position;
        step.spotlightSize = new Vector2(200, 90);
        step.balloonSteps = new BalloonStep[] {
            BalloonStep.Build("tutorial_album.message4", owlImage: "album_owl_4"),
        };
        steps.Add(step);
              

        return steps;
    }

    private void SetupPage()
    {
        // Page 1 with 4 slots shows cardsOrder[4..7], which are cards 7, 1, 11 and 3.
        var start = currentPageIndex * cardsInPage.Length;
        for (var i = 0; i < cardsInPage.Length; i++)
        {
            cardsInPage[i].GetComponent<NewCardController>().Setup(SavedCard(cardsOrder[start + i]));
        }
        pageNumber.text = (currentPageIndex + 1).ToString();
        UpdateButtons();
    }

    public void  SelectCard(int id)
    {
        // The details replace the menu's showcase of random cards
        selectedCardId = id;
        // Stops the panel's coroutines before loading this card into both its card view and its
        // details.
        cardDetail.StopAllCoroutines();
        var card = SavedCard(id);
        cardDetail.GetComponentInChildren<NewCardController>().Setup(card);
        cardDetail.GetComponentInChildren<CardDetailsController>().Setup(card);
        cardDetail.Appear();
    }

    /// <summary>
    /// A card with its saved unlocked state, since the cards scene unlocks through the other deck.
    /// </summary>
    private NewCard SavedCard(int id)
    {
        // Sets the persisted unlocked flag on the deck's card before returning it, so the page and
        // detail views reflect unlocks saved elsewhere.
        var card = deck.cards[id];
        card.unlocked = GameController.instance.persistence.cardSettings.GetCardOrCreate(id).unlocked;
        return card;
    }

    public void PurchaseCard()
    {
        // The detail panel closes and the wallet shows while the payment dialog asks for 100
        // stars; ConfirmPurchase receives the player's answer.
        cardDetail.Disappear();
        wallet.Appear(false);
        transaction.message = "accattatilla!";
        transaction.stars = 100;
        transaction.ShowPayment();
    }

    public void ConfirmPurchase(bool confirmed)
    {
        if (confirmed)
        {
            // Pays the dialog's (negative) stars and takes the dialog away
            transaction.ApplyToWallet();
            // Unlocks selectedCardId, the card that was open when the purchase began, then redraws
            // the page so that card shows unlocked.
            deck.UnlockCard(selectedCardId);
            SetupPage();
        }
        else
        {
            transaction.Disappear();
        }
        // Either way the detail panel reopens on the same card.
        SelectCard(selectedCardId);
    }

    public bool HasPrevPage()
    {
        return currentPageIndex > 0;
    }

    public bool HasNextPage()
    {
        // With 3 pages the last index is 2, so next is offered on pages 0 and 1.
        return currentPageIndex < numberOfPages - 1;
    }

    public void GoToPrevPage()
    {
        if (!HasPrevPage())
        {
            return;
        }
        GetComponent<AudioSource>().Play();
        currentPageIndex--;
        // Turning a page drops the detail selection.
        selectedCardId = -1;
        SetupPage();
    }

    public void GoToNextPage()
    {
        if (!HasNextPage())
        {
            return;
        }
        GetComponent<AudioSource>().Play();
        currentPageIndex++;
        selectedCardId = -1;
        SetupPage();
    }

    bool hadNextPage;
    bool hadPrevPage;

    private void UpdateButtons()
    {
            // XOR is true only when availability changed since the last call. A lost button slides
            // out to x -40 easing in, a regained one slides back to x 5 easing out, and the flag
            // follows.
            if (hadPrevPage ^ HasPrevPage())
            {
                float x = (hadPrevPage ? -40 : 5);
                var transition = (hadPrevPage ? LeanTweenType.easeInQuad : LeanTweenType.easeOutQuad);
                LeanTween.moveX(prevButton, x, 0.4f).setEase(transition);
                hadPrevPage = !hadPrevPage;
            }
            if (hadNextPage ^ HasNextPage())
            {
                // The next button mirrors this on the right, sliding out to 40 and back to -5.
                float x = (hadNextPage ? 40 : -5);
                var transition = (hadNextPage ? LeanTweenType.easeInQuad : LeanTweenType.easeOutQuad);
                LeanTween.moveX(nextButton, x, 0.4f).setEase(transition);
                hadNextPage = !hadNextPage;
            }
    }

    public override void GoBack()
    {
        // Forgetting the card makes the next visit open on page 0.
        GameController.instance.albumSelectedCard = -1;
        base.GoBack();
    }

    public void OnArButtonClick()
    {
        AnalyticsUtil.Track("cards ar clicked", null);
        // Cards needs an asset bundle and a dataset, so FadeToScene routes the trip through
        // Loading.
        FadeToScene(Scenes.Cards);
    }


    #region ISwipeControllerListener implementation

    public void SwipeLeft()
    {
        GoToNextPage();
    }

    public void SwipeRight()
    {
        GoToPrevPage();
    }

    #endregion
}
