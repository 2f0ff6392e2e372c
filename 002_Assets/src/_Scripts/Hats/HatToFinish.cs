/*
 * Shows the equipped hat under this object. PlaceHat destroys any hat it placed before, loads the
 * prefab named after the first equipped entry in Stats.instance.hats from Resources, and sets it
 * at that hat's finishPos with unit scale. Start calls it once, and being internal it can be
 * called again after the equipped hat changes.
 */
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
            HatsHolder equipped = Stats.instance.hats.Find(c => c.Equipped);

            _hat = (GameObject)Instantiate(Resources.Load(equipped.name));

            Hat hat = _hat.GetComponent<Hat>();

            hat.transform.parent = transform;
            hat.transform.localPosition = hat.finishPos;
            hat.transform.localScale = Vector3.one;

            // Only the root object's layer is set; child objects keep the layer from the prefab.
            _hat.layer = LayerMask.NameToLayer("GUI");
        }
    }
    void OnEnable()
    { 
    }
    void Update() { }
}
