// Stand-in for the community Stitcher script: copies a clothing object's skinned meshes onto an avatar, under a child named after it.
using UnityEngine;

public class Stitcher
{
	// Bones and meshes only draw, and nothing draws here: each copy keeps the source's materials and enabled state.
	public GameObject Stitch(GameObject sourceClothing, GameObject targetAvatar)
	{
		GameObject clothing = new GameObject(sourceClothing.name);
		clothing.transform.SetParent(targetAvatar.transform, false);
		foreach (SkinnedMeshRenderer source in sourceClothing.GetComponentsInChildren<SkinnedMeshRenderer>(true))
		{
			GameObject g = new GameObject(source.gameObject.name);
			g.transform.SetParent(clothing.transform, false);
			SkinnedMeshRenderer copy = g.AddComponent<SkinnedMeshRenderer>();
			copy.materials = source.materials;
			copy.enabled = source.enabled;
		}
		return clothing;
	}
}
