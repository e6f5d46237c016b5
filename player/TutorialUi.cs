using UnityEngine;
using UnityEngine.UI;
using static GamePlayer.Ui;

namespace GamePlayer
{
	public static partial class Scenes
	{
		/// <summary>The tutorial's part of the game scene: the fields TutorialScene reads.</summary>
		static void TutorialUi(TutorialScene t, GameWorld w, GameObject hud)
		{
		}
	}
}
