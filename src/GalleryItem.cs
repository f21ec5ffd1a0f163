/*
 * Describes a gallery picture by folder, file name, extension and timestamp. The shorter
 * constructors default to the current time, the pictures directory, and a jpg named after the
 * timestamp. path joins the parts, url passes local items through Util.LocalPath, and label shows
 * the formatted date, or the file name when there is no timestamp.
 */
using System; 
using System.IO;
using UnityEngine;

public class GalleryItem : IComparable<GalleryItem> {
	public string folder;
	public string file;
	public string ext;
	public long timestamp;
	public bool local;

	public GalleryItem() : this(Util.Now()) {
	}

	public GalleryItem(long timestamp) : this(Constants.picturesDir, timestamp) {
	}

	public GalleryItem(string folder, long timestamp) : this(folder, timestamp.ToString(), "jpg", timestamp) {
	}

	public GalleryItem(string folder, string file, string ext, long timestamp = 0, bool local = true) {
		this.folder = folder;
		this.file = file;
		this.ext = ext;
		this.timestamp = timestamp;
		this.local = local;
	}

	public string label {
		get {
			if (timestamp > 0) {
				return Util.TimestampToDate(timestamp).ToString("ddd, dd MMM yyyy\nHH:mm");
			}

			return file;
		}
	}

	public string path {
		get {
			return Path.Combine(folder, file + "." + ext);
		}
	}

	public string url {
		get {
			if (local) {
				return Util.LocalPath(path);
			}

			return path;
		}
	}

	public int CompareTo(GalleryItem other) {
		// order by timestamp and file name
		var comparison = other.timestamp.CompareTo(timestamp);

		if (comparison == 0) {
			comparison = file.CompareTo(other.file);
		}

		return comparison;
	}
}
