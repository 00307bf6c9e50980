/*
 * Builds and runs a scrolling credits screen with Unity's immediate-mode GUI. Start converts the
 * inspector values into pixels, picks a font for each of three styles, and stacks a rectangle for
 * every logo and line of text in one column below the screen. Update calls Move each frame to
 * shift every rectangle upward. Move sends any rectangle that passes the top limit back down by a
 * fixed jump, so the credits loop. OnGUI reads the same rectangles to draw everything, with a
 * foreground texture and a fixed title on top.
 */
using UnityEngine;

public class CreditsScript : MonoBehaviour {

	public GUISkin skin;
	
	/// <summary>
	/// Fonts and AvailableFonts are read as parallel arrays: AvailableFonts[i] is the pixel size
	/// used to pick Fonts[i]. GetStyles expects the sizes in ascending order.
	/// </summary>
	public Font[] Fonts;
	public int[] AvailableFonts;
	
	public Texture Background;
	public Texture Foreground;
	public Texture GameLogo;
	public Texture CGLogo;
	
	public string CopyrightCredits;
	public string CGCredits;
	public string WebCredits;
	public string ManaTitle;
	public string[] ManaCredits;
	public string TaltezoTitle;
	public string[] TaltezoCredits;

	/// <summary>
	/// TextSpeed is a fraction of screen height per second. CreditsRenew and StartingPosition are
	/// in screen heights until Start rewrites them in place as pixel y values.
	/// </summary>
	public float TextSpeed;
	public float CreditsRenew;
	public float StartingPosition;
	public float CGLogoScale;
	public float GameLogoScale;
	
	private Rect R_BigRect;
	private Rect R_Title;
	
	private Rect R_Background;
	private Rect R_GameLogo;
	private Rect R_CGLogo;
	
	private Rect R_CopyrightCredits;
	private Rect R_CGCredits;
	private Rect R_WebCredits;
	private Rect R_ManaTitle;
	private Rect[] R_ManaCredits;
	private Rect R_TaltezoTitle;
	private Rect[] R_TaltezoCredits;
	private GUIStyle TitleStyle;
	private GUIStyle NormalStyle;
	private GUIStyle JobStyle;
	
	/// <summary>
	/// MoveFactor is the scroll speed in pixels per second. Delta is the distance an item jumps
	/// back down once it passes CreditsRenew.
	/// </summary>
	private float MoveFactor;
	private float Delta;
	
	private float CreditsLogoToCopyright;
	private float CreditsCopyrightToCG;
	private float CreditsSpaceBetweenSections;
	private float CreditsTitleToJob;
	private float CreditsJobToJob;
	
	/// <summary>
	/// All gaps are fractions of screen height, so the layout scales with resolution. At 720 pixels
	/// they are 90, 45, 135, 45 and 33.75.
	/// </summary>
	private void SetSpaces()
	{
		CreditsLogoToCopyright = Screen.height / 8f;
		CreditsCopyrightToCG = Screen.height / 16f;
		CreditsSpaceBetweenSections = 3 * Screen.height / 16f;
		CreditsTitleToJob = Screen.height / 16f;
		CreditsJobToJob = 3 * Screen.height / 64f;
	}
	
