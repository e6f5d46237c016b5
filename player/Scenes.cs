/*
 * Registers each scene's builder with Engine under its load name, then has Prefabs register the
 * prefabs. Each builder creates its objects through the Ui helpers and wires components to one
 * another and to button handlers. The game scene's name is read from GameLoad.StartGame's compiled
 * body, so it matches the scene that method loads.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static GamePlayer.Ui;

namespace GamePlayer
{
	/// <summary>Registers every scene that the game loads by name, each with the method that builds its objects.</summary>
	public static partial class Scenes
	{
		public static void RegisterAll()
		{
			Engine.RegisterScene("Intro", Intro);
			Engine.RegisterScene("Main Menu", MainMenu);
			Engine.RegisterScene("NewLobby", NewLobby);
			Engine.RegisterScene("GameLoad", GameLoad);
			Engine.RegisterScene(GameSceneName(), GameScene);
			Engine.RegisterScene("NetLobby", NetLobby);
			Engine.RegisterScene("RoomSelection", RoomSelection);
			Engine.RegisterScene("WaitingRoom", WaitingRoom);
			Prefabs.RegisterAll();
		}

		/// <summary>
		/// The game scene is registered under the name that GameLoad.StartGame passes to Application.LoadLevel,
		/// read from its code so that the player follows the game.
		/// </summary>
		public static string GameSceneName()
		{
			MethodInfo start = typeof(GameLoad).GetMethod("StartGame");
			byte[] il = start.GetMethodBody().GetILAsByteArray();
			// An ldstr is five bytes (opcode plus string token), so a call right after it sits at
			// i + 5 with its method token at i + 6. The bound keeps that token's four bytes inside
			// the array.
			for (int i = 0; i + 10 <= il.Length; i++)
			{
				if (il[i] != 0x72 || il[i + 5] != 0x28) continue; // ldstr <string>; call <method>
				try
				{
					// Bytes that only look like these opcodes give tokens that resolve to nothing
					// or to the wrong kind, which throws ArgumentException. The catch skips those
					// matches and the scan goes on.
					if (start.Module.ResolveMethod(BitConverter.ToInt32(il, i + 6)).Name == "LoadLevel")
						return start.Module.ResolveString(BitConverter.ToInt32(il, i + 1));
				}
				catch (ArgumentException) { }
			}
			throw new InvalidOperationException("GameLoad.StartGame loads no scene");
		}

		internal static GameObject Canvas(string name)
		{
			// Without an EventSystem in the scene, UI buttons receive no clicks.
			Add<UnityEngine.EventSystems.EventSystem>(Go("EventSystem"));
			return Panel(name);
		}

		static void MainMenu()
		{
			GameObject canvas = Canvas("MenuCanvas");
			MainMenu menu = Add<MainMenu>(Go("MainMenu"));
			MainMenuNavigation nav = Add<MainMenuNavigation>(Go("MainMenuNavigation"));
			Label("Title", canvas, "Main Menu");
			SoundButton("PlayButton", canvas, menu.PlaySfxOnButtonClick, nav.OnPlayClick);
			SoundButton("NetworkButton", canvas, menu.PlaySfxOnButtonClick, nav.OnNetWorkClick);
			SoundButton("TutorialButton", canvas, menu.PlaySfxOnButtonClick, nav.OnTutorialClick);
		}

		static void Intro()
		{
			GameObject canvas = Panel("IntroCanvas");
			GameObject gamma = Panel("GammaPanel", canvas);
			Label("GammaTitle", gamma, "(studio logo)");
			GameObject production = Panel("ProductionPanel", canvas);
			Label("ProductionTitle", production, "(production credits)");
			GameObject background = Panel("IntroBG", canvas);
			Intro intro = Add<Intro>(Go("Intro"));
			intro.IntroBG = background;
			intro.GammaPanel = gamma;
			intro.ProductionPanel = production;
			intro.initialDelay = 1f;
			intro.interval = 0f;
			intro.displayTime = 2f;
			intro.fadeTime = 1f;
		}
	}
}
