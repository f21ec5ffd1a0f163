// Stand-in for Vuforia's trackers: TrackerManager hands out one ObjectTracker (datasets loaded and
// activated by name) and one TextTracker (a word list with its filter); PlayerLoop.Reset clears them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public class TrackerManager
    {
        static TrackerManager instance;
        readonly Dictionary<Type, Tracker> trackers = new Dictionary<Type, Tracker>();

        static TrackerManager() { PlayerLoop.onReset += () => instance = null; }
        public static TrackerManager Instance => instance ?? (instance = new TrackerManager());

        public T GetTracker<T>() where T : Tracker
        {
            if (!trackers.TryGetValue(typeof(T), out Tracker t)) trackers[typeof(T)] = t = Activator.CreateInstance<T>();
            return (T)t;
        }
    }

    public abstract class Tracker
    {
        public bool IsActive { get; private set; }
        public bool Start() => IsActive = true;
        public void Stop() => IsActive = false;
    }

    public class DataSet
    {
        public string Name { get; private set; }
        /// <summary>
        /// Any non-empty name loads here, and the name is only stored; no dataset file is looked
        /// for. This is unlike Vuforia, whose Load reads the named dataset from storage and returns
        /// false when it is missing.
        /// </summary>
        public bool Load(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            Name = name;
            return true;
        }
    }

    public class ObjectTracker : Tracker
    {
        readonly List<DataSet> dataSets = new List<DataSet>();
        readonly List<DataSet> active = new List<DataSet>();

        public DataSet CreateDataSet()
        {
            var d = new DataSet();
            dataSets.Add(d);
            return d;
        }
        public IEnumerable<DataSet> GetDataSets() => dataSets.ToArray();
        public IEnumerable<DataSet> GetActiveDataSets() => active.ToArray();
        public bool ActivateDataSet(DataSet d)
        {
            if (d == null || d.Name == null || !dataSets.Contains(d)) return false;
            if (!active.Contains(d)) active.Add(d);
            return true;
        }
        public bool DeactivateDataSet(DataSet d) => active.Remove(d);
    }

    public enum WordFilterMode { NONE, BLACK_LIST, WHITE_LIST }

    public class WordList
    {
        readonly TextTracker tracker;
        readonly HashSet<string> words = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> filter = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        internal WordList(TextTracker tracker) { this.tracker = tracker; }

        public WordFilterMode FilterMode { get; private set; }

        public bool SetFilterMode(WordFilterMode mode)
        {
            if (tracker.IsActive)
            {
                Debug.LogError("WordList.SetFilterMode: stop the TextTracker first");
                return false;
            }
            FilterMode = mode;
            return true;
        }
        public bool ContainsWord(string word) => word != null && words.Contains(word);
        public bool AddWord(string word) => word != null && words.Add(word);
        public bool AddWordToFilterList(string word) => word != null && filter.Add(word);

        /// <summary>Whether the camera may report the word: on the list and let through by the filter.</summary>
        internal bool Accepts(string word) => ContainsWord(word) && (FilterMode == WordFilterMode.NONE
            || (FilterMode == WordFilterMode.WHITE_LIST) == filter.Contains(word));
    }

    public class TextTracker : Tracker
    {
        public WordList WordList { get; }
        public TextTracker() { WordList = new WordList(this); }
    }
}
