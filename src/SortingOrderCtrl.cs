/*
 * Each frame, while isSorting is set and a stage exists, builds a list of registered SortingObjs
 * that are active and pass IsInCamera. It sets each one's z from its height above the stage's
 * up_ground_y, sorts the list by y, and assigns sorting orders on the Entity layer so lower
 * objects draw in front. SortingObj adds and removes itself through addSortingObj and
 * removeSortingObj. For complex objects, their Entity-layer renderers are reset to -1 before any
 * orders are assigned.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solvenex{
	public class SortingOrderCtrl : MonoBehaviour {
		public bool isSorting;

		private DDSystem ddSystem;
		private List<SortingObj> sorting_obj_list; // store all effected objects
		private List<SortingObj> need_sorting_list; // store sorting objects in Camera 
		private int render_Entity_Layer_ID;

		// Use this for initialization
		void Awake () {
			this.ddSystem = GameObject.Find ("system").GetComponent<DDSystem>();
			this.sorting_obj_list = new List<SortingObj>();
			this.need_sorting_list = new List<SortingObj>();
		}

		void Start() {
			render_Entity_Layer_ID = SortingLayer.NameToID ("Entity");
		}

		// Update is called once per frame
		void Update () {
			if (!isSorting) {
				return;
			}
			// Without a current stage there is no up_ground_y to measure from, so the whole pass
			// is skipped.
			if (null == this.ddSystem.stageCtrl.cur_stage) {
				return;
			}

			getNeedSortinbObjList ();
			sortingZ_axis ();
			sorting_order ();
		}

		/// <summary>
		/// Only the last destroyed entry found is removed each frame, so several dead entries are
		/// cleared over several frames. Entries that are merely inactive or off camera stay
		/// registered.
		/// </summary>
		int getNeedSortinbObjList () {
			need_sorting_list.Clear ();

			int invalidIndex = -1;
			for (int i = 0; i < sorting_obj_list.Count; i++) {
				SortingObj s = this.sorting_obj_list [i];
				if (s != null && s.sortingObject != null && s.gameObject.activeInHierarchy && s.IsInCamera()) {
					need_sorting_list.Add (s);
				} else if (s == null) {
					invalidIndex = i;
				}
			}
			if (invalidIndex != -1) {
				this.sorting_obj_list.RemoveAt (invalidIndex);
			}
			return this.need_sorting_list.Count;
		}

		void sortingZ_axis() {
			float backgroundY = this.ddSystem.stageCtrl.cur_stage.up_ground_y;
			int count = need_sorting_list.Count;
			for (int i = 0; i < count; i++) {
				SortingObj so = this.need_sorting_list [i];
				Vector3 pos = so.transform.position;
				float tempPos = pos .y - backgroundY;
				// An object 2 units above up_ground_y gets z = 1.1547, and an object below it gets
				// a negative z.
				pos.z = 0.57735f * tempPos;
				so.transform.position = pos;
			}
		}

		void sorting_order() {
			int count = need_sorting_list.Count;
			for (int i = 0; i < count; i++) {
				SortingObj so = need_sorting_list [i];
				if (null != so && so.isSortingComplex) {
					ClearOrderTraversal (so);
				}
			}

			// After sorting, index 0 has the lowest y and order is Count - i. With three objects,
			// the lowest gets 3 and the highest gets 1, so the lowest draws on top.
			QuickSort (0, need_sorting_list.Count - 1);
			for (int i = 0; i < need_sorting_list.Count ; i++) {
				setOrderTraversal (need_sorting_list [i], need_sorting_list.Count - i, need_sorting_list[i].isSortingComplex);
			}
		}

		void QuickSort(int low, int high) {
			if (low >= high) {
				return;
			}
			int p = QuickSortOnce (low, high);
			QuickSort (low, p - 1);
			QuickSort (p + 1, high);
		}

		/// <summary>
		/// Partitions around the first element's y. It fills the hole at low from high and the hole
		/// at high from low, then puts the pivot in the final hole and returns its index.
		/// </summary>
		int QuickSortOnce(int low, int high) {
			SortingObj s = need_sorting_list [low];
			float compairYPos = need_sorting_list [low].sortingObject.transform.position.y;
			while (low < high) {
				while (need_sorting_list [high].sortingObject.transform.position.y >= compairYPos && high > low) {
					high--;
				}
				need_sorting_list [low] = need_sorting_list [high];
				while (need_sorting_list [low].sortingObject.transform.position.y <= compairYPos && high > low) {
					low++;
				}
				need_sorting_list [high] = need_sorting_list [low];
			}
			need_sorting_list [low] = s;
			return high;
		}

		/// <summary>
		/// For complex objects, only renderers still at -1 are set. A renderer reachable from two
		/// complex objects therefore keeps the order of the first one processed.
		/// </summary>
		void setOrderTraversal(SortingObj sortObj, int order, bool isComplex) {
			Renderer[] gos = sortObj.GetComponentsInChildren<Renderer>();
			int count = gos.Length;
			for (int i = 0; i < count; i++) {
				Renderer r = gos [i];
				if (r != null && r.sortingLayerID == render_Entity_Layer_ID) {
					if(isComplex) {
						if(r.sortingOrder == -1) {
							r.sortingOrder = order;
						}
					} else {
						r.sortingOrder = order;
					}
				}
			}
		}
			
		void ClearOrderTraversal(SortingObj sortingObj) {
			Renderer[] gos = sortingObj.GetComponentsInChildren<Renderer>();
			int count = gos.Length;
			for (int i = 0; i < count; i++) {
				Renderer r = gos [i];
				if (r != null && r.sortingLayerID == render_Entity_Layer_ID) {
					r.sortingOrder = -1;
				}
			}
		}

		public void addSortingObj(SortingObj sorting_obj) {
			this.sorting_obj_list.Add(sorting_obj);
		}

		public void removeSortingObj(SortingObj sorting_obj) {
			this.sorting_obj_list.Remove(sorting_obj);
		}
	}
}
