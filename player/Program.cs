// The start: a console program that plays the engine's part. It builds the scenes the game asks for
// (Scenes.cs), loads Opening, and reads the host's touch screen from standard input:
//   tap NAME    clicks the named object of the open screens (its button or toggle acts; the one
//               that shows, not one scrolled out of its list's view) or touches
//               the named object of the world (a building), or calls the click handler of that name
//               on an open screen (see `screen`), unless only disabled or hidden buttons call it
//   tap HANDLER TEXT  calls that click handler on the part (a list's cell) that shows TEXT
//   tap TEXT    else clicks what shows TEXT on an open screen (a list's cell, a dialog's choice)
//   type TEXT   types TEXT into the selected (else the first) input of the open screens, then return
//               (each \b in TEXT is the backspace key, which deletes the character before)
//   frames N    runs N frames of 1/30 s, paced to the clock
//   screen      prints the open screens, the text of their labels and buttons, their toggles (on or
//               off) and their handlers
//   drag DX DY  drags the city's building being placed or moved by DX, DY tiles (a finger's swipe)
//   swipe DX DY swipes a finger by DX, DY pixels (y upwards) over the current screen's list, which
//               scrolls and builds the cells that come into view
//   pause       suspends the game as the device does when the player leaves it (focus lost, paused)
//   resume      brings it back (unpaused, focused)
//   quit
// The engine's Debug log and each scene change are printed as they come. The game's data lies under
// $GAME_DATA_DIR (default: <temp>/GameData); the server stand-in must be running.
using System;
using UnityEngine;

namespace Player
{
	static class Program
	{
		static void Main()
		{
			Scenes.Register();
			EngineHost.LoadScene("Opening");
			string line;
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
				string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
				int n, m;
				string[] xy;
				if (words.Length == 0) continue;
				else if (words[0] == "quit") break;
				else if (words[0] == "screen") Scenes.Print(Console.Out);
				else if (words[0] == "pause" || words[0] == "resume") Scenes.Suspend(words[0] == "pause");
				else if (words[0] == "drag" && words.Length == 2 && (xy = words[1].Split(' ')).Length == 2 && int.TryParse(xy[0], out n) && int.TryParse(xy[1], out m)) {
					if (!Scenes.Drag(n, m)) Console.WriteLine("nothing being placed or moved to drag");
				}
				else if (words[0] == "swipe" && words.Length == 2 && (xy = words[1].Split(' ')).Length == 2 && int.TryParse(xy[0], out n) && int.TryParse(xy[1], out m)) {
					if (!Scenes.Swipe(n, m)) Console.WriteLine("no list to swipe");
				}
				else if (words[0] == "frames" && words.Length == 2 && int.TryParse(words[1], out n)) Scenes.Run(n);
				else if (words[0] == "tap" && words.Length == 2) {
					if (!Scenes.Tap(words[1])) Console.WriteLine("nothing to tap named " + words[1]);
				}
				else if (words[0] == "type" && words.Length == 2) {
					if (!Scenes.Type(words[1].Replace("\\b", "\b"))) Console.WriteLine("no input to type into");
				}
				else Console.WriteLine("commands: tap NAME, type TEXT, frames N, screen, drag DX DY, swipe DX DY, pause, resume, quit");
			}
			Application.Quit();
		}
	}
}
