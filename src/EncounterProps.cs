/*
 * Base for encounter props: Open does nothing here, and OpenFinished invokes
 * m_OpenFinishedCallback when one is set.
 */
using UnityEngine;

public class EncounterProps : MonoBehaviour
{
	public virtual void Open()
	{
	}

	public virtual void OpenFinished()
	{
		if (this.m_OpenFinishedCallback != null)
		{
			this.m_OpenFinishedCallback();
		}
	}

	public delegate void OpenFinishedCallback();

	public EncounterProps.OpenFinishedCallback m_OpenFinishedCallback;
}
