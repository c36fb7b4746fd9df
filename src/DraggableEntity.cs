using UnityEngine;
using UnityEngine.Networking;
namespace Solvenex{
	/// <summary>
	/// define the entity could be thrown by others.
	/// </summary>
	public class DraggableEntity : Entity {
        /// <summary>
        /// Set by other code while the entity is airborne. It is hidden from the inspector so it is
        /// not edited by hand.
        /// </summary>
        [HideInInspector]
        public bool m_isFlying;

		protected override void Start ()
		{
			base.Start();
		}

		// Update is called once per frame
		protected override void Update () {
			
		}

		public override bool OnSerialize (NetworkWriter writer, bool forceAll)
		{
			bool res = default(bool);
			// There are no fields of its own to write, so the dirty flag is whatever the base
			// reports.
			res = base.OnSerialize (writer, forceAll) || res;
			return res;
		}

		public override void OnDeserialize (NetworkReader reader, bool initialState)
		{
			base.OnDeserialize (reader, initialState);
		}
	}
}
