using System;
using UnityEngine;

namespace FTKPlayer
{
	// The start: plays the Unity player's part. Boots the first scene, then reads commands, one a line (Start.Run).
	public static class Program
	{
		public static int Main(string[] args)
		{
			Start.Boot();
			int seen = 0;
			PrintErrors(ref seen);
			// The FSM graphs are not here: an event sent to one is shown, so the person can call what its state would.
			HutongGames.PlayMaker.Fsm.OnEventSent = (fsm, e) => Console.WriteLine("fsm event: " + (fsm.GameObject != null ? Start.PathOf(fsm.GameObject.transform) : fsm.Name) + " " + e);
			Console.WriteLine("ready. " + Start.Usage);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0 || line.Trim().StartsWith("#"))
					continue;
				Console.WriteLine("> " + line.Trim());
				try
				{
					Console.Write(Start.Run(line));
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.Message);
				}
				PrintErrors(ref seen);
				// the game's Exit (Application.Quit) ends the player, as Unity's does
				if (line.Trim() == "quit" || Application.QuitCalled)
					return 0;
			}
			return 0;
		}

		static void PrintErrors(ref int seen)
		{
			for (; seen < Start.Errors.Count; seen++)
				Console.WriteLine("logged error: " + Start.Errors[seen]);
		}
	}
}
