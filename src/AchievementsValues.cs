/// <summary>
/// The achievements: each has its own slot (Number) in the achievements file, an ID and the text
/// shown when it unlocks.
/// </summary>
public static class AchievementsValues
{
	/// <summary>
	/// Holds data only. The three fields are set once in the constructor and never change.
	/// AchievementsHelper.UnlockAchievement takes the same three values: it sets slot Number in
	/// both arrays of the achievements file, stores the ID there, writes the file and logs the
	/// text.
	/// </summary>
	public class Achievement
	{
		/// <summary>
		/// Indexes AchievementsUnlocked and UnlockedID in the achievements file, so it must lie
		/// inside both arrays. Two achievements given one number would share, and overwrite, one
		/// slot.
		/// </summary>
		public readonly int Number;
		/// <summary>
		/// Stored in UnlockedID at slot Number when the achievement unlocks.
		/// </summary>
		public readonly string ID;
		/// <summary>
		/// Passed to Debug.Log when the achievement unlocks.
		/// </summary>
		public readonly string Info;

		public Achievement(int number, string id, string info)
		{
			Number = number;
			ID = id;
			Info = info;
		}
	}

	/// <summary>
	/// The numbers below run 0 to 12 with none repeated. Slot 12 can only be indexed if each array
	/// of the achievements file has at least 13 entries.
	/// </summary>
	public static readonly Achievement TheJitters = new Achievement(0, "TheJitters", "The Jitters: fall out of the world in the first 10 seconds of a level.");
	public static readonly Achievement AFriendOfMine = new Achievement(1, "AFriendOfMine", "A Friend Of Mine: pick up a gem within 3 seconds of a cannon ball hit.");
	public static readonly Achievement ILoveDiamonds = new Achievement(2, "ILoveDiamonds", "I Love Diamonds: collect every diamond.");
	public static readonly Achievement AsBlueAsTheOcean = new Achievement(3, "AsBlueAsTheOcean", "As Blue As The Ocean: collect every sapphire.");
	public static readonly Achievement RedIsMyFavoriteColor = new Achievement(4, "RedIsMyFavoriteColor", "Red Is My Favorite Color: collect every ruby.");
	public static readonly Achievement ItsNiceToPlayOutside = new Achievement(5, "ItsNiceToPlayOutside", "It's Nice To Play Outside: finish the first world.");
	public static readonly Achievement CanWePickUpSomething = new Achievement(6, "CanWePickUpSomething", "Can We Pick Up Something?: pick up a gem inside a drone bubble.");
	public static readonly Achievement OnSecondThought = new Achievement(7, "OnSecondThought", "On Second Thought: break free from a drone next to its shredder.");
	public static readonly Achievement WrongFloor = new Achievement(8, "WrongFloor", "Wrong Floor: send a lift back within 3 seconds of its arrival.");
	public static readonly Achievement APieceOfSky = new Achievement(9, "APieceOfSky", "A Piece Of Sky: collect a star.");
	public static readonly Achievement IHaveSoManyStars = new Achievement(10, "IHaveSoManyStars", "I Have So Many Stars: collect 5 stars.");
	public static readonly Achievement StarCollector = new Achievement(11, "StarCollector", "Star Collector: collect 10 stars.");
	public static readonly Achievement CactusHugger = new Achievement(12, "CactusHugger", "Cactus Hugger: pop a zeppelin on the spikes.");
}
