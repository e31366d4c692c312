using UnityEngine;

public interface ILocationSubMenu
{
	void Show(ContinueFSM _cfsm);

	void Hide();

	void Refresh();

	Transform GetTransform();
}
