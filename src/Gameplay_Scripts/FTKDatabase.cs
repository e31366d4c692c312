/*
 * Empty base class for the FTKDict_ dictionary components, built on FullInspector's BaseBehavior.
 */
using UnityEngine;
using Google2u;
using FullInspector;

public class FTKDictionary : BaseBehavior
{
}
