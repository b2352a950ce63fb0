using UnityEngine;

public class ScriptCheck : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Turns PlayerScript back on each frame, so any disable lasts until this Update runs.
        if (GetComponent<PlayerScript>().enabled == false)
        {
            GetComponent<PlayerScript>().enabled = true;
        }
    }
}
