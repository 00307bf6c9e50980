/*
 * A crusher panel that cycles its Idle, Release, Stay and Retreat clips, each step scheduled with
 * Invoke for the length of the current clip. Activate starts a cycle and mirrors it on OtherHalf.
 * Standalone panels loop, while panels with a controller stop after Retreat and report to it.
 */
using UnityEngine;

[RequireComponent (typeof(Animation))]
public class CrusherPanelScript : MonoBehaviour {
	public CrusherSide	Side;
	public float		IdleMultiplier = 1.0f;
	public bool			StandAlone;
	public GameObject	OtherHalf;
	
	public AudioClip	SwingFX;
	public AudioClip	HitFX;
	public AudioClip	RetractFX;
	
	private int				position = -1;
	
	private float 			IdleTimer;
	private float			ReleaseTimer;
	private float			StayTimer;
	private float			RetreatTimer;
	private CrusherController controller;
	
	// Use this for initialization
	void Start () {
		animation.animatePhysics = true;
		GetTimers();
		// Update is switched off; Invoke calls drive the cycle.
		this.enabled = false;
		
		if (StandAlone) {
			Activate();
		}
	}
	
	public void Activate() {
		if (OtherHalf) {
			// OtherHalf must not lead back to this panel, or Activate recurses without end.
			OtherHalf.GetComponent<CrusherPanelScript>().Activate();	
		}
		
		animation.Play("Idle");
		Invoke("OnIdleEnd", IdleTimer);
	}
	
	void	GetTimers() {
		IdleTimer = animation.GetClip("Idle").length;
		ReleaseTimer = animation.GetClip("Release").length;
		StayTimer = animation.GetClip("Stay").length;
		RetreatTimer = animation.GetClip("Retreat").length;
	}
	
	void	OnIdleEnd() {
		PlayFX(SwingFX);
		animation.Play("Release");
		Invoke("OnReleaseEnd", ReleaseTimer);
	}
	
	void	OnReleaseEnd() {
		animation.Play("Stay");
		Invoke("OnStayEnd", StayTimer);
		PlayFX(HitFX);
	}
	
	void	OnStayEnd() {
		// Horizontal panels sound the retraction as Retreat begins, vertical ones as it ends.
		if (Side == CrusherSide.Horizontal) {
			PlayFX(RetractFX);
		}
		animation.Play("Retreat");
		Invoke("OnRetreatEnd", RetreatTimer);
	}
	
	void	OnRetreatEnd() {
		if (Side == CrusherSide.Vertical) {
			PlayFX(RetractFX);
		}
		animation.Play("Idle");
		if (controller) {
			controller.CrusherOnIdle(position);
		}
		else {
			// In the standalone loop, a 2 second Idle clip with IdleMultiplier 1.5 waits 3
			// seconds; the first wait after Activate is unscaled.
			Invoke("OnIdleEnd", IdleTimer * IdleMultiplier);
		}
	}
	
	public void SetController(CrusherController c, int p) {
		controller = c;
		position = p;
		if (OtherHalf) {
			OtherHalf.GetComponent<CrusherPanelScript>().SetController(c, p);
		}
	}
	
	void	PlayFX(AudioClip fx) {
		if (GameSettings.AudioEnabled && fx) {
			audio.clip = fx;
			audio.Play();
		}
	}
}
