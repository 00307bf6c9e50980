/*
 * A door that swings open clockwise or counter-clockwise, once until Close resets it. It can also
 * switch off its two sibling trigger colliders.
 */
using UnityEngine;

[RequireComponent (typeof(Animation))]
public class DoorScript : MonoBehaviour {
	public bool			KeyRequired;
	public AudioClip	OpenSFX;
	
	private bool CCW;
	private bool animating;
	
	public void	Open(bool ccw) {
		// While animating, further Open calls are ignored, so the direction cannot change
		// mid-swing.
		if (!animating)  {
			CCW = ccw;
			animating = true;
			if (CCW) {
				animation.Play("OpenCCW");	
			}
			else {
				animation.Play("OpenCW");
			}
			if (GameSettings.AudioEnabled) {
       			AudioSource.PlayClipAtPoint(OpenSFX, Vector3.zero);
			}
		}
	}
	
	void Close() {
		if (CCW) {
			animation.Play("CloseCCW");	
		}
		else {
			animation.Play("CloseCW");
		}
		CCW = false;
		animating = false;
	}
	
	public void DisableSwitches() {
		transform.parent.FindChild("LowerTrigger").collider.enabled = false;
		transform.parent.FindChild("UpperTrigger").collider.enabled = false;
	}
}
