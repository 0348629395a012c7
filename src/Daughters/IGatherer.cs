/*
 * A cloneable gatherer that tests whether it supports a path and type, splits paths into groups,
 * and signals completion through OnAcquireFinished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Daughters
{
	public interface IGatherer
	{
		Action OnAcquireFinished { get; set; }

		PriorityEnum Priority { get; set; }

		bool CanProcessPath(string path, Type type);

		IGatherer Clone();

		ICollection<ICollection<string>> PreprocessPaths(ICollection<string> paths, Type type);
	}
}
