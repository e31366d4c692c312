/*
 * Tooltip for the chaos meter. It picks the chaos or flood text from the difficulty's chaos type,
 * and returns empty for any other type.
 */
using Google2u;

public class uiToolTipChaosLevel : uiToolTipGeneral
{
	public override string GetToolTip()
	{
		switch( GameFlow.Instance.GameDifficulty.m_ChaosType )
		{
		case GameLogic.EventType.Chaos:	return FTKHub.Localized<TextInfo>("STR_chaosMeter");
		case GameLogic.EventType.Kraken: return FTKHub.Localized<TextInfo>("STR_floodMeter");
		default: return string.Empty;
		}
	}
	
	public override string GetMoreToolTip()
	{
		// While chaos is zero, the general meter description is shown. Once it is nonzero, a
		// summary for the current level is shown instead.
		if( GameFlow.Instance.m_Chaos == 0 )
		{
			switch( GameFlow.Instance.GameDifficulty.m_ChaosType )
			{
			case GameLogic.EventType.Chaos:	return FTKHub.Localized<TextInfo>("STR_chaosMeterInfo");
			case GameLogic.EventType.Kraken: return FTKHub.Localized<TextInfo>("STR_floodMeterInfo");
			default: return string.Empty;
			}
		}
		else
		{
			return GameFlow.Instance.GetChaosSummaryString( GameFlow.Instance.m_Chaos );
		}
	}

}
