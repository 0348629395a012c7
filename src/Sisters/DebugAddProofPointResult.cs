/*
 * Holds the integer number of proof points added, read with ParseInt and written back under the
 * key added_proof_point.
 */
using UnityEngine;
using System.Collections.Generic;

// Generated From idlite

namespace Sisters
{
[System.Serializable]
public class DebugAddProofPointResult : IDLiteBase
{
    public int added_proof_point;
    public DebugAddProofPointResult(int added_proof_point)
    {
        this.added_proof_point = added_proof_point;
    }
    /// <summary>
    /// No bounds are applied, so zero or a negative parsed value is kept unchanged.
    /// </summary>
    public DebugAddProofPointResult(Dictionary<string, object> dict)
    {
        this.added_proof_point = ParseInt(GetItem(dict, "added_proof_point"));
    }
    public override string ToString()
    {
        return "DebugAddProofPointResult(added_proof_point=" + added_proof_point + ")";
    }
    public override Dictionary<string, object> Serialize()
    {
        return new Dictionary<string, object>()
        {
            {"added_proof_point", added_proof_point}
        };
    }
}
} //namespace Sisters
