using UnityEngine;

// On a POI's model: the part named here is hidden on the overworld map and shown when the model is rendered in an encounter.
public class HideInOverworld : MonoBehaviour
{
	public Transform m_HideInOverworld;
}
