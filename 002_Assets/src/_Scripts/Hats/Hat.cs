/*
 * Inspector-set data for one hat prefab: name, upgrade level, a four-entry price table, and
 * positions and scales for several views. HatToFinish reads finishPos when it places the equipped
 * hat.
 */
using UnityEngine;

public class Hat : MonoBehaviour
{

    [SerializeField]
    public GameObject _hatPrefab;
    [SerializeField]
    public Vector3 finishPos;
    [SerializeField]
    public Vector3 inventoryMax;
    [SerializeField]
    public string nameHat;
    [SerializeField]
    public Vector3 posInventory;
    [SerializeField]
    public Vector3 posMax;
    [SerializeField]
    public Vector3 posMin;
    [SerializeField]
    public Vector3 scaleMax;
    [SerializeField]
    public Vector3 scaleMin;
    [SerializeField]
    public int upgradeLevel;
    [SerializeField]
    public int[] price = new int[4];
}
