using UnityEngine;
using System.Collections.Generic;
using System;

namespace Google2u
{
	// the story's dialogues, intros and warnings, in every language
	public sealed partial class TextStory : IGoogle2uDB
	{
		class NestedTextStory
		{
			static NestedTextStory() {}

			internal static readonly TextStory instance =
				new TextStory();
		}

		public List<TextStoryRow> Rows = new List<TextStoryRow>();

		public static TextStory Instance
		{
			get
			{
				return NestedTextStory.instance;
			}
		}

		public enum rowIds {
			STR_queenVexorStatue,
			STR_marvenVexorStatue,
			STR_marsoVexorStatue,
			STR_dragonflyVexorStatue,
			STR_yonekVexorStatue,
			STR_maryharshVexorStatue,
			STR_grompotVexorStatue,
			STR_dreeaVexorStatue,
			STR_hildebrantVexorStatue,
			STR_KV_IntroTitle,
			STR_KV_IntroBody,
			STR_KV_LastChaos,
			STR_KV_Start1,
			STR_KV_Q1Done,
			STR_KV_Q2Start,
			STR_KV_Q2Done,
			STR_KV_StageName,
			STR_Dungeon0,
		};

		public IGoogle2uRow GetGenRow(string in_RowString)
		{
			IGoogle2uRow ret = null;
			try
			{
				ret = (IGoogle2uRow)Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch(System.ArgumentException)
			{
			}
			return ret;
		}

		public IGoogle2uRow GetGenRow(rowIds in_RowID)
		{
			IGoogle2uRow ret = null;
			try
			{
				ret = (IGoogle2uRow)Rows[(int)in_RowID];
			}
			catch(System.ArgumentException notFound)
			{
				UnityEngine.Debug.LogError(in_RowID + " not found: " + notFound.Message);
			}
			return ret;
		}

		public TextStoryRow GetRow(rowIds in_RowID)
		{
			TextStoryRow ret = null;
			try
			{
				ret = Rows[(int)in_RowID];
			}
			catch(System.ArgumentException notFound)
			{
				UnityEngine.Debug.LogError(in_RowID + " not found: " + notFound.Message);
			}
			return ret;
		}

		public TextStoryRow GetRow(string in_RowString)
		{
			TextStoryRow ret = null;
			try
			{
				ret = Rows[(int)System.Enum.Parse(typeof(rowIds), in_RowString)];
			}
			catch(System.ArgumentException)
			{
			}
			return ret;
		}
	}
}
