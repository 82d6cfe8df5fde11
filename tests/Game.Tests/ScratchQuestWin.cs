using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ScratchQuestWin
{
	readonly ITestOutputHelper o;
	public ScratchQuestWin(ITestOutputHelper o) { this.o = o; }

	static string F(object o, string n)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(n, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) { object v = f.GetValue(o); return v is System.Collections.ICollection c ? c.Count.ToString() : "" + v; }
		}
		return "?";
	}

	[Fact]
	public void Explore()
	{
		using (GameSession game = new GameSession())
		{
			game.LoginAsReturningUser();
			game.Run("tap MyPageMenu.OnClickQuest");
			game.Run("tap PlaneDialog.OnClickLeft");
			UnityEngine.Object.FindObjectsOfType<WorldItem>().First(w => w.gameObject.activeInHierarchy && w.name.EndsWith("(Clone)")).OnClickItem();
			game.Run("frames 1");
			game.Run("tap QuestAreaMenuGridListItem.OnTapItem");
			game.Run("tap QuestListGridItem.OnClickEasy");
			game.Run("tap QuestPrepareMenu.OnClickGoToQuest");
			game.Run("tap StoryScenarioMenu.OnClickSkip");
			for (int k = 0; k < 60; k++)
			{
				game.Run("frames 60");
				foreach (UnitEnemy e in UnityEngine.Object.FindObjectsOfType<UnitEnemy>()) if (e.transform.position.x > 2.5f || e.transform.position.x < -2.5f) { Vector3 p = e.transform.position; p.x = 1; e.transform.position = p; }
				string s = "t=" + k + " task=" + (QuestMain.Instance != null ? QuestMain.Instance.Task.ToString() : "-") + " level=" + Application.loadedLevelName;
				foreach (UnitBase u in UnityEngine.Object.FindObjectsOfType<UnitBase>())
				{
					if (!u.gameObject.activeInHierarchy) continue;
					if (u.name != "Wall" && u.name != "Enemy" && u.name != "BossEnemy") continue;
					s += "\n  " + u.name + "#" + u.MyNumber + " " + u.GetType().Name + " pos=" + u.transform.position + " task=" + u.Task + " hp=" + u.HpRest + "/" + u.HpMax + " area=" + (u.HitArea != null ? u.HitArea.size + "@" + u.HitArea.center : "-") + " tg=" + F(u, "m_AttackTargets") + "/" + F(u, "m_HitAreaTargets") + " act=" + u.ActionNum + " max=" + F(u, "m_AtkCountMax") + " nowhp=" + u.NowHp;
				}
				o.WriteLine(s);
				foreach (UnitBase u in UnityEngine.Object.FindObjectsOfType<UnitBase>())
				{
					if (k != 3) continue;
					o.WriteLine("  U " + u.name + u.MyNumber + " scale=" + u.transform.lossyScale + " parent=" + u.transform.parent?.name);
					if (u.name != "Enemy") continue;
					foreach (Transform c in u.transform)
						o.WriteLine("   child " + c.name + " act=" + c.gameObject.activeInHierarchy + " self=" + c.gameObject.activeSelf + " pos=" + c.position + " comps=" + string.Join(",", c.GetComponents<Component>().Select(x => x.GetType().Name + (x is Collider cc ? "(" + cc.enabled + ")" : ""))));
				}
				if (Application.loadedLevelName != "Quest") break;
			}
			o.WriteLine(game.Run("show"));
		}
	}
}
