using System.Collections.Generic;
using System.IO;

/// <summary>
/// The saved pictures in Constants.picturesDir, newest first. Items are matched by path, so an
/// item kept from an earlier Load still finds its place.
/// </summary>
public class GalleryManager {

	public List<GalleryItem> items = new List<GalleryItem>();

	public int count {
		get { return items.Count; }
	}

	public GalleryItem first {
		get { return count > 0 ? items[0] : null; }
	}

	public GalleryItem last {
		get { return count > 0 ? items[count - 1] : null; }
	}

	public void Load() {
		items.Clear();
		if (Directory.Exists(Constants.picturesDir)) {
			foreach (string file in Directory.GetFiles(Constants.picturesDir, "*.jpg")) {
				// Pictures are named after the time they were taken.
				string name = Path.GetFileNameWithoutExtension(file);
				long timestamp;
				long.TryParse(name, out timestamp);
				items.Add(new GalleryItem(Constants.picturesDir, name, "jpg", timestamp));
			}
		}
		items.Sort();
	}

	public int IndexOf(GalleryItem item) {
		if (item == null) {
			return -1;
		}
		return items.FindIndex(i => i.path == item.path);
	}

	public GalleryItem Next(GalleryItem item) {
		int index = IndexOf(item);
		return index >= 0 && index < count - 1 ? items[index + 1] : null;
	}

	public GalleryItem Prev(GalleryItem item) {
		int index = IndexOf(item);
		return index > 0 ? items[index - 1] : null;
	}

	public void Delete(GalleryItem item) {
		File.Delete(item.path);
		int index = IndexOf(item);
		if (index >= 0) {
			items.RemoveAt(index);
		}
	}
}
