using System.Reflection;
using GamePlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IntroTests
{
	[Fact]
	public void IntroFadesAndAKeySkipsItToTheMainMenu()
	{
		// The intro plays once per run; let this test see it from the start.
		typeof(Intro).GetField("dirty", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Commands play = Commands.Start();
		Image background = GameObject.Find("IntroBG").GetComponent<Image>();

		play.Frames(30);
		Assert.InRange(background.color.a, 0.1f, 0.9f);

		play.Execute("key Space");
		Assert.Equal(1f, background.color.a);
		play.Frames(1);
		Assert.Equal("Main Menu", Engine.CurrentScene);
		Assert.False(play.Failed);
	}
}
