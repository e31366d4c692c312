/*
 * Dictionary editor that raises m_DrillDown with a row index when OnDrillDown is called.
 */
using System;

public class FTKDataUIDrillDown : FTKDataUIDict
{

	public event Action<int> m_DrillDown;
	
	public void OnDrillDown(int _i)
	{
		CallbackDrillDown(_i);
	}
	
    protected void CallbackDrillDown(int _i)
    {
        if (m_DrillDown != null)
            m_DrillDown(_i);
    }
}
