/*
 * Holds the build's version details, formats them for display, creates the version overlay under
 * the UI root, and shows or hides the bug-report button from a stored preference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FullInspector;

public class FTKVersion : BaseBehavior
{
	public enum BuildType
	{
		Development,
		PublicTest,
		Release
	}

	public Text m_BuildName;

	public Text m_Version;

	public BuildType m_BuildType;

	public CanvasGroup m_CanvasGroup;

	public string m_VersionNum;

	public string m_SilentID;

	public List<string> m_SupportOlderSaveVersions = new List<string>();

	public static string DEV = "Dev.";

	public static string PUBLIC_TEST = "Public Test";

	public bool m_Is32Bit;

	public bool m_HideVersionNumber;

	private static FTKVersion gFTKVersion;

	public static FTKVersion Instance
	{
		get
		{
			if (gFTKVersion == null)
			{
				// Lazy lookup, used only when Create has not already set the instance.
				gFTKVersion = Object.FindObjectOfType<FTKVersion>();
			}
			return gFTKVersion;
		}
	}

	public static void Create()
	{
		// Sets the singleton directly, so Instance returns this clone without searching.
		gFTKVersion = Object.Instantiate(FTKHub.Instance.m_FTKVersionPrefab);
		gFTKVersion.transform.SetParent(FTKHub.Instance.m_uiRoot, false);
	}

	public void UpdateBugButton()
	{
		CanvasGroup component = GetComponent<CanvasGroup>();
		// PlayerPrefs.GetInt returns 0 for a missing key, so the button stays hidden unless the
		// preference is exactly 1.
		bool flag = PlayerPrefs.GetInt("ShowBugButton") == 1;
		component.gameObject.SetActive(flag);
		// Alpha, interactable and active state all follow the same flag, so a hidden button can
		// neither be seen nor clicked.
		component.alpha = (flag ? 1 : 0);
		component.interactable = flag;
	}

	public string GetVersion()
	{
		return m_VersionNum;
	}

	public string GetVersionFull()
	{
		string text = string.Empty;
		switch (m_BuildType)
		{
		case BuildType.Development:
			text = DEV;
			break;
		case BuildType.PublicTest:
			text = PUBLIC_TEST;
			break;
		}
		string text2 = string.Empty;
		if (m_Is32Bit)
		{
			text2 = "32bit ";
		}
		string empty = string.Empty;
		// With build name N, version 1.2 and silent id S: Release gives "N v1.2.S " and a 32-bit
		// Development build gives "N 32bit v1.2.S Dev.".
		return string.Format("{0} {1}v{2}.{3} {4}{5}", m_BuildName.text, text2, m_VersionNum, m_SilentID, text, empty);
	}

	public bool m_IsDevelopment
	{
		get
		{
			return false;
		}
	}

	public void OnClick()
	{
		SerializeGO.Instance.ShowBugForm();
	}

	public void SetInteractable(bool _b)
	{
		m_CanvasGroup.interactable = _b;
	}

	public bool Is32BitBuild()
	{
		return false;
	}
}