	/// <summary>
	/// Sets the font of each of the three skin styles to the font whose listed size is closest to a
	/// target size derived from screen height.
	/// </summary>
	private void GetStyles()
	{
		TitleStyle = skin.GetStyle("C_Title");
		NormalStyle = skin.GetStyle("C_Normal");
		JobStyle = skin.GetStyle("C_Job");
		
		// At height 720 these give Job 36, Normal 54 and Title 67.
		float JobSize = Screen.height / 20;
		float NormalSize = 3 * Screen.height / 40;
		float TitleSize = 3 * Screen.height / 32;
		
		float Difference1, Difference2;
	
		// Each pair of neighbouring sizes is a bracket. A target outside the whole list matches no
		// bracket, so that style keeps the skin's font. With sizes {32, 48, 64, 72}, Title 67
		// falls in 64..72.
		for(int i = 0; i < AvailableFonts.Length - 1; i++)
		{
			if(TitleSize >= AvailableFonts[i] && TitleSize <= AvailableFonts[i+1])
			{
				Difference1 = TitleSize - AvailableFonts[i];
				Difference2 = AvailableFonts[i+1] - TitleSize;
				
				// The differences are 3 below and 5 above, so Fonts[2] wins. A tie goes to the
				// smaller font. A target equal to a listed size matches two brackets, but both
				// pick the same index.
				if(Difference1 <= Difference2)
				{
					TitleStyle.font = Fonts[i];
				}
				else
				{
					TitleStyle.font = Fonts[i+1];
				}
			}
			if(NormalSize >= AvailableFonts[i] && NormalSize <= AvailableFonts[i+1])
			{
				Difference1 = NormalSize - AvailableFonts[i];
				Difference2 = AvailableFonts[i+1] - NormalSize;
				
				if(Difference1 <= Difference2)
				{
					NormalStyle.font = Fonts[i];
				}
				else
				{
					NormalStyle.font = Fonts[i+1];
				}
			}
			if(JobSize >= AvailableFonts[i] && JobSize <= AvailableFonts[i+1])
			{
				Difference1 = JobSize - AvailableFonts[i];
				Difference2 = AvailableFonts[i+1] - JobSize;
				
				if(Difference1 <= Difference2)
				{
					JobStyle.font = Fonts[i];
				}
				else
				{
					JobStyle.font = Fonts[i+1];
				}
			}
		}
	}

	void Start () 
	{
		// Example at height 600: CreditsRenew 2 becomes -1200, and StartingPosition 0.5 becomes
		// 900. Delta is then 2100, the full distance from the top limit back to the start.
		CreditsRenew *= -Screen.height;
		MoveFactor = Screen.height * TextSpeed;
		StartingPosition = (1 + StartingPosition) * Screen.height; // From top to bottom
		Delta = StartingPosition - CreditsRenew;
		
		SetSpaces();
	 
		GetStyles(); // Get Custom Styles
		
		// These arrays must be allocated before the layout loops below fill them and before Move
		// or OnGUI index them.
		R_ManaCredits = new Rect[ManaCredits.Length];
		R_TaltezoCredits = new Rect[TaltezoCredits.Length];
		
		// R_BigRect is the layout template for a centered column three quarters of the screen
		// wide. Only its x, width and height are reused.
		R_BigRect = new Rect((Screen.width / 8f), (0), (3 * Screen.width / 4f), (Screen.height / 16f));  
		R_Title = new Rect((Screen.width / 16f), (Screen.height / 18f), (7 * Screen.width / 8f), (Screen.height / 6f));

		float Height;
		float Width;
		
		Height = Screen.height * CGLogoScale;
		// Width keeps the texture's aspect ratio. At height 720 with scale 0.25 and a 512×256
		// logo, the size is 180×360, and x centers it.
		Width = Height * (CGLogo.width / (float)CGLogo.height);
		R_CGLogo = new Rect((Screen.width - Width) / 2, StartingPosition, Width, Height);
		R_CopyrightCredits = new Rect(R_BigRect.x, R_CGLogo.y + R_CGLogo.height + CreditsLogoToCopyright, R_BigRect.width, R_BigRect.height);
		R_CGCredits = new Rect(R_BigRect.x, (R_CopyrightCredits.y + R_CopyrightCredits.height + CreditsCopyrightToCG), R_BigRect.width, R_BigRect.height);
		R_WebCredits = new Rect(R_BigRect.x, (R_CGCredits.y + R_CGCredits.height + CreditsLogoToCopyright), R_BigRect.width, Screen.width / 8f);
		
		Height = Screen.height * GameLogoScale;
		Width = Height * (GameLogo.width / (float)GameLogo.height);
		R_GameLogo = new Rect((Screen.width - Width) / 2, R_WebCredits.y + R_WebCredits.height + CreditsLogoToCopyright, Width, Height);
		R_ManaTitle = new Rect(R_BigRect.x, R_GameLogo.y + R_GameLogo.height + CreditsSpaceBetweenSections, R_BigRect.width, R_BigRect.height);
		
		// Each entry sits below the previous one. The stack starts at the section title and steps
		// by CreditsJobToJob per credit.
		float temp = R_ManaTitle.y + CreditsTitleToJob;
		for(int i = 0; i < ManaCredits.Length; i++)
		{
			R_ManaCredits[i] = new Rect(R_BigRect.x, temp, R_BigRect.width, R_BigRect.height);
			
			temp = temp + CreditsJobToJob;
		}
		
		// The Taltezo title is placed relative to the last Mana entry, so ManaCredits needs at
		// least one element.
		R_TaltezoTitle = new Rect(R_BigRect.x, R_ManaCredits[ManaCredits.Length - 1].y + CreditsSpaceBetweenSections, R_BigRect.width, R_BigRect.height);
		
		temp = R_TaltezoTitle.y + CreditsTitleToJob;
		for(int i = 0; i < TaltezoCredits.Length; i++)
		{
			R_TaltezoCredits[i] = new Rect(R_BigRect.x, temp, R_BigRect.width, R_BigRect.height);
			
			temp = temp + CreditsJobToJob;
		}

		// The background rectangle is fixed and does not scroll. OnGUI draws both Background and
		// Foreground into it.
		R_Background = ScreenUtil.CenterBigImage(Background);
	}
	
