/*
 * Rising pipe that moves up at 15 units per second while below y -5, then stops. A roll made in
 * Start decides whether, once it reaches that height, it drops one cash package at its x and y
 * -1.9.
 */
using UnityEngine;

public class PipeTransform : MonoBehaviour {

	// Use this for initialization
	public float speed;
    public GameObject moneyPackage;
    float randomizer;
    bool randomized;
	
	void Start () {
        randomizer = Random.Range(0f, 100f);
	}
	
	// Update is called once per frame
	void Update () {
        // Only rolls from 32 to 50 out of 0 to 100 pass, about an 18 percent chance; randomized
        // limits each pipe to one package.
        if(this.transform.position.y >= -5 && randomized == false && randomizer >= 32 && randomizer <= 50)
        {
            Vector2 MPpos = new Vector2(this.transform.position.x, -1.9f);
            Instantiate(moneyPackage, MPpos, Quaternion.identity);
            randomized = true;
        }
            if (this.transform.position.y < -5)
            {
                speed = 15;
            }
            else
            {
                speed = 0;
            }
            this.transform.Translate(0, speed*Time.deltaTime, 0);
        
	}
}
