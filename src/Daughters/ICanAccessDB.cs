/*
 * A set-only property through which a Database is handed to the implementer.
 */
using UnityEngine;

namespace Daughters
{
	public interface ICanAccessDB
	{
		Database Database { set; }
	}
}
