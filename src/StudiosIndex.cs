/*
 * A deserialized list of studios; a code equal to success (0) marks a good response.
 */
using System;

[Serializable]
public class StudiosIndex {
	public const int success = 0;

	public int code;
    public StudioJson[] studios;
}
