/*
 * Holds two diorama prefab references and a mountain-top flag for a scene.
 */
using UnityEngine;
using FullInspector;

public class SceneDiorama : BaseBehavior
{
	public Diorama m_Prefab;
	public Diorama m_Prefab2;

	public bool m_HasMountainTop = false;
}
