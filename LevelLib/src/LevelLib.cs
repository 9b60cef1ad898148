/*
 * Plain data holders for a level: fruit names, a detail string, and arrays of block and enemy
 * placements, plus a score record with per-slot arrays and totals kept for two groups.
 */
namespace LevelLib
{
	public class LevelData
	{
		public string[] fruits;
		public string levelDetails;
		public LevelLib.BlockDetails[] blockDetail;
		public LevelLib.Enemies[] Enemies;
	}
}
namespace LevelLib
{
	public struct ScoreData
	{
		public int[] score;
		public int[] stars;
		public int totalScoreC1;
		public int totalStarsC1;
		public int totalScoreC2;
		public int totalStarsC2;
		/// <summary>
		/// Allocates 65-element score and star arrays, indices 0 to 64, and sets all four totals to
		/// zero.
		/// </summary>
		public ScoreData (int scores, int star)
		{
			score = new int[65];
			stars = new int[65];
			totalScoreC1 = 0;
			totalStarsC1 = 0;
			totalScoreC2 = 0;
			totalStarsC2 = 0;
		}
	}
}
namespace LevelLib
{
	public struct BlockDetails
	{
		public int x;
		public int y;
		public float something;
		public float rotation;
		public string details;
	}
}
namespace LevelLib
{
	/// <summary>
	/// Same field layout as BlockDetails.
	/// </summary>
	public struct Enemies
	{
		public int x;
		public int y;
		public float something;
		public float rotation;
		public string details;
	}
}
