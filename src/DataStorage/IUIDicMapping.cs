/*
 * Maps string keys to strings, and Contains tests for a key before Get is called.
 */
using UnityEngine;

namespace DataStorage
{
	public interface IUIDicMapping
	{
		string Get(string key);
		bool Contains(string key);
	}
}
