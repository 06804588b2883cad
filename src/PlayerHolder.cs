/*
 * Makes this object follow the player: mod 1 copies the player's x, and mod 2 stays 1.06 above the
 * player's y while the player is above -3.2.
 */
using UnityEngine;

public class PlayerHolder : MonoBehaviour {

	
	public int mod;
    Transform player;
    // Use this for initialization
    void Start()
    {
        player = GameObject.Find("Player").transform;
    }
	
	// Update is called once per frame
	void Update () {

        if(mod == 1 && player != null)
        {
            this.transform.position = new Vector2(player.position.x, this.transform.position.y);
        }
        if(mod == 2 && player != null)
        {
            // Below -3.2 the y is left unchanged, so the object stays where it last was; at
            // exactly -3.2 neither branch runs, with the same result.
            if(player.position.y > -3.2f)
                this.transform.position = new Vector2(this.transform.position.x, player.transform.position.y + 1.06f);
            else if(player.position.y < -3.2f)
                this.transform.position = new Vector2(this.transform.position.x, this.transform.position.y);
        }
	}
}
