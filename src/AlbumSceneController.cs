/*
 * Shows the card album one page at a time: a fixed order table maps page slots to the deck's
 * twelve card ids, and the current page index decides which ids fill the slot controllers. Start
 * opens the page holding the card remembered in GameController, SetupPage fills the slots and
 * chooses the highlighted card, and SelectCard shows that card large with a localized AR button
 * label. Page changes by button or swipe clear the selection, rebuild the page and slide the arrow
 * buttons in or out when their availability changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlbumSceneController : SceneController, ISwipeControllerListener {
    public GameObject selectedCard;
    public GameObject[] cardsInPage;
    public RectTransform prevButton;
    public RectTransform nextButton;
    public Text arButtonText;
    public Text pageNumber;

    private int selectedCardId = -1;
    private int currentPageIndex;
    private int numberOfPages;

    private CardsDeck deck;
    /// <summary>
    /// Flattened across pages: slot i on page p shows the card id at position p * slots + i.
    /// </summary>
    private int[] cardsOrder = new int[] { 0, 4, 8, 9, 7, 1, 11, 3, 5, 10, 6, 2 };

    // State to animate transitions to/from the edge of the screen
    private bool hadNextPage;
    private bool hadPrevPage;

    #region Event methods
    private void Start() {
        InitScene();
        StartTutorialIfNeeded();

        deck = GameController.instance.deck;
        deck.SetupIfNeeded();

        // With 4 slots per page this gives ceil(12 / 4) = 3 pages.
        numberOfPages = (int)Math.Ceiling(12f / cardsInPage.Length);
        selectedCardId = GameController.instance.albumSelectedCard;
        if(selectedCardId >= 12)
            selectedCardId = 0;
        // The card's position in the order table divided by 4 gives its page; a remembered -1 is
        // not found, and -1 / 4 truncates to page 0.
        currentPageIndex = Array.IndexOf(cardsOrder, selectedCardId) / 4;

        hadPrevPage = true;
        hadNextPage = true;
        SetupPage();
    }
    #endregion

    protected override List<TutorialStep> BuildTutorialSteps() {
        var steps = new List<TutorialStep>();

        TutorialStep step1 = new TutorialStep();
        step1.balloonSteps = new BalloonStep[] {
            BalloonStep.Build("tutorial_album.message1", "album_owl_1")
        };
        steps.Add(step1);

        var step2 = new TutorialStep();
        step2.balloonSteps = new BalloonStep[] {
            BalloonStep.Build("tutorial_album.message2", "album_owl_2")
        };
        step2.action = tutorial.DragTutorial;
        steps.Add(step2);

        var step3 = new TutorialStep();
        step3.balloonSteps = new BalloonStep[] {
            BalloonStep.Build("tutorial_album.message3")
        };
        // Spotlight positions are read when the steps are built, not when they are shown.
        step3.spotlightTarget = selectedCard.transform.position;
        step3.spotlightSize = new Vector2(250, 350);
        steps.Add(step3);

        var step4 = new TutorialStep();
        step4.spotlightTarget = arButtonText.transform.position;
        step4.spotlightSize = new Vector2(200, 90);
        step4.balloonSteps = new BalloonStep[] {
            BalloonStep.Build("tutorial_album.message4", "album_owl_4")
        };
        steps.Add(step4);

        return steps;
    }

    private void SetupPage() {
        Card[] cards = deck.cards;
        var start = currentPageIndex * (cardsInPage.Length);

        // With no selection the page's first card is used.
        if(selectedCardId <= 0)
            selectedCardId = cardsOrder[start];

        // If the selected card is locked, the first unlocked card met while filling the slots
        // replaces it; an unlocked selection stays.
        bool hasUnlocked = cards[selectedCardId].unlocked; // Only auto-select the first unlock, and only if the selected card is locked

        for(var i = 0; i < cardsInPage.Length; i++) {
            var cardId = cardsOrder[start + i];
            var card = cards[cardId];
            cardsInPage[i].GetComponent<CardController>().Setup(card);
            if(!hasUnlocked && card.unlocked) {
                selectedCardId = card.id;
                hasUnlocked = true;
            }
        }

        SelectCard(selectedCardId);
        pageNumber.text = (currentPageIndex + 1).ToString();
        UpdateButtons();
    }

    #region Public methods
    public void SelectCard(int id) {
        Card[] cards = deck.cards;
        // An out-of-range id clears the selection and hides the large card.
        if(id < 0 || id >= cards.Length) {
            selectedCardId = -1;
            selectedCard.SetActive(false);
        } else {
            selectedCardId = id;
            selectedCard.SetActive(true);
            selectedCard.GetComponentInChildren<CardController>().Setup(cards[id]);
            string resId = cards[id].unlocked ? "album_card_3d" : "album_card_unlock";
            arButtonText.text = Util.Localize(resId);
        }
    }

    public bool HasPrevPage() {
        return currentPageIndex > 0;
    }

    public bool HasNextPage() {
        return currentPageIndex < numberOfPages - 1;
    }

    public void GoToPrevPage() {
        if(!HasPrevPage())
            return;

        GetComponent<AudioSource>().Play();
        currentPageIndex--;
        // Clearing the selection lets SetupPage pick a card from the new page.
        selectedCardId = -1;
        SetupPage();
    }

    public void GoToNextPage() {
        if(!HasNextPage())
            return;

        GetComponent<AudioSource>().Play();
        currentPageIndex++;
        selectedCardId = -1;
        SetupPage();
    }

    public override void GoBack() {
        // Clearing the remembered card makes the next visit open on page 0.
        GameController.instance.albumSelectedCard = -1;
        base.GoBack();
    }
    #endregion

    #region Button actions
    private void UpdateButtons() // Animate appearing/disappearing
    {
        // XOR is true only when availability changed since the last call: a disappearing button
        // moves to the outer x with ease-in, a returning one moves back with ease-out, and the
        // flag flips to match.
        if(hadPrevPage ^ HasPrevPage()) {
            float x = hadPrevPage ? -40 : 5;
            LeanTweenType type = hadPrevPage ? LeanTweenType.easeInQuad : LeanTweenType.easeOutQuad;

            LeanTween.moveX(prevButton, x, 0.4f).setEase(type);

            hadPrevPage = !hadPrevPage;
        }

        if(hadNextPage ^ HasNextPage()) {
            float x = hadNextPage ? 40 : -5;
            LeanTweenType type = hadNextPage ? LeanTweenType.easeInQuad : LeanTweenType.easeOutQuad;

            LeanTween.moveX(nextButton, x, 0.4f).setEase(type);
            hadNextPage = !hadNextPage;
        }
    }

    public void OnArButtonClick() {
        AnalyticsUtil.Track("cards ar clicked");
        FadeToScene(Scenes.Cards);
    }
    #endregion

    #region ISwipeController methods
    public void SwipeLeft() {
        GoToNextPage();
    }

    public void SwipeRight() {
        GoToPrevPage();
    }
    #endregion
}
