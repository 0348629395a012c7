/*
 * Serializable pair of a resource to instantiate and its delay in seconds.
 */
using UnityEngine;
using System;

[Serializable]
public class ResourceSpawnInfo
{
	public UnityEngine.Object resource;
	public float time = 1f;
}
