/*
 * Lists two destination kinds: dirt loading and dirt unloading.
 */
using UnityEngine;

[System.Serializable]
public enum DestinationPointType
{
	ObjectiveTypeDirtLoad,
	ObjectiveTypeDirtUnload
}
