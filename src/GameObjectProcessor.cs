/*
 * Static helpers that walk a GameObject and all of its descendants depth-first, applying the same
 * change at every level. They set the sorting layer and an optional material on sprite renderers,
 * set the GameObject layer, or add UI Images built from sprites. Each method recurses through the
 * transform's children, so one call changes the whole subtree.
 */
using UnityEngine;

public class GameObjectProcessor {

	public static void ChangeObjectSortingLayer(GameObject obj, string layerName, Material material = null)
	{
		SpriteRenderer sr = obj.GetComponent<SpriteRenderer> ();
		if (null != sr) {
			sr.sortingLayerName = layerName;
			// A null material leaves each renderer's existing material in place.
			if (material != null) {
				sr.material = material;
			}
		}

		// for children
		foreach (Transform tran in obj.transform) {
			ChangeObjectSortingLayer (tran.gameObject, layerName, material);
		}
	}

	/// <summary>
	/// Changes the object layer.
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="layerName">Layer name.</param>
	public static void ChangeObjectLayer(GameObject obj, string layerName)
	{
		obj.layer = LayerMask.NameToLayer (layerName);
		foreach (Transform tran in obj.transform) {
			ChangeObjectLayer (tran.gameObject, layerName);
		}
	}

	/// <summary>
	/// Changes the object layer.
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="layerName">Layer name.</param>
	public static void ChangeObjectLayer(GameObject obj, string layerName, string sortingLayer, Material material = null, int order = 0)
	{
		SpriteRenderer sr = obj.GetComponent<SpriteRenderer> ();
		obj.layer = LayerMask.NameToLayer (layerName);
		if (null != sr) {
			sr.sortingLayerName = sortingLayer;
			// Every renderer in the subtree gets the same sortingOrder, so their previous order
			// relative to one another is lost.
			sr.sortingOrder = order;
			if (material != null) {
				sr.material = material;
			}
		}
		foreach (Transform tran in obj.transform) {
			ChangeObjectLayer (tran.gameObject, layerName, sortingLayer, material, order);
		}
	}

	public static void ChangeObjectToUI(GameObject obj)
	{
		SpriteRenderer sr = obj.GetComponent<SpriteRenderer> ();
		if (null != sr) {
			// The SpriteRenderer is kept. The new Image copies its sprite, and SetNativeSize sizes
			// it to the sprite's pixel dimensions.
			UnityEngine.UI.Image image = obj.AddComponent<UnityEngine.UI.Image> ();
			image.sprite = sr.sprite;
			image.SetNativeSize ();
		}

		foreach (Transform tran in obj.transform) {
			ChangeObjectToUI (tran.gameObject);
		}
	}
}