	// Positions advance once a frame, in Update, and are scaled by Time.deltaTime, so the scroll
	// speed is measured in screen heights per second.
	void Update()
	{
		Move();
	}
	
	void OnGUI()
	{
		// Order matters. Content drawn after the background scrolls over it. Foreground is drawn
		// over the content, and the "Credits" title is drawn last, so it always stays visible.
		GUI.DrawTexture(R_Background, Background);
		GUI.DrawTexture(R_CGLogo, CGLogo);
		GUI.Label(R_CopyrightCredits, CopyrightCredits, NormalStyle);
		GUI.Label(R_CGCredits, CGCredits, NormalStyle);
		
		GUI.DrawTexture(R_GameLogo, GameLogo);
		// The web credit is a button styled like a label. Clicking it opens the URL.
		if(GUI.Button(R_WebCredits, WebCredits, NormalStyle))
		{
			Application.OpenURL("www.game-studio.example");
		}
		GUI.Label(R_ManaTitle, ManaTitle, NormalStyle);
		
		for(int i = 0; i < ManaCredits.Length; i++)
		{
			GUI.Label(R_ManaCredits[i], ManaCredits[i], JobStyle);
		}
		
		GUI.Label(R_TaltezoTitle, TaltezoTitle, NormalStyle);
		
		for(int i = 0; i < TaltezoCredits.Length; i++)
		{
			GUI.Label(R_TaltezoCredits[i], TaltezoCredits[i], JobStyle);
		}
		
		GUI.DrawTexture(R_Background, Foreground);
		
		GUI.Label(R_Title, "Credits", TitleStyle);
	}
	
	// Moves the text
	
