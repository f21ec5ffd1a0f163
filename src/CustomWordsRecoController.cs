using UnityEngine;

using Prime31;
using Vuforia;

public class CustomWordsRecoController : MonoBehaviour, ITextRecoEventHandler {

	bool trackerStarted = false;
	bool setup = false;

	void Awake() {
		// Setup can only run once Vuforia has started, so it is retried from this callback.
		VuforiaARController.Instance.RegisterVuforiaStartedCallback(OnTrackerStarted);
		FindObjectOfType<TextRecoBehaviour>().RegisterTextRecoEventHandler(this);
	}

	public void OnWordDetected(WordResult wordResult) {
		GetComponent<MagicWordSceneController>().OnMagicWordRecognized(wordResult.Word.StringValue);
	}

	void OnTrackerStarted() {
		trackerStarted = true;
		SetupMagicWords();	
	}

	public void SetupMagicWords() {

		// Callers may invoke this before the tracker starts or before studios load; it then
		// returns and can run later. After one full run the setup flag makes it a no-op.
		if (trackerStarted == false) {
			return;
		}

		StudiosIndex index = GameController.instance.studios;

		if (index == null || index.studios.Length == 0) {
			return;
		}

		if (setup == true) {
			return;
		}

		setup = true;
		
		TextTracker tracker = TrackerManager.Instance.GetTracker<TextTracker>();
		bool wasActive = tracker.IsActive;
  
		// Tracker must be stopped to call SetFilterMode()
	    if (wasActive == true) {
			Debug.Log("Stopping tracker");
	        tracker.Stop();
		}

		// Set filter mode to only enable add words to the filter list
		// Anything added to the filter list will be obtained from the dictionary
		WordList wordList = tracker.WordList;
	    wordList.SetFilterMode(Vuforia.WordFilterMode.WHITE_LIST);

        foreach(StudioJson studio in index.studios) {

        	// Words are lowercased before lookup. A duplicate magic word takes the else branch and
        	// is only added to the filter again.
        	string magicWord = studio.magicWord.ToLowerInvariant();

        	if (wordList.ContainsWord(magicWord) == false) {
	        	Debug.Log("Adding word: " + magicWord);
	        	wordList.AddWord(magicWord);
	        	wordList.AddWordToFilterList(magicWord);
        	}
        	else {
        		Debug.Log("Word already in the dictionary: " + magicWord);
        		wordList.AddWordToFilterList(magicWord);
        	}
        }

	    // Done setting up the filter
	    if (wasActive == true) {
			Debug.Log("Starting tracker");
			// The tracker is restarted only if it was running before.
			tracker.Start();
	    }
	}
}
