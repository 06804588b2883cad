/*
 * Handles the in-game menu buttons: Retry starts a fade and reloads the current level 0.75 seconds
 * later, while Exit opens a confirmation panel whose yes quits the application and no closes the
 * panel.
 */
using UnityEngine;

public class PlayingMenuScript : MonoBehaviour {
    public GameObject exitmenu;
    bool iwanttoretry;
    float change = 0.75f;

    void Start () {
	    iwanttoretry=false;	
	}

    // Update is called once per frame
    void Update()
    {
        if (iwanttoretry == true) {
            Camera.main.GetComponent<Fading>().BeginFade(1);
            change-=Time.deltaTime;
        }
        if (change <=0) {
            Application.LoadLevel(Application.loadedLevel);
        }
    }

    public void Retry(){
        iwanttoretry = true;
    }

    public void Exit(){
        exitmenu.SetActive(true);
    }
    public void no(){
        exitmenu.SetActive(false);
    }
    public void yes(){
        Application.Quit();
    }
}
