/*
 * Shows a tip over a background image while the next level waits, then loads the scene named in
 * GameSettings.LevelToLoad. Start resets the timer and flag, lets HelpsEvaluator set the shared
 * GameSettings fields, picks the tip texture, and only then sizes the draw rects. Update triggers
 * the load after Delay seconds, on a single touch, or on Return or Space. The loading flag makes
 * Load run once, however many of these triggers fire.
 */
using System;
using UnityEngine;

public class HelpsScript : MonoBehaviour
{
	public Texture2D Background;
	public float Delay;
	public Texture2D[] HelpsArray;

	private Texture2D Helps;


	private Rect BackgroundRect;
	private Rect HelpRect;

	private float elapsed = 0;



	private void CreateRects(){
		BackgroundRect = ScreenUtil.CenterBigImage (Background);
		HelpRect = ScreenUtil.CenterImageHeightRatio (Helps, 0.8f);
	}

	void Start ()
	{
        elapsed = 0;
        loading = false;
        // This is the fallback tip if a forced enum value has no case in SelectHelps. It needs
        // HelpsArray to hold at least one texture.
        Helps = HelpsArray [0];

        HelpsEvaluator.EvaluateLevelHelps();

        SelectHelps();

        // The rects are built once the tip is chosen, so HelpRect takes that tip's size.
        CreateRects();
    }

	private void SelectHelps(){

	    if (GameSettings.ForceHelps)
        {
            // Each tip uses a fixed slot, Balloon through Xs at 0 to 6, so the inspector array
            // must list its seven textures in that order.
            switch(GameSettings.Helps){
                case HelpsEnum.Balloon:
                    Helps = HelpsArray[0];
                    break;
                case HelpsEnum.Bubbles:
                    Helps = HelpsArray[1];
                    break;
                case HelpsEnum.DeZone:
                    Helps = HelpsArray[2];
                    break;
                case HelpsEnum.FauxGravity:
                    Helps = HelpsArray[3];
                    break;
                case HelpsEnum.Lift:
                    Helps = HelpsArray[4];
                    break;
                case HelpsEnum.Rubies:
                    Helps = HelpsArray[5];
                    break;
                case HelpsEnum.Xs:
                    Helps = HelpsArray[6];
                    break;
            }
        }
        else
        {
            // Random.value lies in [0,1] and is scaled by Length-1 and rounded. With seven
            // textures, value*6 gives 0 to 6, and each end gets half the share of the inner
            // indices. With ten textures, value*9 can reach 9, and the clamp below folds 7 to 9
            // into 6.
            int index = (int)(UnityEngine.Mathf.Round(UnityEngine.Random.value * (HelpsArray.Length - 1)));
            if (index > 6)
            {
                index = 6;
            }
            if (index < 0)
            {
                index = 0;
            }

            Helps = HelpsArray[index];
        }
    }

    private bool loading;

    // Update is called once per frame
    void Update ()
	{
	    
        
		// The check runs before elapsed is increased, so Load fires on the first frame after the
		// total reaches Delay.
		if ((elapsed>=Delay)&&(!loading))
	    {
	        loading = true;
            Load ();
        }
	    else if (Input.touchCount==1)     //Touch screen to skip
	    {
            if (!loading)
            {
                loading = true;
                Load ();
            }
            
        }
	    else if (Input.GetKeyDown (KeyCode.Return) || (Input.GetKeyDown (KeyCode.Space)))
	    {
	        if (!loading)
	        {
	            loading = true;
	            Load();
	        }
	        
	    }
        
		// Time.deltaTime is in seconds, so Delay is measured in seconds since Start.
		elapsed += Time.deltaTime;
	}

	void OnGUI ()
	{
		// The background is drawn first, so the tip appears on top of it.
		GUI.DrawTexture (BackgroundRect, Background);
		GUI.DrawTexture (HelpRect, Helps);
	}

	//Load next level
	void Load ()
	{
		Application.LoadLevel (GameSettings.LevelToLoad);
	}
}
