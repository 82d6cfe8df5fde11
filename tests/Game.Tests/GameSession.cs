using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the program as the start plays it: a fresh data folder, the server stand-in, the Title scene.
/// Commands are the start's own (show, tap, type, frames).
/// </summary>
public sealed class GameSession : IDisposable
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));

	public GameSession()
	{
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		Program.Boot();
	}

	/// <summary>Runs a command line and gives back what it printed.</summary>
	public string Run(string command)
	{
		StringWriter output = new StringWriter();
		Program.Execute(command, output);
		return output.ToString();
	}

	/// <summary>The active component of that type, as the screen shows it, or null.</summary>
	public T Active<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => !(c is Behaviour) || (c as Behaviour).enabled);
	}

	/// <summary>
	/// A returning user: the account that user/regist answers is kept on the device as the program keeps it
	/// (config file, tutorial over), the program starts again, the user taps game start, and the login and
	/// the master download (Download scene) run until My Page shows in the MainMenu scene. The day's login bonus and
	/// My Page's messages show there first; the user closes them ("later" for a message) unless keepMyPagePopups.
	/// </summary>
	public void LoginAsReturningUser(bool keepMyPagePopups = false)
	{
		PlayerManager player = SingletonMonoBehaviour<PlayerManager>.Instance;
		player.SetLoginPlayerId("10001");
		player.SetLoginHash("stand-in-login-hash-10001");
		player.ConfigFirstSave();
		SingletonMonoBehaviour<TutorialManager>.Instance.TutorialEnd();
		// The program starts again (a new process: no backup restore pending) and reads the account back.
		Program.Shutdown();
		PlayerConfigData.isBuckup = false;
		Program.Boot();

		Run("tap TitleMainMenu.OnClickGameStart");
		for (int i = 0; i < 30 && Active<MyPageMenu>() == null; i++)
		{
			Run("frames 60");
		}
		if (!keepMyPagePopups) CloseMyPagePopups();
	}

	/// <summary>The user closes the day's login bonus and My Page's messages ("later" for a message).</summary>
	public void CloseMyPagePopups()
	{
		for (int i = 0; i < 10; i++)
		{
			if (Active<LoginBonusNormalDialog>() != null) Run("tap LoginBonusNormalDialog.OnClickCenter");
			else if (Active<LoginBonusEventDialog>() != null) Run("tap LoginBonusEventDialog.OnClickCenter");
			else if (Active<PlaneDialog>() != null) Run("tap PlaneDialog.OnClickLeft");
			else break;
		}
	}

	public void Dispose()
	{
		Program.Shutdown();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
