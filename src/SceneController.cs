/*
 * Base for the scene controllers. InitScene sets the music, finds the tutorial and black mask, and
 * records first visits; it must run before the tutorial methods. FadeToScene fades to black and
 * loads the target, detouring through the Loading scene when the target needs asset bundles or a
 * Vuforia dataset. For that detour it records on GameController where Back should lead, and GoBack
 * follows that record before falling back to prevScene. ScenesMethods maps each scene to its name
 * and to the loading needs that decide the detour.
 */
using MovementEffects;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class SceneController : MonoBehaviour
{

    protected TutorialController tutorial;

    protected BlackMaskController blackMask;

    /// <summary>
    /// True only on the first InitScene for this scene name, because the visit is saved at once.
    /// </summary>
    protected bool firstVisit;

	public Scenes scene;

	public Scenes prevScene;

    [HideInInspector]
    public bool transitionInProgress;

    public AudioClip bgm;

    public bool noBgm;

    public bool fadeOutBlackMaskOnStart = true;

    protected virtual void InitScene()
    {
        UpdateBgm();
        tutorial = Util.FindTutorial();

        SceneSettings settings = GameController.instance.persistence.sceneSettings;
        SceneData data = settings.GetSceneOrCreate(scene.Name());
        if (!data.visited)
        {
            firstVisit = true;
            data.visited = true;
            SettingsMethods.Save(settings);
        }

        blackMask = Util.FindBlackMask();

        if (fadeOutBlackMaskOnStart)
        {
            blackMask.FadeOut();
        }
    }

    private void UpdateBgm()
    {
        // Mutes or unmutes over 1 s; a set bgm then crossfades in over 2 s, and without one the
        // current track keeps playing.
        if (noBgm)
        {
            GameController.instance.MuteBgm(fadeTime: 1);
        }
        else
        {
            GameController.instance.UnmuteBgm(fadeTime: 1);
        }
        if (bgm != null)
        {
            GameController.instance.FadeBgmTo(bgm, fadeTime: 2);
        }
    }

    protected abstract List<TutorialStep> BuildTutorialSteps();

    public void StartTutorialIfNeeded()
    {
        if (tutorial == null)
        {
            return;
        }
        tutorial.Reset();
        // forceTutorial lets another scene demand the tutorial here even on a repeat visit.
        if (firstVisit || GameController.instance.forceTutorial)
        {
            StartTutorial(false);
        }
    }

    public void StartTutorial(bool skippable)
    {
        if (tutorial == null)
        {
            return;
        }
		// Steps are built only when the tutorial has none.
		if (tutorial.steps == null || tutorial.steps.Count == 0)
		{
			tutorial.steps = BuildTutorialSteps();
		}
        tutorial.StartTutorial(skippable);
    }

    public void StopTutorial()
    {
        if (tutorial != null)
        {
            tutorial.StopTutorial();
        }
    }

	public void FadeToScene(Scenes target)
    {
        transitionInProgress = true;
        Util.RunCoroutine(FadeToSceneCr(target), gameObject);
    }

	IEnumerator<float> FadeToSceneCr(Scenes target)
    {
        // Moving the mask last puts it over the rest of the UI for the fade.
        blackMask.transform.SetAsLastSibling();
        float duration = blackMask.FadeIn(1);
        // Example: going from the current scene to Album loads Loading with sceneToLoad set to
        // Album, and Album's Back then returns here through forceBackTo.
        if (SceneNeedsLoading(target))
		{
            GameController.instance.forceBackTo = scene;
            GameController.instance.forceBackFrom = target;
            GameController.instance.sceneToLoad = target;
            target = Scenes.Loading;
		}
        yield return Timing.WaitForSeconds(duration);
        SceneManager.LoadScene(target.Name());
    }

    bool SceneNeedsLoading(Scenes target)
	{
        if (target.AssetBundlesNeeded() != null)
		{
            return true;
		}
        if (target.VuforiaDatasetNeeded() != VuforiaDatasets.None)
		{
            return true;
		}
        return false;
    }

	public void Reload()
    {
		SceneManager.LoadScene(scene.Name());
    }

	public virtual void GoBack()
    {
        transitionInProgress = true;
        // A scene reached through Loading returns to the scene that started the trip, and the
        // record is cleared so it applies only once.
        if (GameController.instance.forceBackFrom == scene)
        {
            FadeToScene(GameController.instance.forceBackTo);
            GameController.instance.forceBackFrom = Scenes.None;
            GameController.instance.forceBackTo = Scenes.None;
            return;
        }
        if (prevScene == Scenes.None)
        {
            return;
        }
        FadeToScene(prevScene);
    }
}

public static class ScenesMethods
{
	public static string Name(this Scenes scene)
    {
        // Lower-case enum name, e.g. Scenes.MagicWord becomes magicword; used both to load the
        // scene and as its visit key.
        return scene.ToString().ToLowerInvariant();
    }

	public static VuforiaDatasets VuforiaDatasetNeeded(this Scenes scene)
    {
        switch (scene)
        {
            case Scenes.Totem:
                return VuforiaDatasets.Totems;
            case Scenes.Cards:
                return VuforiaDatasets.Cards;
            case Scenes.MagicWord:
                // MagicWord asks for ClearDatasets, which is not None, so it too loads through
                // Loading.
                return VuforiaDatasets.ClearDatasets;
            case Scenes.MagicDetector:
                return VuforiaDatasets.Posters;
            case Scenes.Certificate:
                return VuforiaDatasets.Posters;
            default:
                return VuforiaDatasets.None;
        }
    }

	public static string[] AssetBundlesNeeded(this Scenes scene)
	{
		switch (scene)
		{
			case Scenes.Album:
				return new string[] { "cards/illustrations" };
			case Scenes.Cards:
				return new string[] { "cards/models" };
			case Scenes.MagicDetector:
				return new string[] { "cards/heroes", "cards/potions", "cards/models" };
			default:
				// Null means no bundle is needed, which is what SceneNeedsLoading tests for.
				return null;
		}
	}
}
