/*
 * A deserialized studio record; a code equal to success (0) marks a good response.
 */
using System;

[Serializable]
public class StudioJson {
	public const int success = 0;

    public int code;
    public int id;
    public int type;
    public string magicWord;
    public string name;
    public string logo;
}
