/*
 * A pool of money-effect objects built from the UI/MoneyEffect resource loaded at Start, so
 * GetMoneyValue must not be called before Start has run.
 */
using UnityEngine;
using System.Collections.Generic;
using Solvenex;
using UnityEngine.UI;

namespace Solvenex
{
    public class MoneyValueMgr : MonoBehaviour
    {
        List<GameObject> m_effectList;
        GameObject moneyEffectObj;
        void Start()
        {
            m_effectList = new List<GameObject>();
            moneyEffectObj = Resources.Load("UI/MoneyEffect") as GameObject;
        }
        public GameObject GetMoneyValue()
        {
            // Reactivates and returns the first inactive pooled object. Otherwise it instantiates
            // a new one, parents it here with unit scale and keeps it, so the pool only grows.
            int count = m_effectList.Count;
            for (int i = 0; i < count; ++i)
            {
                if (!m_effectList[i].activeSelf)
                {
                    m_effectList[i].SetActive(true);
                    return m_effectList[i];
                }
            }
            GameObject inner = GameObject.Instantiate(moneyEffectObj) as GameObject;
            m_effectList.Add(inner);
            inner.transform.SetParent(transform);
            inner.transform.localScale = Vector3.one;
            return inner;
        }
    }
}
