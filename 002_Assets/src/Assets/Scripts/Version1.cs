using UnityEngine;

public class Version1 : MonoBehaviour {
    public exSpriteFont hh;
	// Use this for initialization
	void Start () {
        // The version is set once at start and not refreshed.
        hh.text = "Version: "+ Stats.instance.Version;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