	private void Move()
	{
		// Each item wraps on its own by adding Delta. All items move at the same speed and jump by
		// the same amount, so the gaps between them are kept through each loop.
		if(R_CGLogo.y <= CreditsRenew)
		{
			R_CGLogo = new Rect(R_CGLogo.x, R_CGLogo.y - MoveFactor * Time.deltaTime + Delta, R_CGLogo.width, R_CGLogo.height);
		}
		else
		{
			R_CGLogo = new Rect(R_CGLogo.x, R_CGLogo.y - MoveFactor * Time.deltaTime, R_CGLogo.width, R_CGLogo.height);
		}
		
		if(R_GameLogo.y <= CreditsRenew)
		{
			R_GameLogo = new Rect(R_GameLogo.x, R_GameLogo.y - MoveFactor * Time.deltaTime + Delta, R_GameLogo.width, R_GameLogo.height);
		}
		else
		{
			R_GameLogo = new Rect(R_GameLogo.x, R_GameLogo.y - MoveFactor * Time.deltaTime, R_GameLogo.width, R_GameLogo.height);
		}
				
		if(R_CopyrightCredits.y <= CreditsRenew)
		{
			R_CopyrightCredits = new Rect(R_CopyrightCredits.x, R_CopyrightCredits.y - MoveFactor * Time.deltaTime + Delta, R_CopyrightCredits.width, R_CopyrightCredits.height);
		}
		else
		{
			R_CopyrightCredits = new Rect(R_CopyrightCredits.x, R_CopyrightCredits.y - MoveFactor * Time.deltaTime, R_CopyrightCredits.width, R_CopyrightCredits.height);
		}
				
		if(R_CGCredits.y <= CreditsRenew)
		{
			R_CGCredits = new Rect(R_CGCredits.x, R_CGCredits.y - MoveFactor * Time.deltaTime + Delta, R_CGCredits.width, R_CGCredits.height);
		}
		else
		{
			R_CGCredits = new Rect(R_CGCredits.x, R_CGCredits.y - MoveFactor * Time.deltaTime, R_CGCredits.width, R_CGCredits.height);
		}
				
		if(R_WebCredits.y <= CreditsRenew)
		{
			R_WebCredits = new Rect(R_WebCredits.x, R_WebCredits.y - MoveFactor * Time.deltaTime + Delta, R_WebCredits.width, R_WebCredits.height);
		}
		else
		{
			R_WebCredits = new Rect(R_WebCredits.x, R_WebCredits.y - MoveFactor * Time.deltaTime, R_WebCredits.width, R_WebCredits.height);
		}
				
		if(R_ManaTitle.y <= CreditsRenew)
		{
			R_ManaTitle = new Rect(R_ManaTitle.x, R_ManaTitle.y - MoveFactor * Time.deltaTime + Delta, R_ManaTitle.width, R_ManaTitle.height);
		}
		else
		{
			R_ManaTitle = new Rect(R_ManaTitle.x, R_ManaTitle.y - MoveFactor * Time.deltaTime, R_ManaTitle.width, R_ManaTitle.height);
		}

		// The credit lists use the same wrap test per entry as the single rectangles above.
		for(int i = 0; i < ManaCredits.Length; i++)
		{
			if(R_ManaCredits[i].y <= CreditsRenew)
			{
				R_ManaCredits[i] = new Rect(R_ManaCredits[i].x, R_ManaCredits[i].y - MoveFactor * Time.deltaTime + Delta, R_ManaCredits[i].width, R_ManaCredits[i].height);
			}
			else
			{
				R_ManaCredits[i] = new Rect(R_ManaCredits[i].x, R_ManaCredits[i].y - MoveFactor * Time.deltaTime, R_ManaCredits[i].width, R_ManaCredits[i].height);
			}
		}
				
		if(R_TaltezoTitle.y <= CreditsRenew)
		{
			R_TaltezoTitle = new Rect(R_TaltezoTitle.x, R_TaltezoTitle.y - MoveFactor * Time.deltaTime + Delta, R_TaltezoTitle.width, R_TaltezoTitle.height);
		}
		else
		{
			R_TaltezoTitle = new Rect(R_TaltezoTitle.x, R_TaltezoTitle.y - MoveFactor * Time.deltaTime, R_TaltezoTitle.width, R_TaltezoTitle.height);
		}

		for(int i = 0; i < TaltezoCredits.Length; i++)
		{
			if(R_TaltezoCredits[i].y <= CreditsRenew)
			{
				R_TaltezoCredits[i] = new Rect(R_TaltezoCredits[i].x, R_TaltezoCredits[i].y - MoveFactor * Time.deltaTime + Delta, R_TaltezoCredits[i].width, R_TaltezoCredits[i].height);
			}
			else
			{
				R_TaltezoCredits[i] = new Rect(R_TaltezoCredits[i].x, R_TaltezoCredits[i].y - MoveFactor * Time.deltaTime, R_TaltezoCredits[i].width, R_TaltezoCredits[i].height);
			}
		}
	}
}
