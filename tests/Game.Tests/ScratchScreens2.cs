using Xunit;
public class ScratchScreens2
{
	[Fact]
	public void Explore()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			string o = ""; var err = new System.IO.StringWriter(); System.Console.SetError(err);
			o += "== powerup\n" + game.Run("tap FooterView.OnClickUnitList") + game.Run("tap UnitMenu.OnClickPowerUp") + game.Run("show");
			o += "== selbase\n" + game.Run("tap UnitPowerUpMenu.OnClickSelectBase") + game.Run("show");
			o += "== base\n" + game.Run("tap UnitListGridItem.OnTapItem") + game.Run("show");
			o += "== food\n" + game.Run("tap UnitPowerUpMenu.OnClickSelectFood") + game.Run("show");
			o += "== selfood\n" + game.Run("tap FoodListGridItem.OnTapItem") + game.Run("show");
			o += "== ok\n" + game.Run("tap UnitSelectMultiPowerUpMenu.OnClickOK") + game.Run("show");
			o += "== exec\n" + game.Run("tap UnitPowerUpMenu.OnClickPowerUp") + game.Run("show");
			System.IO.File.WriteAllText("/tmp/screens_explore2.txt", o + "\n==ERR\n" + err);
		}
	}
}
