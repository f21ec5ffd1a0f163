/// <summary>
/// Hands a gallery picture to the device's share sheet, with a line of text for the message.
/// </summary>
public static class NativeShare {

	public static void Share(GalleryItem item) {
		Device.ShareSheet.Share(item.path, "image/jpeg", Util.Localize("share_picture"));
	}
}
