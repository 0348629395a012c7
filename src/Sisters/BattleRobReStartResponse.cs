/*
 * Holds a battle restart reply with a battle id, soldier decreases and used item ids, built from
 * values or a key-value dictionary and written back with the same keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Sisters {

[System.Serializable]
public class BattleRobReStartResponse : IDLiteBase {
  public long battle_id;
  public List<BattleDecreaseSoldier> decrease_soldiers;
  public List<int> used_items;

  public BattleRobReStartResponse(long battle_id, List<BattleDecreaseSoldier> decrease_soldiers, List<int> used_items) : base() {
    this.battle_id = battle_id;
    this.decrease_soldiers = decrease_soldiers;
    this.used_items = used_items;
  }

  public BattleRobReStartResponse(Dictionary<string, object> dict) : base() {
    battle_id = ParseLong(GetItem(dict, "battle_id"));
    // Each list entry is cast to Dictionary<string, object> before BattleDecreaseSoldier parses
    // it, so entries must be dictionaries.
    decrease_soldiers = GetList<BattleDecreaseSoldier>(dict, "decrease_soldiers", (o) => new BattleDecreaseSoldier((Dictionary<string, object>)o));
    used_items = GetList<int>(dict, "used_items", (o) => ParseInt(o));
  }

  public override string ToString() {
    return "BattleRobReStartResponse"
      + "(battle_id=" + battle_id
      + ", decrease_soldiers=" + decrease_soldiers
      + ", used_items=" + used_items
      + ")";
  }

  public override Dictionary<string, object> Serialize() {
    // Soldier entries become dictionaries through SerializeList, while the item ids go in as the
    // stored list itself.
    return new Dictionary<string, object>() {
      { "battle_id", battle_id },
      { "decrease_soldiers", SerializeList<BattleDecreaseSoldier>(decrease_soldiers) },
      { "used_items", used_items },
    };
  }
}

}
