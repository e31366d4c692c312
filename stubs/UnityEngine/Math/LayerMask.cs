// Stand-in for Unity (UnityEngine.LayerMask): layer bit mask and the project's layer names (Unity's built-in ones, then the game's).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		static readonly string[] s_Names = BuildNames();
		static string[] BuildNames()
		{
			string[] n = new string[32];
			n[0] = "Default"; n[1] = "TransparentFX"; n[2] = "Ignore Raycast"; n[4] = "Water"; n[5] = "UI";
			string[] game = { "MMland", "Hex Target", "Player", "Overworld", "Encounter", "Overlay", "OverlayPlayer", "OverlayEnemy", "GreyScale", "DummyCapsule", "shore" };
			for (int i = 0; i < game.Length; i++) n[8 + i] = game[i];
			return n;
		}

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			return layerName == null ? -1 : Array.IndexOf(s_Names, layerName);
		}
		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
		}
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int l = NameToLayer(name);
				if (l != -1) mask |= 1 << l;
			}
			return mask;
		}
	}
}
