using System;
using System.Linq;
using UnityEngine;

namespace FTKPlayer
{
	// The start: plays the Unity player's part. Boots the first scene, then reads commands, one a line.
	public static class Program
	{
		const string Usage = "commands: frames N | call Type.Method args... | click PATH | set PATH value | show [PATH] | errors | quit";

		public static int Main(string[] args)
		{
			Start.Boot();
			int seen = 0;
			PrintErrors(ref seen);
			// The FSM graphs are not here: an event sent to one is shown, so the person can call what its state would.
			HutongGames.PlayMaker.Fsm.OnEventSent = (fsm, e) => Console.WriteLine("fsm event: " + (fsm.GameObject != null ? Start.PathOf(fsm.GameObject.transform) : fsm.Name) + " " + e);
			Console.WriteLine("ready. " + Usage);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (w.Length == 0 || w[0].StartsWith("#"))
					continue;
				Console.WriteLine("> " + line.Trim());
				string rest = line.Trim().Substring(w[0].Length).Trim();
				try
				{
					switch (w[0])
					{
						case "frames":
							Start.Frames(w.Length > 1 ? int.Parse(w[1]) : 1);
							break;
						case "call":
							object r = Start.Call(w[1], w.Skip(2).ToArray());
							if (r != null) Console.WriteLine(r);
							break;
						case "click":
							Start.Click(rest);
							break;
						case "set":
							int sp = rest.IndexOf(' ');
							Start.Set(rest.Substring(0, sp), rest.Substring(sp + 1));
							break;
						case "show":
							Console.Write(Start.Show(w.Length > 1 ? rest : null));
							break;
						case "errors":
							foreach (string e in Start.Errors) Console.WriteLine(e);
							break;
						case "quit":
							UnityHost.Quit();
							return 0;
						default:
							Console.WriteLine("unknown command: " + w[0] + ". " + Usage);
							break;
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.Message);
				}
				PrintErrors(ref seen);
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
