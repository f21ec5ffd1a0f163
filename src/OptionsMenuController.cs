/// <summary>
/// The scene's options panel; a scene hides it before showing its bonus.
/// </summary>
public class OptionsMenuController : MenuController {
}
