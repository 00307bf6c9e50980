/*
 * Scrolls the material's main texture along one axis by a fixed step each frame.
 */
using UnityEngine;

public class OffsetUVScript : MonoBehaviour 
{
	public float Framerate;
	public bool Horizontal;
	private float Factor;
	Vector2 SpriteOffset;
	
	// Use this for initialization
	void Start () 
	{
		SpriteOffset = Vector2.zero;
		// Framerate 4 gives a step of 0.25 per frame, added every frame regardless of frame time.
		Factor = 1f/Framerate;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		if(Horizontal)
		{
			SpriteOffset = new Vector2(SpriteOffset.x + Factor, SpriteOffset.y);
		}
		else
		{
			SpriteOffset = new Vector2(SpriteOffset.x, SpriteOffset.y + Factor);
		}

		this.renderer.material.SetTextureOffset("_MainTex", SpriteOffset);
	}
}
