/*
 * Applies the chosen sorting layer, by its enum name, and the sorting order to the required
 * TrailRenderer once in Start. Changing the fields later has no effect.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class TrailLayer : MonoBehaviour {
    public SortingLayers sortingLayer;
    public int sortingOrder = 0;

	// Use this for initialization
	void Start () {
		TrailRenderer tr = GetComponent<TrailRenderer>();
		tr.sortingLayerName = sortingLayer.ToString();
		tr.sortingOrder = sortingOrder;
	}
}
