/*
 * Maps three SQLite tables, each with two integer columns, onto read-only row objects. Each class
 * pairs a fixed SELECT with a LoadAll that optionally adds a caller's where clause, runs the query
 * on the given connection and yields one object per row. Because LoadAll is an iterator, the query
 * runs only when enumeration starts, and the using block closes the reader when enumeration
 * finishes or the enumerator is disposed.
 */
using System.Collections.Generic;

namespace Sisters{    
public class TechnologyPackMaster{
	private const string SELECT_STMT = "SELECT technology_pack_id, technology_m_id FROM technology_pack_m";
	
	public readonly int technology_pack_id;
	public readonly int technology_m_id;

	public TechnologyPackMaster(int technology_pack_id, int technology_m_id){
		this.technology_pack_id = technology_pack_id;
		this.technology_m_id = technology_m_id;
	}

	/// <summary>
	/// Only the exact empty string skips filtering; any other value, such as "technology_pack_id =
	/// 3", is appended verbatim as SQL after " where ".
	/// </summary>
	public static IEnumerable<TechnologyPackMaster> LoadAll(SqliteConnection conn, string whereClause = ""){
		string query;
		if(whereClause != string.Empty){
			query = SELECT_STMT + " where " + whereClause;
		} else {
			query = SELECT_STMT;
		}
		using(SqliteReader reader = conn.ExecuteQuery(query)){
		// GetInt32 indices follow the column order in SELECT_STMT, so reordering those columns
		// requires matching the constructor arguments here.
		while(reader.Read()){
			yield return new TechnologyPackMaster(
				reader.GetInt32(0),
				reader.GetInt32(1));
			}
		}
	}

	public override string ToString(){
		return "TechnologyPackMaster("+
			"technology_pack_id=" + technology_pack_id + ", " + 
			"technology_m_id=" + technology_m_id + ")";
	}
}
}

namespace Sisters{    
public class TechnologyPreconditionMaster{
	private const string SELECT_STMT = "SELECT technology_m_id, pre_technology_m_id FROM technology_precondition_m";
	
	public readonly int technology_m_id;
	public readonly int pre_technology_m_id;

	public TechnologyPreconditionMaster(int technology_m_id, int pre_technology_m_id){
		this.technology_m_id = technology_m_id;
		this.pre_technology_m_id = pre_technology_m_id;
	}

	/// <summary>
	/// Same loading pattern as TechnologyPackMaster.LoadAll: column 0 fills technology_m_id and
	/// column 1 fills pre_technology_m_id.
	/// </summary>
	public static IEnumerable<TechnologyPreconditionMaster> LoadAll(SqliteConnection conn, string whereClause = ""){
		string query;
		if(whereClause != string.Empty){
			query = SELECT_STMT + " where " + whereClause;
		} else {
			query = SELECT_STMT;
		}
		using(SqliteReader reader = conn.ExecuteQuery(query)){
		while(reader.Read()){
			yield return new TechnologyPreconditionMaster(
				reader.GetInt32(0),
				reader.GetInt32(1));
			}
		}
	}

	public override string ToString(){
		return "TechnologyPreconditionMaster("+
			"technology_m_id=" + technology_m_id + ", " + 
			"pre_technology_m_id=" + pre_technology_m_id + ")";
	}
}
}

namespace Sisters{    
public class TechnologyRecommendMaster{
	private const string SELECT_STMT = "SELECT technology_m_id, civilization_m_id FROM technology_recommend_m";
	
	public readonly int technology_m_id;
	public readonly int civilization_m_id;

	public TechnologyRecommendMaster(int technology_m_id, int civilization_m_id){
		this.technology_m_id = technology_m_id;
		this.civilization_m_id = civilization_m_id;
	}

	/// <summary>
	/// Same loading pattern again, with column 1 read into civilization_m_id.
	/// </summary>
	public static IEnumerable<TechnologyRecommendMaster> LoadAll(SqliteConnection conn, string whereClause = ""){
		string query;
		if(whereClause != string.Empty){
			query = SELECT_STMT + " where " + whereClause;
		} else {
			query = SELECT_STMT;
		}
		using(SqliteReader reader = conn.ExecuteQuery(query)){
		while(reader.Read()){
			yield return new TechnologyRecommendMaster(
				reader.GetInt32(0),
				reader.GetInt32(1));
			}
		}
	}

	/// <summary>
	/// Gives a readable form listing both ids, useful when logging loaded rows.
	/// </summary>
	public override string ToString(){
		return "TechnologyRecommendMaster("+
			"technology_m_id=" + technology_m_id + ", " + 
			"civilization_m_id=" + civilization_m_id + ")";
	}
}
}
