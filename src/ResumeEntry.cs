/*
 * One row in the resume list. Set fills the row's title and date from a RunInfo that the browser
 * built, and leaves the row unselected. OnClick makes this row's run the browser's current run. It
 * clears the highlight on the previous row first, then has the browser redraw the detail panel and
 * buttons.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using StartGameFE;

public class ResumeEntry : MonoBehaviour
{
	public Text m_MainText;
	public Text m_DateTime;
	public Button m_Button;

	public Transform m_Selected;
	
	[NonSerialized]
	public string m_ResumeFile;

	[NonSerialized]
	public GameSerialize.GameInfo m_GameInfo;

	[NonSerialized]
	public StartGameFE.ResumeBrowser.RunInfo m_RunInfo;

	public void Set( StartGameFE.ResumeBrowser.RunInfo _runInfo )
	{
		m_RunInfo = _runInfo;
		m_ResumeFile = _runInfo.m_Filename;
		m_GameInfo = _runInfo.m_GameInfo;

		// This is an indexed lookup, so the key must already exist. The browser only builds
		// RunInfos whose game definition key passes ContainsKey.
		GameDefinition gameDef = GameDefManager.Instance.m_GameDefinitions[ m_GameInfo.m_GameDefinition ];
		
		string str_autosave = string.Empty;
		
		if( m_GameInfo.m_IsAutoSave )
		{
			str_autosave = string.Format(" ({0})", FTKHub.Localized<Google2u.TextMenu>("STR_gameAutoSave"));
		}

		// If building the title fails, for example with an index outside the difficulty or mode
		// tables, the error is only logged. The date line and the selection reset below still run.
		try{

			m_MainText.text = string.Format( "{0} - {1}\n{2}{3}" ,
			                                gameDef.GetDisplayName(), gameDef.m_GameDifficulties[m_GameInfo.m_DiffType].GetDisplayName( m_GameInfo.m_Rules2 ),
			                                FTKHub.Localized<Google2u.TextMenu>( uiStartGame.Instance.m_GameModeNames[m_GameInfo.m_GameType] ), str_autosave );
		}catch( Exception ex ) { Debug.Log( ex ); }

		m_DateTime.text = m_GameInfo.m_SaveTime.ToShortDateString() + " " + m_GameInfo.m_SaveTime.ToShortTimeString();

		SetSelected(false);
	}

	public void SetSelected( bool _b )
	{
		m_Selected.gameObject.SetActive( _b );
	}

	public void OnClick()
	{
		// Clearing the previous row's marker first keeps exactly one row highlighted after the
		// click.
		if( uiStartGame.Instance.m_ResumeBrowser.m_RunInfo != null )
		{
			uiStartGame.Instance.m_ResumeBrowser.m_RunInfo.m_ResumeEntry.SetSelected( false );
		}

		uiStartGame.Instance.m_ResumeBrowser.m_RunInfo = m_RunInfo;

		uiStartGame.Instance.m_ResumeBrowser.RefreshGameDetail();
		uiStartGame.Instance.m_ResumeBrowser.RefreshButton( true );

		SetSelected(true);
	}

}
