/*
 * Cash package that pays the player a random amount on contact, then removes itself.
 */
using UnityEngine;

public class AddMoney : MonoBehaviour {

	
    int addmoney;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Rerolled every frame; the integer overload excludes 75, so awards range from 25 to 74.
        addmoney = Random.Range(25, 75);
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            PlayerScript.MoneyManagement(addmoney);
        }
        // Runs for any trigger contact, so non-player colliders also remove the package.
        Destroy(this.gameObject);
    }
}
