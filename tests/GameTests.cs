using Xunit;

public class GameTests
{
	[Fact]
	public void FirstLaunchLeadsIntoTheTutorial()
	{
		using (var play = new Play())
		{
			Assert.Contains("Tap to start", play.Screen());
			play.Do("touch", "wait 3");
			string screen = play.Screen();
			Assert.Contains("scene: GameScene", screen);
			Assert.Contains("Welcome", screen);
		}
	}
}
