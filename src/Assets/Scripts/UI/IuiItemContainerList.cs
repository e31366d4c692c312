using UnityEngine;

// A list of item icons: where they are put.
public interface IuiItemContainerList
{
	Transform GetListRootTransform();
}
