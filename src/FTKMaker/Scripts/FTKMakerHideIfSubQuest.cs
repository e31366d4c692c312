/*
 * Data-free marker attribute; only whether it is applied matters.
 */
using System;

public class FTKMakerHideIfSubQuest : Attribute
{
	public FTKMakerHideIfSubQuest()
	{
	}
}
