using System.Collections.Generic;
using UnityEngine;

// The effects every character plays by name ("Dodge", "Jump", "Death"...) unless it has its own; the table is kept by Full Inspector.
public class DefaultFXBundles : FullInspector.BaseBehavior
{
	private static DefaultFXBundles gDefaultFXBundles;

	public Dictionary<string, FXBundle> m_FXBundles = new Dictionary<string, FXBundle>();

	public static DefaultFXBundles Instance
	{
		get
		{
			if (gDefaultFXBundles == null)
				gDefaultFXBundles = FindObjectOfType<DefaultFXBundles>();
			return gDefaultFXBundles;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		gDefaultFXBundles = this;
	}
}
