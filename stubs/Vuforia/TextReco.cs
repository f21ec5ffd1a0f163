// Stand-in for Vuforia's text recognition: a TextRecoBehaviour tells its handlers about each word
// the camera reads. The host or a test says which word was seen; it is reported only while the
// TextTracker runs and its word list and filter let the word through.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITextRecoEventHandler
    {
        void OnWordDetected(WordResult wordResult);
    }

    public class Word
    {
        public string StringValue { get; internal set; }
    }

    public class WordResult
    {
        public Word Word { get; internal set; }
    }

    public class TextRecoBehaviour : MonoBehaviour
    {
        List<ITextRecoEventHandler> handlers = new List<ITextRecoEventHandler>();

        public void RegisterTextRecoEventHandler(ITextRecoEventHandler handler)
        {
            if (!handlers.Contains(handler)) handlers.Add(handler);
        }

        /// <summary>The camera reads a word; returns whether it was reported to a handler.</summary>
        public static bool SeeWord(string word)
        {
            TextTracker tracker = TrackerManager.Instance.GetTracker<TextTracker>();
            if (!tracker.IsActive || !tracker.WordList.Accepts(word)) return false;
            bool told = false;
            foreach (TextRecoBehaviour reco in FindObjectsOfType<TextRecoBehaviour>())
                foreach (ITextRecoEventHandler h in reco.handlers.ToArray())
                {
                    if (h is Object o && !o) continue;
                    h.OnWordDetected(new WordResult { Word = new Word { StringValue = word } });
                    told = true;
                }
            return told;
        }

        internal override void OnCloned() => handlers = new List<ITextRecoEventHandler>();
    }
}
