/*
 * Keeps one shared registry of AoEBranch objects, grouped by battle model and then by AI mode
 * number, and switches a branch by its number. AddBranch creates the inner dictionary and list the
 * first time they are needed and rejects duplicates. SwitchBranch repeats the same two lookups and
 * calls SwitchBranch on the first branch in the list whose BranchNo matches. Both methods are
 * static and share one dictionary, so a branch registered for a model can be found by any later
 * switch call for that model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using BattleModel;
using BehaviorDesigner.AoE;

public class AoEBranchManager
{
    /// <summary>
    /// The outer key is the model and the inner key is the AI mode number. Each list keeps branches
    /// in the order they were added, which decides which one SwitchBranch finds first when branch
    /// numbers repeat.
    /// </summary>
    private static Dictionary<BattleBasicModel, Dictionary<int, List<AoEBranch>>> branches = new Dictionary<BattleBasicModel, Dictionary<int, List<AoEBranch>>>();

    public static bool AddBranch (BattleBasicModel model, int aiModeNo, AoEBranch branch)
    {
        if (model == null || branch == null)
            return false;

        Dictionary<int, List<AoEBranch>> modeBranches = null;
        if (branches.TryGetValue (model, out modeBranches))
        {
            List<AoEBranch> branchList = null;
            if (modeBranches.TryGetValue (aiModeNo, out branchList))
            {
                if (!branchList.Contains (branch))
                {
                    branchList.Add (branch);
                    return true;
                }
            }
            else
            {
                branchList = new List<AoEBranch> ();
                branchList.Add (branch);
                modeBranches.Add (aiModeNo, branchList);
                return true;
            }
        }
        else
        {
            modeBranches = new Dictionary<int, List<AoEBranch>> ();

            List<AoEBranch> branchList = new List<AoEBranch> ();
            branchList.Add (branch);
            modeBranches.Add (aiModeNo, branchList);

            branches.Add (model, modeBranches);
            return true;
        }

        return false;
    }

    public static void SwitchBranch (BattleBasicModel model, int aiModeNo, int branchNo)
    {
        if (model == null)
            return;

        Dictionary<int, List<AoEBranch>> modeBranches = null;
        if (!branches.TryGetValue (model, out modeBranches))
        {
            return;
        }

        List<AoEBranch> branchList = null;
        if (!modeBranches.TryGetValue (aiModeNo, out branchList))
        {
            return;
        }

        for (int i = 0, count = branchList.Count; i < count; i++)
        {
            AoEBranch branch = branchList[i];
            if (branch.BranchNo == branchNo)
            {
                branch.SwitchBranch ();
                break;
            }
        }
    }
}
