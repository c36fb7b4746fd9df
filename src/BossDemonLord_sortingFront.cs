/*
 * Temporarily moves every SpriteRenderer under this object that starts on the Entity sorting layer
 * onto Effect. Start collects them once, recursively. Update then reapplies Effect every frame
 * until RecoverSortingEntity sets them back to Entity and latches isOver, after which nothing
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Solvenex
{
	public class BossDemonLord_sortingFront:NetworkBehaviour
	{
		private List<SpriteRenderer> sr_list;
		private bool isOver = false;
		void Start () {
			sr_list = new List<SpriteRenderer> ();
			this.initSrList ();
		}
		
		void Update () {
			if (this.isOver) {
				return;
			}
			this.setSrToEffect ();
		}

		void setSrToEffect(){
			for (int i=0; i<sr_list.Count; ++i) {
				sr_list[i].sortingLayerName = "Effect";
			}
		}
		public void RecoverSortingEntity(){
			this.RpcRecoverSorting ();
		}
		void RpcRecoverSorting(){
			
			// One-shot: calls after the first do nothing.
			if (this.isOver) {
				return;
			}
			this.isOver = true;
			for (int i=0; i<sr_list.Count; ++i) {
				sr_list[i].sortingLayerName = "Entity";
			}
		}
		void initSrList(){
			getSr (this.transform);
		}
		/// <summary>
		/// Depth-first walk that includes the root; renderers added after Start are never
		/// collected.
		/// </summary>
		void getSr(Transform temp){
			if (temp == null) {
				return;
			}
			SpriteRenderer sr = temp.GetComponent<SpriteRenderer> ();
			if (sr!=null&&sr.sortingLayerName.Equals("Entity")) {
				sr_list.Add (sr);
			}
			if (temp.childCount == 0) {
				return;
			}
			for (int i=0; i<temp.childCount; ++i) {
				getSr (temp.GetChild (i));
			}
		}
		

		private void UNetVersion()
		{
		}
		
		public override bool OnSerialize(NetworkWriter writer, bool forceAll)
		{
			bool dirty = false;
			return dirty;
		}
		
		public override void OnDeserialize(NetworkReader reader, bool initialState)
		{
		}
	}


}
