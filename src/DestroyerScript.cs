/*
 * Destroys whatever enters its trigger, clearing objects that leave play.
 */
using UnityEngine;

public class DestroyerScript : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other)
    {
        Destroy(other.gameObject);
    }
}
