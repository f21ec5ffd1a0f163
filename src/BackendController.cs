/*
 * Sends multipart POST requests to backend PHP endpoints from coroutines and passes the parsed
 * JSON to a callback supplied by the caller. Each request starts from DefaultForm, which adds the
 * username and the SHA-256 hex digest of the configured password. BuildStudio also adds a
 * magic_word field. On a network or HTTP error the callback receives null; otherwise the response
 * body is parsed with JsonUtility. Callers must run the returned enumerators as coroutines,
 * because the response only arrives after the yield.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BackendController : MonoBehaviour {
    public static IEnumerator ActiveStudios(Action<StudiosIndex> callback) {
        var form = DefaultForm();
        var www = UnityWebRequest.Post(Constants.backendUrl + "api/active_studios.php", form);
        // The coroutine pauses here until the request finishes, so the code below always sees a
        // completed response or an error.
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError) {
            Debug.LogError("error in http post response (active_studios): " + www.error);
            // A null result is the only failure signal, so callbacks must check for it.
            callback(null);
        } else {
            Debug.Log ("success in http post response (active_studios)");
            var json = JsonUtility.FromJson<StudiosIndex>(www.downloadHandler.text);
            callback(json);
        }
        // The request is disposed only after the callback returns, so the callback can still read
        // the downloaded text through the parsed object.
        www.Dispose();
    }
    
    public static IEnumerator BuildStudio(string magicWord, Action<StudioJson> callback) {
        var form = DefaultForm();
        form.Add ( new MultipartFormDataSection("magic_word", magicWord) );
        var www = UnityWebRequest.Post(Constants.backendUrl + "api/build_studio.php", form);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError) {
            Debug.LogError("error in http post response (build_studio): " + www.error);
            callback(null);
        } else {
            Debug.Log("success in http post response (build_studio)");
            var json = JsonUtility.FromJson<StudioJson>(www.downloadHandler.text);
            callback(json);
        }
        www.Dispose();
    }

    /// <summary>
    /// Returns a new list on each call, so adding fields to it in one request does not affect
    /// another.
    /// </summary>
    private static List<IMultipartFormSection> DefaultForm() {
        List<IMultipartFormSection> form = new List<IMultipartFormSection>();
        form.Add( new MultipartFormDataSection("username", Constants.backendUser) );
        form.Add( new MultipartFormDataSection("password", GetHashSha256(Constants.backendPass)) );
        return form;
    }
    
    private static string GetHashSha256(string text) {
        byte[] textBytes = Encoding.UTF8.GetBytes(text);
        SHA256Managed hashstring = new SHA256Managed();
        byte[] hash = hashstring.ComputeHash(textBytes);
        string hashString = string.Empty;
        // Each byte becomes two lowercase hex digits, so 32 hash bytes always yield a 64-character
        // string.
        foreach (byte x in hash) {
            hashString += string.Format("{0:x2}", x);
        }
        return hashString;
    }
}
