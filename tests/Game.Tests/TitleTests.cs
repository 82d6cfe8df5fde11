using Xunit;

public class TitleTests
{
	[Fact]
	public void GameStartOnANewDeviceChecksTheUserAndGoesOnToThePrologue()
	{
		using (GameSession game = new GameSession())
		{
			Assert.Contains("TitleMainMenu: OnClickGameStart", game.Run("show"));

			game.Run("tap TitleMainMenu.OnClickGameStart");

			Assert.NotNull(Program.Server.GetLastRequest("user/check"));
			Assert.Equal("Tutorial", UnityEngine.Application.loadedLevelName);
			Assert.NotNull(game.Active<PrologueMenu>());
			Assert.Null(game.Active<TitleMainMenu>());
		}
	}
}
