/*
 * Fills a list of selection items for one menu type. Setup switches the type, clears the old items
 * and starts a spinner. Each AddItem call then builds one item, hides the spinner on the first
 * item, and loads that item's thumbnail sprite asynchronously from the asset bundle named after
 * the type. Disappear also kills the coroutines tied to this object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class SelectionMenuController : MenuController {

	public Transform list;
	public Text title;
	public GameObject itemPrefab;
	public GameObject spinner;

	private SelectionMenuType type;
	private bool loading;

	void Start() {
		BaseSetup();
	}

	public bool Setup(SelectionMenuType type) {
		// Calling Setup again with the same type keeps the current items and returns false,
		// telling the caller that nothing was reset.
		if (this.type == type) {
			return false;
		}
		this.type = type;
		title.text = Util.Localize("menu_" + type.Name());
		for (int i = 0; i < list.childCount; i++) {
			// Destroy takes effect only at the end of the frame, so childCount stays the same
			// during this loop and every child is reached.
			Object.Destroy(list.GetChild(i).gameObject);
		}
		loading = true;
		spinner.SetActive(true);
		spinner.GetComponent<ObjectSpinner>().StartAnimation();
		return true;
	}

	public void AddItem(SelectionItemDescriptor descriptor) {
		// The item's click event name and the thumbnail bundle path both use this type.
		descriptor.type = type;
		var go = Instantiate(itemPrefab);
		go.transform.SetParent(list, false);
		var item = go.GetComponent<SelectionItemController>();
		item.Setup(descriptor);
		if (loading) {
			loading = false;
			spinner.GetComponent<ObjectSpinner>().StopAnimation();
			spinner.SetActive(false);
		}
		StartCoroutine(LoadThumb(item, descriptor.imageRes));
	}

	protected IEnumerator LoadThumb(SelectionItemController item, string thumbName) {
		// For example, a type whose name is "stories" loads from the bundle "stories/thumbs".
		string path = type.Name() + "/thumbs";
    	AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(
			path, thumbName, typeof(Sprite));
		// When the request is null, no thumbnail is loaded and the item keeps its prefab image.
		if (request != null) {
			yield return StartCoroutine(request);
			// Setup for another type destroys the items whose thumbnails are still loading.
			if (item != null) {
				item.image.sprite = request.GetAsset<Sprite>();
			}
		}
    }

	public override void Disappear() {
		base.Disappear();
		Util.KillCoroutines(gameObject);
	}

}
