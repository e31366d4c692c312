using System;
using UnityEngine;

namespace FTKPlayer
{
	// The start: plays the Unity player's part. Runs the player loop and reads commands, one a line.
	public static class Program
	{
		public static int Main(string[] args)
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#"))
					continue;
				switch (words[0])
				{
					case "frames":
						UnityHost.RunFrames(words.Length > 1 ? int.Parse(words[1]) : 1);
						break;
					case "quit":
						UnityHost.Quit();
						return 0;
					default:
						Console.WriteLine("unknown command: " + words[0]);
						break;
				}
			}
			return 0;
		}
	}
}
