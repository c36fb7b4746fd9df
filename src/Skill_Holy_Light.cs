/*
 * A networked skill object with no behaviour beyond the inherited Start and Update.
 */
using UnityEngine;

namespace Solvenex
{
	public class Skill_Holy_Light : ExtraObjInNet {
		
		protected override void Start() {
			base.Start();
		}
		
		protected override void Update() {
			base.Update();
			
		}
	}
}
