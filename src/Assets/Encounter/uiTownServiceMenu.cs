using System.Collections.Generic;
using Google2u;
using UnityEngine;
using UnityEngine.UI;

public class uiTownServiceMenu : GeneralMenuBase
{
	public Button m_ServiceButtonPrefab;

	public Text m_DescriptionText;

	private static uiTownServiceMenu guiTownServiceMenu;

	private List<Button> m_ServiceButtons = new List<Button>();

	public static uiTownServiceMenu Instance
	{
		get
		{
			if (guiTownServiceMenu == null)
			{
				guiTownServiceMenu = FindObjectOfType<uiTownServiceMenu>();
			}
			return guiTownServiceMenu;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiTownServiceMenu = this;
		m_Cancel = DisableMenu;
	}

	public override void EnableMenu(string _header, ContinueFSM _cfsm, MiniHexInfo _hex, FTKPlayerID _fid)
	{
		base.EnableMenu(_header, _cfsm, _hex, _fid);
		if (!uiLocationMenuDisplay.Instance.m_IsPeep && m_CurrentCow.m_FTKPlayerID.IsLocal())
		{
			m_CurrentCow.UpdateRemoteInfoText(CharacterOverworld.RemoteInfoText.Service);
		}
		BuildServiceList();
	}

	public override void Refresh()
	{
		base.Refresh();
		BuildServiceList();
	}

	public static string GetServiceTitle(MiniHexServiceType _service)
	{
		return FTKHub.Localized<TextMenu>(GetServiceKey(_service) + "Title");
	}

	public static string GetServiceDescription(MiniHexServiceType _service)
	{
		return FTKHub.Localized<TextMenu>(GetServiceKey(_service) + "Desc");
	}

	private static string GetServiceKey(MiniHexServiceType _service)
	{
		switch (_service)
		{
		case MiniHexServiceType.Inn:
			return "STR_Inn";
		case MiniHexServiceType.Healer:
			return "STR_Healer";
		case MiniHexServiceType.Priest:
			return "STR_Blessing";
		case MiniHexServiceType.Meditation:
			return "STR_Meditation";
		default:
			return "STR_ShipRepair";
		}
	}

	private void BuildServiceList()
	{
		foreach (Button button in m_ServiceButtons)
		{
			if (button)
			{
				button.gameObject.SetActive(false);
				Destroy(button.gameObject);
			}
		}
		m_ServiceButtons.Clear();
		if (m_ThisHex == null || m_CurrentCow == null)
		{
			return;
		}
		if (m_DescriptionText)
		{
			m_DescriptionText.text = string.Empty;
		}
		foreach (MiniHexServiceType service in m_ThisHex.GetServices())
		{
			MiniHexServiceType serviceType = service;
			int cost = m_ThisHex.GetServiceCost(serviceType, m_CurrentCow, true);
			Button button = Instantiate(m_ServiceButtonPrefab);
			button.transform.SetParent(m_ListRoot, false);
			button.gameObject.SetActive(true);
			Text text = button.GetComponentInChildren<Text>(true);
			if (text)
			{
				text.text = GetServiceTitle(serviceType) + " (" + cost + ")";
			}
			button.interactable = IsServiceUsable(serviceType);
			button.onClick.AddListener(delegate
			{
				UseService(serviceType);
			});
			m_ServiceButtons.Add(button);
		}
	}

	public bool IsServiceUsable(MiniHexServiceType _service)
	{
		if (uiLocationMenuDisplay.Instance.m_IsPeep || !m_ThisHex.ServiceAvailable(_service))
		{
			return false;
		}
		CharacterStats stats = m_CurrentCow.m_CharacterStats;
		switch (_service)
		{
		case MiniHexServiceType.Healer:
			if (stats.m_HealthCurrent >= stats.MaxHealth && !stats.IsPoisoned) return false;
			break;
		case MiniHexServiceType.Priest:
			if (stats.m_ActiveCurses.Count == 0) return false;
			break;
		case MiniHexServiceType.Meditation:
			if (stats.m_FocusPoints >= stats.MaxFocus) return false;
			break;
		}
		return stats.CanAfford(m_ThisHex.GetServiceCost(_service, m_CurrentCow, true));
	}

	public void UseService(MiniHexServiceType _service)
	{
		if (!IsServiceUsable(_service))
		{
			return;
		}
		TownManager townManager = GameLogic.Instance.m_TownManager;
		switch (_service)
		{
		case MiniHexServiceType.Inn:
			townManager.StayAtInn(m_CurrentCow, m_ThisHex);
			break;
		case MiniHexServiceType.Healer:
			townManager.VisitHealer(m_CurrentCow, m_ThisHex);
			break;
		case MiniHexServiceType.Priest:
			townManager.VisitPriest(m_CurrentCow, m_ThisHex);
			break;
		case MiniHexServiceType.Meditation:
			townManager.Meditation(m_CurrentCow, m_ThisHex);
			break;
		case MiniHexServiceType.BoatRepair:
			townManager.OnRepairBoat(m_CurrentCow, m_ThisHex);
			break;
		}
		m_CurrentCow.m_UIPlayMainHud.UpdateHud();
		BuildServiceList();
		if (m_DescriptionText)
		{
			m_DescriptionText.text = GetServiceDescription(_service);
		}
	}
}
