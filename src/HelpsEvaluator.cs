/*
 * Maps the level named in GameSettings.LevelToLoad to a loading-screen tip. The result goes into
 * the shared static fields GameSettings.ForceHelps and GameSettings.Helps rather than being
 * returned. HelpsScript.Start reads those fields right after calling this, so LevelToLoad must
 * already hold the next level's name.
 */
using System.Collections.Generic;


public class HelpsEvaluator
{
    private static Dictionary<string, int> LevelHelps;

    public HelpsEvaluator()
    {
    }

    /// <summary>
    /// The listed levels force their tip. Any other level clears ForceHelps, so the caller picks a
    /// random tip.
    /// </summary>
    public static void EvaluateLevelHelps()
    {
        // A string switch matches exactly and is case-sensitive, so "w1l4" would fall to the
        // default branch. A null LevelToLoad also lands in default.
        switch (GameSettings.LevelToLoad)
        {
            // Several levels share a tip; for example, W1L8, W1L10, W2L2 and others all force Xs.
            case "W1L4":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.DeZone;
                break;
            case "W1L8":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Xs;
                break;
            case "W1L10":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Xs;
                break;
            case "W2L0":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Balloon;
                break;
            case "W2L2":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Xs;
                break;
            case "W2L4":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Bubbles;
                break;
            case "W2L5":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Bubbles;
                break;
            case "W2L6":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Xs;
                break;
            case "W2L8":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Bubbles;
                break;
            case "W3L0":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Lift;
                break;
            case "W3L1":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Lift;
                break;
            case "W3L4":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Xs;
                break;
            case "W3L7":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.FauxGravity;
                break;
            case "W3L8":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.Xs;
                break;
            case "W3L9":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.FauxGravity;
                break;
            case "W3L10":
                GameSettings.ForceHelps = true;
                GameSettings.Helps = HelpsEnum.FauxGravity;
                break;
            // Only the flag is cleared here and Helps keeps whatever value an earlier level left.
            // HelpsScript ignores Helps whenever ForceHelps is false.
            default:
                GameSettings.ForceHelps = false;
                break;
        }
    }


}
