/*
 * Pools DamageValue objects. GetDamageValue returns the first entry flagged reusable, or
 * instantiates the UI/DamageValue prefab under this transform and adds it to the list. Either way
 * the entry is marked in use until its DestroySelf runs. The list never shrinks.
 */
using UnityEngine;
using System.Collections.Generic;
public class DamageValueMgr : MonoBehaviour {

    List<DamageValue> m_valueList;
    GameObject damageValueObj;
	void Start ()
    {
        damageValueObj = Resources.Load("UI/DamageValue") as GameObject;
        m_valueList = new List<DamageValue>();
	}

    public DamageValue GetDamageValue()
    {
        int valueCount = m_valueList.Count;
        for (int i = 0; i < valueCount; i++)
        {
            if (m_valueList[i].isCanReuse)
            {
                m_valueList[i].isCanReuse = false;
                return m_valueList[i];
            }
        }
        GameObject prefabObj = GameObject.Instantiate(damageValueObj);
        // The component is looked up in the prefab's children, and the prefab root is the parent
        // that DamageValue moves.
        DamageValue damageValue = prefabObj.GetComponentInChildren<DamageValue>();
        m_valueList.Add(damageValue);
        damageValue.isCanReuse = false;
        prefabObj.transform.SetParent(transform);
        prefabObj.transform.localScale = Vector3.one;
        return damageValue;
    }
}
