/*
 * Checks the island hub. Lights follow the day/night mode. Tapping a second building while one is
 * zoomed keeps the first one's panel. The click eater restores the camera and removes itself. Play
 * passes through CleanupScene before the activity scene loads.
 */
using UnityEngine;
using Xunit;

public class IslandTests
{
	[Fact]
	public void AZoomIsLeftThroughTheClickEaterAndAnotherBuildingIsPlayedThroughTheTransition()
	{
		var game = new TestGame();
		Assert.Contains("scene: Island", game.Do("show"));
		Vector3 start = Camera.main.transform.position;
		Assert.All(Object.FindObjectsOfType<Light>(), l => Assert.Equal(DayNightManager.Instance.GetMode() == DayNightManager.DayNightMode.Night, l.enabled));
		// The second tap comes while the Memory Match zoom is open, so the panel still shows
		// Memory Match.
		game.Do("tap MemoryMatchBuilding", "wait 2", "tap LabyrinthBuilding", "wait 2");
		Assert.Contains("ActivityTitle: Memory Match", game.Do("show"));
		game.Do("tap BuildingZoomUIClickEater", "wait 2");
		Assert.Equal(start, Camera.main.transform.position);
		Assert.Null(GameObject.Find("BuildingZoomUIClickEater"));
		game.Do("tap LabyrinthBuilding", "wait 2");
		Assert.Contains("ActivityTitle: Labyrinth", game.Do("show"));
		game.Do("tap TrainerPlayButton", "wait 0.2");
		// 0.2 s after Play the transition scene is active; two seconds later, Labyrinth has
		// replaced it.
		Assert.Contains("scene: CleanupScene", game.Do("show"));
		game.Do("wait 2");
		Assert.Contains("scene: Labyrinth", game.Do("show"));
		Assert.Contains("SkipIntro = 0", game.Do("state"));
	}
}
