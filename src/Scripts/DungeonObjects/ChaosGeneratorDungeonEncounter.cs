/*
 * Dungeon encounter for destroying a generator. A successful attempt plays the destroy animation
 * and sounds, and on the master client it holds back EncounterFinished until a ready signal
 * arrives under a shared sync key. CameraShake, WhiteFade and ClearDungeon are public steps with
 * no callers in these files. ClearDungeon marks the dungeon clear, holds and then lifts a white
 * screen fade, and sends the ready signal that releases the master's wait.
 */
using UnityEngine;

public class ChaosGeneratorDungeonEncounter : DungeonEncounterBase
{
	public GameObject m_DestructionFX;
	/// <summary>
	/// Shared by WaitForClientReady in AttemptSuccess and ClientReady in ClearDungeon, so both must
	/// use this same key.
	/// </summary>
	private static string DungeonGeneratorSync = "DungeonGeneratorSync";

	public override void Awake ()
	{
		base.Awake ();
	}

	public override void AttemptSuccess( CharacterOverworld _cow )
	{
		// Only the master registers the wait, so only the master's callback calls
		// EncounterFinished.
		if( EncounterSessionMC.Instance.IsMasterClient )
			EncounterSessionMC.Instance.WaitForClientReady( DungeonGeneratorSync, EncounterFinished );
		
		m_Animator.SetTrigger( "destroy" );
		AudioManager.Instance.AudioEvent( "Stop_sfx_chaos_gen_lp", m_DungeonEncounter.gameObject );
		AudioManager.Instance.AudioEvent( "Play_sfx_chaos_gen_destroy", m_DungeonEncounter.gameObject );
	}

	public override void AttemptFail( CharacterOverworld _cow )
	{
		AudioManager.Instance.AudioEvent("Play_sfx_chaos_gen_imp", m_DungeonEncounter.gameObject );
	}
	
	public void CameraShake( int _lvl )
	{
		FTKHub.Instance.m_CameraShakeManager.CameraShake(_lvl, FTKHub.Instance.m_OverlayCamera);
		m_DestructionFX.SetActive(true);
	}
	
	public void WhiteFade()
	{			
		AudioManager.Instance.AudioEvent("Play_sfx_chaos_gen_explode", m_DungeonEncounter.gameObject );
		float fadeTime = VisualParams.Instance.m_DungeonGeneratorFadeTime;
		
		FTKUI.ScreenFadeInfo[] screenFades =
		{
			new FTKUI.ScreenFadeInfo( 0.0f, 1.0f, fadeTime, null ),
		};
		FTKUI.Instance.ScreenFade( Color.white, screenFades, false );
	}

	public void ClearDungeon()
	{
		m_Dungeon.SetAllEnteredDungeon( false );
		m_Dungeon.SetClear();
		
		float destroyTime =  VisualParams.Instance.m_DungeonGeneratorFadeTime;
		float fadeTime =  VisualParams.Instance.m_DungeonGeneratorTransitionTime;
		
		// The first step keeps alpha at 1 for the transition time. The second takes it from 1 to 0
		// over the fade time, which undoes the 0-to-1 fade from WhiteFade.
		FTKUI.ScreenFadeInfo[] screenFades =
		{
			new FTKUI.ScreenFadeInfo( 1.0f, 1.0f, fadeTime, null ),
			new FTKUI.ScreenFadeInfo( 1.0f, 0.0f, destroyTime, null )
		};
		FTKUI.Instance.ScreenFade( Color.white, screenFades, true );
		
		EncounterSessionMC.Instance.ClientReady( DungeonGeneratorSync );
	}
}
