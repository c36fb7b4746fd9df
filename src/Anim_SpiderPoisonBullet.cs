using UnityEngine;

namespace Solvenex{
public class Anim_SpiderPoisonBullet : Anim_FireBullet {
	/// <summary>
	/// Forces the "born" state from its start in Awake, before Start and the first Update run.
	/// </summary>
	void Awake () {
        GetComponent<Animator>().Play("born", 0, 0f);
	}

	// Use this for initialization
	override protected void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	override protected void Update () {
        base.Update();
	}
}
}
