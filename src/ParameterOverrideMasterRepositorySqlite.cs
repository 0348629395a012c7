/*
 * Loads all parameter override rows once and returns the first row in load order whose key matches
 * and whose time window contains the given time, or null when none does.
 */
using System;
using System.Linq;
using Sisters;
using DataStorage;

public class ParameterOverrideMasterRepositorySqlite : IParameterOverrideMasterRepository
{
	AoeParameterOverride[] parameterOverrideMasters;

	public ParameterOverrideMasterRepositorySqlite(SqliteConnection conn)
	{
		this.parameterOverrideMasters = AoeParameterOverride.LoadAll(conn, string.Empty).ToArray();
	}

	// filter で、必要なパラメータを検出
	public AoeParameterOverride GetAoeParameterOverride(string key, long time)
	{
		AoeParameterOverride[] findOverrideMasters = parameterOverrideMasters.Where(_ =>
		{
			// Both bounds are inclusive: with start 100 and end 200, times 100 and 200 match but
			// 201 does not.
			if (time < _.start)
				return false;

			if (_.end < time)
				return false;

			if (_.parameter_key == key)
				return true;

			return false;
		}).ToArray();

		if (findOverrideMasters.Count() > 0)
			return findOverrideMasters[0];

		return null;
	}
}
