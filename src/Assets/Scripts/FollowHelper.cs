using UnityEngine;

// Points the overworld camera at its object (a hero or a place on the map).
public class FollowHelper : MonoBehaviour
{
	public GameObject FollowTarget;

	// _on: pan there and keep following; otherwise jump there at once
	public void SetCameraTarget(bool _on)
	{
		RtsCamera rts = RtsCamera.Instance;
		GameObject target = FollowTarget ? FollowTarget : gameObject;
		if (rts == null || target == null)
			return;
		if (_on)
			rts.Follow(target.transform, false);
		else
			rts.JumpTo(target.transform, true);
	}
}
