using SimpleJSON;

/// <summary>
/// An activity award with bronze (Level1), silver (Level2) and gold (Level3) medals.
/// </summary>
public class Award
{
	public enum AchievementLevel { None = 0, Level1 = 1, Level2 = 2, Level3 = 3 }

	/// <summary>
	/// Numeric text, e.g. "4".
	/// </summary>
	public string Id;
	public string Title;
	/// <summary>
	/// The activity's score name, e.g. "PokeCaptureGrass".
	/// </summary>
	public string ActivityReferenceName;
	public AchievementLevel AchievedLevel = AchievementLevel.None;

	public static Award FromJSON(JSONNode node)
	{
		Award a = new Award();
		a.Id = node["id"];
		a.Title = node["title"];
		a.ActivityReferenceName = node["activityReferenceName"];
		return a;
	}
}
