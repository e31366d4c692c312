using UnityEngine;

// The notice shown while a turn's roll plays out; closing it lets the turn go on.
public class SkipTurnUI : MonoBehaviour
{
	private static SkipTurnUI gSkipTurnUI;

	public GameObject m_Root;

	ContinueFSM m_ContinueFSM;

	public static SkipTurnUI Instance
	{
		get
		{
			if (gSkipTurnUI == null)
				gSkipTurnUI = FindObjectOfType<SkipTurnUI>();
			return gSkipTurnUI;
		}
	}

	void Awake()
	{
		gSkipTurnUI = this;
	}

	public void Show(ContinueFSM _cfsm)
	{
		m_ContinueFSM = _cfsm;
		(m_Root ? m_Root : gameObject).SetActive(true);
	}

	// _continue: this machine's player is the one whose turn goes on
	public void Close(bool _continue)
	{
		(m_Root ? m_Root : gameObject).SetActive(false);
		ContinueFSM cfsm = m_ContinueFSM;
		m_ContinueFSM = null;
		if (_continue && cfsm != null)
			cfsm.Continue();
	}
}
