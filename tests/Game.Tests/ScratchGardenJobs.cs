using System;
using Xunit;
using Xunit.Abstractions;

public class ScratchGardenJobs
{
	readonly ITestOutputHelper m_Out;
	public ScratchGardenJobs(ITestOutputHelper output) { m_Out = output; }

	[Fact]
	public void Explore()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			string script = System.IO.File.ReadAllText("/tmp/gardenjobs_cmds.txt");
			foreach (string line in script.Split('\n'))
			{
				if (line.Trim().Length == 0) continue;
				m_Out.WriteLine("> " + line);
				if (line.Trim() == "#btn0") { EventDelegate.Execute(game.Active<ButtonListDialog>().GetBtnItems()[0].onClick); continue; }
				if (line.Trim() == "#state") { m_Out.WriteLine("screen " + SceneManager.Instance.m_CurrentScene.GetCurrentScreenNo() + " old " + SceneManager.Instance.m_OldScreenNo + " settingCorps " + (Program.Server.GetLastRequest("guild/settingCorps") == null ? "-" : string.Join(";", Program.Server.GetLastRequest("guild/settingCorps")))); continue; }
				m_Out.WriteLine(game.Run(line));
			}
		}
	}
}
