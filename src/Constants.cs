/*
 * Shared static settings: palette colors, service addresses and credentials, and the sizes of the
 * world and UI coordinate spaces with conversion ratios between world, UI and screen units. All
 * values come from static initializers, which run once when the class is first used. picturesDir,
 * logosDir and localStoriesUrl start as null.
 */
using UnityEngine;

public class Constants {
	public static string picturesDir;
	public static string logosDir;

	public static Color clear = Util.ColorFromHex(0xFFFFFF00);
	public static Color orange = Util.ColorFromHex(0xFF9619FF);
	public static Color red = Util.ColorFromHex(0xF71F36FF);
	public static Color yellow = Util.ColorFromHex(0xFFD000FF);
	public static Color green = Util.ColorFromHex(0x00C000FF);
	public static Color blue = Util.ColorFromHex(0x4159A4FF);
	public static Color owl = Util.ColorFromHex(0x009BC8FF);
	public static Color bravePotion = Util.ColorFromHex(0xFED015FF);
	public static Color lillaPotion = Util.ColorFromHex(0xEC2FA5FF);
	public static Color lunettaPotion = Util.ColorFromHex(0x50AF31FF);
	public static Color wataPotion = Util.ColorFromHex(0xF0820EFF);
	public static Color ultraPotion = Util.ColorFromHex(0x50F167FF);
	public static Color itzelPotion = Util.ColorFromHex(0x40D9FFFF);
	public static Color braveAccent = Util.ColorFromHex(0x0F79B4FF);
	public static Color lillaAccent = Util.ColorFromHex(0xCE88B8FF);
	public static Color lunettaAccent = Util.ColorFromHex(0x4FA374FF);
	public static Color wataAccent = Util.ColorFromHex(0xDC514BFF);
	public static Color ultraAccent = Util.ColorFromHex(0xA185CCFF);
	public static Color itzelAccent = Util.ColorFromHex(0xD9C362FF);

	public static string rootUrl = "https://www.app.example/";
	public static string policyUrl = "https://app.example/privacy/privacy-{0}.html";
	public static string appLink = "http://www.bit.ly/ExampleApp";
	/// <summary>
	/// These concatenations read rootUrl, which is already set because static initializers run in
	/// textual order; if rootUrl moved below them, concatenating with null would leave them without
	/// the root prefix.
	/// </summary>
	public static string storiesUrl = rootUrl + "streaming/";
	public static string backendUrl = rootUrl + "backend/";
	public static string bundlesUrl = rootUrl + "bundles/";
	public static string backendUser = "app";
	public static string backendPass = "BACKEND_PASSWORD";
	public static string localStoriesUrl;

	public static float orthoSize = 11.25f;
	public static float worldWidth = 30f;
	public static float uiWidth = 800f;

	/// <summary>
	/// With a world 30 units wide and a UI 800 units wide, one world unit is about 26.7 UI units,
	/// and one UI unit is 0.0375 world units.
	/// </summary>
	public static float worldToUiRatio = uiWidth / worldWidth;
	/// <summary>
	/// Screen.width is read only once, when the class initializes, so the screen ratios keep that
	/// width. For example, a screen 1080 pixels wide gives 36 pixels per world unit and 1.35 pixels
	/// per UI unit.
	/// </summary>
	public static float worldToScreenRatio = Screen.width / worldWidth;

	public static float uiToWorldRatio = worldWidth / uiWidth;
	public static float uiToScreenRatio = Screen.width / uiWidth;

	public static float screenToWorldRatio = worldWidth / Screen.width;
	public static float screenToUiRatio = uiWidth / Screen.width;
}
