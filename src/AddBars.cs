/*
 * Spawns the next bar section once the main camera passes this object's x, placing it 16 units
 * ahead at height 6.
 */
using UnityEngine;

public class AddBars : MonoBehaviour {

	public GameObject bar;
    bool barsupport;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        Vector2 BarPos = new Vector2(this.transform.position.x + 16, 6);

        // barsupport makes this fire only once per object.
        if (Camera.main.transform.position.x > this.transform.position.x && barsupport == false)
        {
            Instantiate(bar, BarPos, Quaternion.identity);
            barsupport = true;
        }
	
	}
}
