/// <summary>
/// What an overlay of the photo shows: the name of its sprite in the assets index.
/// </summary>
public class PictureOverlayDescriptor {
	public string imageRes;
	public bool moveToTopOnSelection;
}
