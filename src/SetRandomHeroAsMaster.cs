/*
 * Assigns a random hero from the system's hero list as master of the summon AI on the same object.
 * It does this once, on the first Update.
 */
using UnityEngine;

namespace Solvenex {
public class SetRandomHeroAsMaster : MonoBehaviour {
    private bool isInit = false;


	void Update () {
        // The flag limits init_ to the first frame on which Update runs.
        if (isInit == false) {
            isInit = true;
            init_();
        }
    }

    private void init_() {
        DDSystem sys = GameObject.Find("system").GetComponent<DDSystem>();

        AI_CharacterSummon_Monster tscript = GetComponent<AI_CharacterSummon_Monster>();
        if (tscript != null) {
            // The integer Range excludes its upper bound, so idx lies from 0 to Count-1.
            int idx = Random.Range(0, sys.heros.Count);
            Hero hero = sys.heros[idx];
            tscript.master = hero;
        }
    }
}
}
