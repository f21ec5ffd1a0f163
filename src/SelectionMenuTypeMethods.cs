/// <summary>
/// Returns the lowercase enum name, which is used to build localization keys, bundle paths and
/// analytics event names.
/// </summary>
public static class SelectionMenuTypeMethods {

	public static string Name(this SelectionMenuType type) {
        return type.ToString().ToLowerInvariant();
	}

}
