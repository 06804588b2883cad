/*
 * Shows the tutorial canvas and hides the playing canvas while the saved "_First" count is zero or
 * below; once NotFirstTime raises the count, Update saves it, shows the playing canvas and
 * destroys this object.
 */
using UnityEngine;

public class FirstTimeInGameScript : MonoBehaviour {

	
	int firsttimeint;
	// Use this for initialization
	void Start () {
        firsttimeint = PlayerPrefs.GetInt("_First");
	
	}
	
	// Update is called once per frame
	void Update () {
        // Saved before the branch, so the raised count is stored before this object is destroyed
        // and carries into later launches.
        PlayerPrefs.SetInt("_First", firsttimeint);
        if(firsttimeint <= 0)
        {
            this.GetComponent<Canvas>().enabled = true;
            GameObject.Find("WhilePlaingCanvas").GetComponent<Canvas>().enabled = false;
        }
        else if(firsttimeint != 0)
        {
            GameObject.Find("WhilePlaingCanvas").GetComponent<Canvas>().enabled = true;
            Destroy(this.gameObject);
        }
	
	
	}

    public void NotFirstTime()
    {
        firsttimeint++;
    }
}
