using Xunit;

public class IslandTests
{
	[Fact]
	public void TappingABuildingAndPlayLoadsItsActivityThroughTheTransition()
	{
		var game = new TestGame();
		Assert.Contains("scene: Island", game.Do("show"));
		game.Do("tap MemoryMatchBuilding", "wait 2");
		Assert.Contains("ActivityTitle:", game.Do("show"));
		game.Do("tap ActivityPlayButton", "wait 0.2");
		Assert.Contains("scene: CleanupScene", game.Do("show"));
		game.Do("wait 2");
		Assert.Contains("scene: MemoryMatch", game.Do("show"));
		Assert.Contains("SkipIntro = 1", game.Do("state"));
	}
}
