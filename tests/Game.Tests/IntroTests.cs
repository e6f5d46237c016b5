using GamePlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IntroTests
{
	[Fact]
	public void IntroFadesAndAKeySkipsItToTheMainMenu()
	{
		// The intro plays once per run; no other test starts there.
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
