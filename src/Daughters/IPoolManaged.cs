/*
 * Hooks for pooled objects: an inherited unique id, a GameObject, and spawn and unspawn callbacks.
 */
using UnityEngine;

namespace Daughters
{
	public interface IPoolManaged
		: IUniqueID
	{
		GameObject GameObject { get; }

		void OnSpawn();

		void OnUnspawn();
	}
}
