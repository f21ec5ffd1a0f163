/*
 * Holds a response code and a word list. GetMagicWord matches a word case-insensitively and
 * returns the list's own spelling, or null.
 */
using System;

[Serializable]
public class MagicWordListJson {
	public const int success = 0;

    public int code;
    public string[] list;

    public string GetMagicWord(string magicWord) {
        foreach (string mw in list) {
            if (magicWord.ToLowerInvariant() == mw.ToLowerInvariant()) {
                return mw;
            }
        }
        return null;
    }
}
