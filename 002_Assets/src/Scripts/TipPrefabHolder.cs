/*
 * Picks the tip prefab for the current level. Level 9 gets a fixed type, two sets of levels get a
 * random tip from one of two type ranges, and all other levels get the first tip. The Tip lookup
 * list is built in Start, so GetPrefab must not be called before then.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TipPrefabHolder : MonoBehaviour
{
    [SerializeField]
    private GameObject[] tips;

    private List<Tip> tipsList;

    private void Start()
    {
        tipsList = new List<Tip>();

        foreach (GameObject tip in tips)
        {
            tipsList.Add(tip.GetComponent<Tip>());
        }
    }

    public GameObject GetPrefab()
    {
        int id = Stats.instance.currentLevel;

        if (id == 9)
        {
            return tipsList.Find(t => t._type == TipType.t21).gameObject;
        }
        if (id == 5 || id == 7 || id == 13 || id == 11 || id == 15)
        {
            List<Tip> atomicTipList = tipsList.FindAll(t => t._type >= TipType.t14 && t._type <= TipType.t17);
            // Random.Range with ints excludes the upper bound, so four matching tips give an index
            // from 0 to 3.
            return atomicTipList[Random.Range(0, atomicTipList.Count)].gameObject;
        }
        if (id == 6 || id == 8 || id == 10 || id == 12 || id == 14)
        {
            List<Tip> ironTipList = tipsList.FindAll(t => t._type >= TipType.t10 && t._type <= TipType.t13);
            return ironTipList[Random.Range(0, ironTipList.Count)].gameObject;
        }

        return tips.First();
    }
}
