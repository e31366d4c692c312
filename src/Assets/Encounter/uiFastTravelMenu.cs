using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class uiFastTravelMenu : GeneralMenuBase
{
	public Button m_DestinationButtonPrefab;

	public Text m_NoDestinationDisplay;

	private static uiFastTravelMenu guiFastTravelMenu;

	private List<Button> m_DestinationButtons = new List<Button>();

	public static uiFastTravelMenu Instance
	{
		get
		{
			if (guiFastTravelMenu == null)
			{
				guiFastTravelMenu = FindObjectOfType<uiFastTravelMenu>();
			}
			return guiFastTravelMenu;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		guiFastTravelMenu = this;
		m_Cancel = DisableMenu;
	}

	public override void EnableMenu(string _header, ContinueFSM _cfsm, MiniHexInfo _hex, FTKPlayerID _fid)
	{
		base.EnableMenu(_header, _cfsm, _hex, _fid);
		BuildDestinationList();
	}

	public override void Refresh()
	{
		base.Refresh();
		BuildDestinationList();
	}

	public List<MiniHexInfo> GetDestinations()
	{
		List<MiniHexInfo> destinations = new List<MiniHexInfo>();
		foreach (MiniHexInfo town in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.Town))
		{
			if (town != m_ThisHex && !town.m_Locked && !town.m_Deactivated && town.IsRevealed() && town.m_VisitedBy.Contains(m_CurrentCow.m_FTKPlayerID))
			{
				destinations.Add(town);
			}
		}
		return destinations;
	}

	private void BuildDestinationList()
	{
		foreach (Button button in m_DestinationButtons)
		{
			if (button)
			{
				button.gameObject.SetActive(false);
				Destroy(button.gameObject);
			}
		}
		m_DestinationButtons.Clear();
		if (m_ThisHex == null || m_CurrentCow == null)
		{
			return;
		}
		List<MiniHexInfo> destinations = GetDestinations();
		if (m_NoDestinationDisplay)
		{
			m_NoDestinationDisplay.gameObject.SetActive(destinations.Count == 0);
		}
		foreach (MiniHexInfo destination in destinations)
		{
			MiniHexInfo target = destination;
			Button button = Instantiate(m_DestinationButtonPrefab);
			button.transform.SetParent(m_ListRoot, false);
			button.gameObject.SetActive(true);
			Text text = button.GetComponentInChildren<Text>();
			if (text)
			{
				text.text = target.GetPOIDisplayValue();
			}
			button.interactable = !uiLocationMenuDisplay.Instance.m_IsPeep;
			button.onClick.AddListener(delegate
			{
				TravelTo(target);
			});
			m_DestinationButtons.Add(button);
		}
	}

	public void TravelTo(MiniHexInfo _destination)
	{
		if (uiLocationMenuDisplay.Instance.m_IsPeep || !GetDestinations().Contains(_destination))
		{
			return;
		}
		CharacterOverworld cow = m_CurrentCow;
		uiLocationMenuDisplay.Instance.StartShutdown();
		_destination.FastTravelTo(cow);
	}
}
