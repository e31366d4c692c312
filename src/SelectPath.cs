/*
 * Empty Start and Update hooks, so this component does nothing.
 */
using UnityEngine;

public class SelectPath : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
