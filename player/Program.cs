using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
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
				// Words, or "several words" in quotes.
				string[] w = Regex.Matches(line.Trim(), "\"([^\"]*)\"|\\S+").Cast<Match>().Select(x => x.Groups[1].Success ? x.Groups[1].Value : x.Value).ToArray();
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
							if (r != null) Console.WriteLine(Text(r));
							break;
						case "click":
							Start.Click(rest);
							break;
						case "set":
							// the path may hold spaces (object names do): the first prefix that names an object
							int sp = rest.IndexOf(' ');
							while (sp > 0 && rest.IndexOf(' ', sp + 1) > 0 && !Start.Exists(rest.Substring(0, sp))) sp = rest.IndexOf(' ', sp + 1);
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

		// What a call returns: a list item by item, a key with its value, an object without a text of its own as its public members.
		static string Text(object r)
		{
			if (r == null) return "null";
			Type t = r.GetType();
			if (r is string || t.IsPrimitive || t.IsEnum) return r.ToString();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))
				return Text(t.GetProperty("Key").GetValue(r)) + ": " + Text(t.GetProperty("Value").GetValue(r));
			if (r is IEnumerable) return string.Join("\n", ((IEnumerable)r).Cast<object>().Select(Text));
			if (t.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object)) return r.ToString();
			IEnumerable<string> members = t.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + f.GetValue(r))
				.Concat(t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).Select(p => p.Name + "=" + p.GetValue(r)));
			return "{" + string.Join(", ", members) + "}";
		}

		static void PrintErrors(ref int seen)
		{
			for (; seen < Start.Errors.Count; seen++)
				Console.WriteLine("logged error: " + Start.Errors[seen]);
		}
	}
}
