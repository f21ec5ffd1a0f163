using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A message with an OK button, and a confirm button when confirmable; the scene wires confirm to
/// its action.
/// </summary>
public class AlertDialogController : MenuController {

	public string messageRes;
	public bool confirmable;

	public Text text;
	public GameObject confirmButton;

	public void Setup() {
		text.text = Util.Localize(messageRes);
		confirmButton.SetActive(confirmable);
	}
}
