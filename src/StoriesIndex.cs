/*
 * A deserialized index of stories. FilterStories returns a new list holding every story for one
 * hero and group, and LanguageIndex finds a language's position in a story's lang array.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StoriesIndex {
    public int version;
    public StoryJson[] stories;

    public List<StoryJson> FilterStories(string prefix, Heroes hero) {
        List<StoryJson> filteredStories = new List<StoryJson>();
        string name = hero.Name();
        foreach (StoryJson story in this.stories) {
            // Exact, case-sensitive match: Heroes.Lilla matches only a hero string of "lilla".
            if (story.hero == name && story.group == prefix) {
                filteredStories.Add(story);
            }
        }
        return filteredStories;
    }
}

[Serializable]
public class StoryJson {
    public string[] title;
    public string[] lang;
    public string hero;
    public string group;
    public string thumb;
    public string[] url;

    public int LanguageIndex(string language) {
        for (int i = 0; i < this.lang.Length; i++) {
            if (this.lang[i] == language) {
                return i;
            }
        }
        // An unknown language falls back to index 0, the first entry.
        return 0;
    }
}
