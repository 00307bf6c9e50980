/*
 * Activates a row of crushers one after another, ActivationDelta seconds apart, starting at scene
 * start if SelfStart is set, or else on the first player entry. Without Reverse, the controller
 * destroys itself after the last crusher. With Reverse, panels report back through CrusherOnIdle.
 * Once all have finished, the run replays from last to first, and when those finish it goes
 * forward again.
 */
using UnityEngine;

public class CrusherController : MonoBehaviour {
	public Transform[]	Crushers;
	public float		ActivationDelta;
	public bool			SelfStart;
	
	private int			currentIndex;
	public bool			Reverse;
	private bool[]		crushersOnIdle;
	private bool		reversing;
	private bool		started;
	
	// Use this for initialization
	void Start () {
		if (Reverse) {
			// The idle flags exist only with Reverse, and panels receive this controller only
			// then, so CrusherOnIdle is never reached without them.
			crushersOnIdle = new bool[Crushers.Length];	
		}
		if (SelfStart) {
			started = true;
			InvokeRepeating("ActivationSequence", ActivationDelta, ActivationDelta);	
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player" && !started) {
			started = true;
			InvokeRepeating("ActivationSequence", ActivationDelta, ActivationDelta);
		}
	}
	
	void	ActivationSequence() {
		// Three crushers with a delta of 1 activate indices 0, 1 and 2 at 1, 2 and 3 seconds.
		Crushers[currentIndex].GetComponentInChildren<CrusherPanelScript>().Activate();
		
		if (Reverse) {
			Crushers[currentIndex].GetComponentInChildren<CrusherPanelScript>().SetController(this, currentIndex);
		}
		
		currentIndex++;
		
		if (currentIndex >= Crushers.Length) {
			CancelInvoke();
			if (!Reverse) {
				Destroy(this.gameObject);
			}
		}
	}
	
	void	ReverseSequence() {
		Crushers[currentIndex].GetComponentInChildren<CrusherPanelScript>().Activate();
		currentIndex--;
		if (currentIndex < 0) {
			CancelInvoke();
		}
	}
	
	public void	CrusherOnIdle(int position) {
		if (!reversing) {
			crushersOnIdle[position] = true;
		}
		else {
			crushersOnIdle[position] = false;	
		}
		
		if ( AllOnIdle() ) {
			if (!reversing) {
				reversing = true;
				currentIndex = Crushers.Length-1;
				InvokeRepeating("ReverseSequence", ActivationDelta, ActivationDelta);
			}
			else {
				reversing = false;
				currentIndex = 0;
				InvokeRepeating("ActivationSequence", ActivationDelta, ActivationDelta);
			}
		}
	}
	
	/// <summary>
	/// Returns true only when every flag matches the phase: all set going forward, all cleared when
	/// reversing. An empty array gives false.
	/// </summary>
	bool AllOnIdle() {
		bool	returnValue = false;
		for (int i = 0; i < crushersOnIdle.Length; i++) {
			if (!reversing) {
				if (crushersOnIdle[i]) {
					returnValue = true;
				} else {
					returnValue = false;
					break;
				}
			} else {
				if (!crushersOnIdle[i]) {
					returnValue = true;
				} else {
					returnValue = false;
					break;
				}
			}
		}
		return returnValue;
	}
}
