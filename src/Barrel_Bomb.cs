using UnityEngine;

namespace Solvenex{
/// <summary>
/// Holds only the explosion damage value; Start and Update do nothing.
/// </summary>
public class Barrel_Bomb : MonoBehaviour {
    public int explode_damage=0;
	// Use this for initialization
	void Start () {
	
	}
    //===========================================================
    //<T>更新。</T>
    //===========================================================
	// Update is called once per frame
	void Update () {
	}
}
}
