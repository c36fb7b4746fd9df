/*
 * One second after start, adds 3 attack and 200 max HP to this object's Monster, then refills its
 * current HP to the new maximum.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



namespace Solvenex
{
    public class ThePuppyStrongerOnLevel2 : MonoBehaviour
    {
        void Start()
        {
            StartCoroutine(makePuppyStronger());
        }

        IEnumerator makePuppyStronger()
        {
            yield return new WaitForSeconds(1);

            Monster m = GetComponent<Monster>();
            m.propertiesInspector.attack += 3;
            m.propertiesInspector.maxHp += 200;
            m.propertiesInspector.CurrentHp = m.propertiesInspector.maxHp;
        }
    }
}
