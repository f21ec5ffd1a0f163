/// <summary>
/// Plain data for one menu entry; SelectionMenuController.AddItem overwrites type with the menu's
/// own type.
/// </summary>
public class SelectionItemDescriptor {

	public SelectionMenuType type;
	public string imageRes;
	public string text;
	public Scenes targetScene;
	public object param;  // Optional param

}
