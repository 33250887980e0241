/*
 * Checks that start-up logs each subsystem's start in a fixed order along with the traffic object
 * counts, that the FPS readout shows "60" after 60 frames, and that Escape or tapping IconX sets
 * Player.quit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartRunsEverySubsystemInOrderAndCountsFrames()
	{
		Play p = new Play();
		string[] order = p.Log.Where(l => l.StartsWith("GameCon.Start()")).ToArray();
		Assert.Equal(new string[] { "Audio", "Cars", "Gui", "GuiDialogs", "Crowd", "Deco", "Scene", "Scoring", "Smoking" }
			.Select(n => "GameCon.Start() Starting " + (n == "GuiDialogs" ? n : n + "Controller") + "...").ToArray(), order);
		Assert.Contains("loadTrafficObjects() Counts: Roads = 1243, Cars = 4", p.Log);
		p.Frames(60);
		Assert.Equal("60", p.Text("Dashboard/FPS"));
		p.Clean();
	}

	[Fact]
	public void EscapeQuits()
	{
		Play p = new Play();
		p.Do("press Escape");
		// This test ends without Clean, so its log is not checked for errors.
		Assert.True(Player.quit);
	}

	[Fact]
	public void IconXQuits()
	{
		Play p = new Play();
		p.Do("tap Dashboard/IconX");
		Assert.True(Player.quit);
		p.Clean();
	}
}
