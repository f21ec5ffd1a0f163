using System;

/// <summary>
/// One line of a speech balloon: a localisation key and the voice clip read from
/// Resources/prefix + language + speech.
/// </summary>
[Serializable]
public class BalloonStep {
	public string message;
	public string speech;
	public string prefix;

	public static BalloonStep Build(string message, string owlImage = null, string prefix = "speech/") {
		return new BalloonStep { message = message, speech = owlImage, prefix = prefix };
	}
}
