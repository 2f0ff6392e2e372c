using UnityEngine;

public class HatToFinish : MonoBehaviour
{
    GameObject _hat;

    void Start()
    {
        PlaceHat();
    }

    internal void PlaceHat()
    {
        if (_hat != null)
            Destroy(_hat.gameObject);
        if (Stats.instance.hats.Find(c => c.Equipped) != null)
        {
            HatsHolder tmp = Stats.instance.hats.Find(c => c.Equipped);

            _hat = (GameObject)Instantiate(Resources.Load(tmp.name));

            Hat hh = _hat.GetComponent<Hat>();

            hh.transform.parent = transform;
            hh.transform.localPosition = hh.finishPos;
            hh.transform.localScale = Vector3.one;

            _hat.layer = LayerMask.NameToLayer("GUI");
        }
    }
    void OnEnable()
    { 
    }
    void Update() { }
}
