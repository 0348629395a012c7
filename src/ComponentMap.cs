using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the named parts of a cell or dialog once: every object below root (root itself
/// excluded, inactive ones included) that holds a component of one of the given types is kept
/// under its object name. When two objects share a name, the first one met, depth first, wins.
/// </summary>
public class ComponentMap
{
	private readonly Dictionary<string, GameObject> items = new Dictionary<string, GameObject>();

	public ComponentMap(Transform root, params Type[] types)
	{
		Collect(root, types);
	}

	/// <summary>
	/// The named object, or null when no mapped object has that name.
	/// </summary>
	public GameObject GetItem(string name)
	{
		GameObject go;
		return items.TryGetValue(name, out go) ? go : null;
	}

	/// <summary>
	/// The T on the named object, or null when the name is unknown or the object holds no T.
	/// </summary>
	public T GetItem<T>(string name) where T : Component
	{
		GameObject go = GetItem(name);
		return go != null ? go.GetComponent<T>() : null;
	}

	private void Collect(Transform parent, Type[] types)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (!items.ContainsKey(child.name))
			{
				foreach (Type type in types)
				{
					if (child.GetComponent(type) != null)
					{
						items.Add(child.name, child.gameObject);
						break;
					}
				}
			}
			Collect(child, types);
		}
	}
}
