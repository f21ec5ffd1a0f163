/*
 * Shows a studio logo. The coroutine reads the logo from a cached file when one exists. Otherwise
 * it downloads the logo and caches the bytes if the response is a JPEG. On success it removes the
 * spinner, sets the sprite and fades the logo in. The sprite's texture is destroyed together with
 * this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class StudioEmblemController : MonoBehaviour {
    public GameObject spinner;
    public SpriteRenderer logo;

    public void Setup(string logoFileName) {
        Util.RunCoroutine(SetupCr(logoFileName), gameObject);
    }

    private IEnumerator<float> SetupCr(string logoFileName) {
        // The cache file name matches the server file name, so a later call with the same name
        // finds the cached copy.
        string path = System.IO.Path.Combine(Constants.logosDir, logoFileName);
		if (System.IO.File.Exists(path)) {
            // Load from cache
			var www = new WWW(Util.LocalPath(path));
            yield return MovementEffects.Timing.WaitUntilDone(www);
            Destroy(spinner);
            logo.sprite = Util.CreateSprite(www.texture);
		} else {
            // Load from server
            var www = new WWW(Constants.backendUrl + "logos/" + logoFileName);   
            yield return MovementEffects.Timing.WaitUntilDone(www);
            const string contentType = "Content-Type";
            // Only a Content-Type of exactly "image/jpeg" is cached and shown. Any other response
            // ends the coroutine with the spinner still showing and no fade.
            if (www.responseHeaders.ContainsKey(contentType) && www.responseHeaders[contentType].Equals("image/jpeg")) {
                SaveToCache(www.bytes, path);
                Destroy(spinner);
                logo.sprite = Util.CreateSprite(www.texture);
            } else {
                // Resource not found
                yield break;
            }
        }
        // Fade in
        LeanTween.alpha(logo.gameObject, 1, 0.5f).setEaseOutSine();
    }

    private void SaveToCache(byte[] bytes, string path) {
        // Creates the logos directory on first use so that WriteAllBytes has a folder to write
        // into.
        Util.CreateDirIfNeeded(Constants.logosDir);
        System.IO.File.WriteAllBytes(path, bytes);
    }

    void OnDestroy() {
        if (logo.sprite != null) {
            Destroy(logo.sprite.texture);
        }
    }
}
