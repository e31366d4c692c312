/*
 * Marker attribute carrying no data; its presence alone is the signal.
 */
using System;

public class FTKMakerChooseType : Attribute
{
	public FTKMakerChooseType()
	{
	}
}
