/*
 * Gives read and write access to a System.Type value.
 */
using System;

namespace Daughters
{
	public interface ITyped
	{
		Type Type { get; set; }
	}
}
