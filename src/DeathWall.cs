/*
 * Destroys the player's marble when it collides with this object.
 */
using UnityEngine;

public class DeathWall : MonoBehaviour {
	void OnCollisionEnter(Collision other) {
		if (other.gameObject.tag == "Player") {
			other.gameObject.GetComponent<MarbleScript>().DestroyMarble();
		}
	}
}
