/*
 * Combines Release and a string Path with an untyped object payload.
 */
using UnityEngine;

namespace Daughters
{
	public interface IData
		: IReleasable
		, IItem
	{
		object Data { get; set; }
	}
}
