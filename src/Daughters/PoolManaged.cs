using System;
using UnityEngine;

namespace Daughters
{
	/// <summary>
	/// Mark the resource manager puts on every object it spawns: the id and path the pool knows it by.
	/// </summary>
	public class PoolManaged : MonoBehaviour, IPoolManaged
	{
		public Guid UniqueID { get; set; }

		public string Path { get; set; }

		public GameObject GameObject { get { return gameObject; } }

		public void OnSpawn()
		{
		}

		public void OnUnspawn()
		{
		}
	}
}
