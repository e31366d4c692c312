/*
 * Marker attribute with no data, recognised only by its presence.
 */
using System;

public class FTKMakerHide : Attribute
{
	public FTKMakerHide()
	{
	}
}
