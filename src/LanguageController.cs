/*
 * Toggles the localization language: "it" switches to "en", and any other code switches to "it".
 */
using I2.Loc;
using UnityEngine;

public class LanguageController : MonoBehaviour
{
	// ---------------------------------------------------------------------------------------------

	public void SwitchLanguage()
	{
		string newLanguage = LocalizationManager.CurrentLanguageCode == "it" ?
			"en" :
			"it";

		LocalizationManager.CurrentLanguageCode = newLanguage;
	}
}
