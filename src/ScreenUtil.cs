using UnityEngine;

/// <summary>
/// Screen rects for images, in GUI pixels, keeping each texture's aspect.
/// </summary>
public static class ScreenUtil
{
	/// <summary>
	/// ratio × the screen's height high, centred on the screen.
	/// </summary>
	public static Rect CenterImageHeightRatio(Texture texture, float ratio)
	{
		float height = ratio * Screen.height;
		float width = height * texture.width / texture.height;
		return new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
	}

	/// <summary>
	/// The same size, centred across, its centre at y × the screen's height.
	/// </summary>
	public static Rect CenterImageXDisplaceY(Texture texture, float ratio, float y)
	{
		Rect rect = CenterImageHeightRatio(texture, ratio);
		rect.y = y * Screen.height - rect.height / 2;
		return rect;
	}

	/// <summary>
	/// Scaled to cover the whole screen, centred.
	/// </summary>
	public static Rect CenterBigImage(Texture texture)
	{
		float scale = Mathf.Max(Screen.width / (float)texture.width, Screen.height / (float)texture.height);
		float width = texture.width * scale;
		float height = texture.height * scale;
		return new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
	}
}
