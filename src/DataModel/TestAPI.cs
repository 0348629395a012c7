/*
 * Debug-only test endpoints and the request type for one of them. Every method carries
 * Conditional("DEBUG"), so when DEBUG is not defined the compiler drops the calls and the
 * evaluation of their arguments. Call routes through G.CallAPI under a test path prefix. The
 * secret-box call saves interior state first and builds its payload inside the save callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DataModelImplements;

using Sisters;

using MiniJSON;

namespace DataModel
{
public static class TestAPI
{
  /// <summary>
  /// Conditional methods must return void, so results can reach the caller only through callbacks.
  /// </summary>
  [System.Diagnostics.Conditional("DEBUG")]
  static public void Call(String name, Dictionary<String,String> payload, System.Action<Dictionary<string,object>> callback, Dictionary<Sisters.ErrorCode, Action> errorCallback = null)
  {
    // The name is appended to the prefix, so a name of "reward" targets "/test/reward".
    G.CallAPI("/test/" + name, payload, callback, errorCallback, false, false);
  }

  [System.Diagnostics.Conditional("DEBUG")]
  static public void CallReward(Action callback)
  {
  }

  [System.Diagnostics.Conditional("DEBUG")]
  static public void CallPresetList(Action<GetPresetListResponse> callback)
  {
  }

  [System.Diagnostics.Conditional("DEBUG")]
  static public void CallSetPreset(Dictionary<string, string> person_preset_json, Action callback)
  {
  }

  [System.Diagnostics.Conditional("DEBUG")]
  public static void GetOldTimePerson(Action<GetOldTimePersonListResponse> callback)
  {
  }

	[System.Diagnostics.Conditional("DEBUG")]
	public static void CallUnlockAllCampaign (int person_id, Action callback)
	{
	}

	[System.Diagnostics.Conditional("DEBUG")]
	public static void CallGetVirtualTimer (Action<TestGetVirtualTimerResponse> callback)
	{
	}

	[Conditional("DEBUG")]
	public static void CallSetVirtualTimer (int offset, Action callback)
	{
		// dummy API
		G.interiorServiceRemote.Save (() => {}, false);
	}

  [Conditional("DEBUG")]
  public static void CallSecretBoxUse(DebugSecretBoxUseRequest request, Action<SecretBoxUseResponse> callback, Dictionary<ErrorCode, Action> errorCallback)
  {
    // dummy API
    G.interiorServiceRemote.Save(() =>
    {
      // Built only after the save completes; PreAchievedIds is sent as a JSON array string and the
      // cost type as its integer value.
      var payload = new Dictionary<string, string>
      {
        { "secret_box_m_id", request.SecretBoxMId.ToString()},
        { "cost_type", ((int)request.CostType).ToString() },
        { "objective_ids", Json.Serialize(request.PreAchievedIds) },
        {"debug_selected_hero_id", request.SelectedHeroId.ToString() }
      };

      // ItemMId must be non-null whenever CostType is item, because .Value throws
      // InvalidOperationException otherwise.
      if (request.CostType == GameElementType.item)
      {
        payload.Add("item_m_id", request.ItemMId.Value.ToString());
      }
    }, false);
  }
}

/// <summary>
/// Read-only request holder; the id list is stored by reference, so later changes to the caller's
/// list show through.
/// </summary>
public class DebugSecretBoxUseRequest
{
  public readonly int SecretBoxMId;
  public readonly GameElementType CostType;
  public readonly int? ItemMId;
  public readonly List<int> PreAchievedIds;
  public readonly int     SelectedHeroId;
  
  public DebugSecretBoxUseRequest(int secretBoxMId, GameElementType costType, int? itemMId, List<int> preAchievedIds, int selectedHeroId)
  {
    SecretBoxMId = secretBoxMId;
    CostType = costType;
    PreAchievedIds = preAchievedIds;
    ItemMId = itemMId;
    SelectedHeroId = selectedHeroId;
  }
}
}
