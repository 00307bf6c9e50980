/*
 * A gem pickup. At start it registers with the level's LevelManager. When the player touches it,
 * it plays a sound, unregisters using the slot AddCollectible returned, spawns an effect and
 * removes its parent object.
 */
using UnityEngine;

public class CollectibleScript : MonoBehaviour {
	public	CollectibleType	Gem;
	public	int				GemNumber;
	public	GameObject		Emitter;
	public	AudioClip		Pickup;
	
	private int				myPosition;
	
	
	// Use this for initialization
	void Start() {
		GameObject m = GameObject.FindGameObjectWithTag("Manager");
		myPosition = m.GetComponent<LevelManager>().AddCollectible(Gem, GemNumber);
	}
	
	void OnTriggerEnter(Collider Other) {
		if (Other.tag == "Player") {
			// Picking the gem up while carried in a drone bubble unlocks an achievement, once.
			if (Other.GetComponent<MarbleScript>().DroneBubble()) {
				if (!GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.CanWePickUpSomething.Number]) {
					AchievementsHelper.UnlockAchievement(AchievementsValues.CanWePickUpSomething.Number,
						AchievementsValues.CanWePickUpSomething.ID, AchievementsValues.CanWePickUpSomething.Info);
				}
			}
			if (GameSettings.AudioEnabled) {
				float volume = 1.0f;
				// Rubies play at a quarter of full volume.
				if (Gem == CollectibleType.Ruby)
					volume = 0.25f;
				AudioSource.PlayClipAtPoint(Pickup, Vector3.zero, volume);
			}
			
			GameObject gm = GameObject.FindGameObjectWithTag("Manager");
			gm.GetComponent<LevelManager>().RemoveCollectible(Gem, myPosition);
			Instantiate(Emitter, transform.position, Quaternion.identity);
			// The whole parent object is destroyed, not only this trigger.
			Destroy(this.transform.parent.gameObject);
		}
	}
}
