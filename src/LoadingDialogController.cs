/*
 * Closes a loading dialog by running the caller's cancelAction and then hiding the menu;
 * cancelAction must be set first, or invoking the null delegate throws.
 */
using System;
using UnityEngine;

public class LoadingDialogController : MenuController
{
	public Action cancelAction;

	// ---------------------------------------------------------------------------------------------

	public void Cancel()
	{
		cancelAction();
		Disappear();
	}
}
