/*
 * A read-only Guid identifier that IPoolManaged inherits.
 */
using System;
using UnityEngine;

namespace Daughters
{
	public interface IUniqueID
	{
		Guid UniqueID { get; }
	}
}
