using System.Collections.Generic;
using UnityEngine;

// The effects every character plays by name ("Dodge", "Jump", "Death"...) unless it has its own.
public class DefaultFXBundles : MonoBehaviour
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

	void Awake()
	{
		gDefaultFXBundles = this;
	}
}
