/*
 * Wraps one player objective, looked up by id. The objective master and the reward list are
 * fetched from G.objectiveMRepos on first access and then cached. Progress, achievement and guide
 * status are queried again on every access. The read/new flag is kept as a list of objective ids
 * in G.personDataService.
 */
namespace DataModel
{
    using DataModelImplements;
    using Sisters;
    using System;
    using System.Collections.Generic;

    public class PersonObjective
    {
        /// <summary>
        /// Cache behind Objective; filled on the first get.
        /// </summary>
        private ObjectiveMaster objM;
        /// <summary>
        /// Cache behind ObjectiveReward; built once, so later master changes are not reflected.
        /// </summary>
        private List<IObjectiveRewardPack> rewards;

        public PersonObjective(int objective_id)
        {
            this.ObjectiveId = objective_id;
        }

        public int ObjectiveId { get; private set; }

        public ObjectiveMaster Objective
        {
            get
            {
                if (objM == null)
                {
                    objM = G.objectiveMRepos.GetObjectiveMaster(ObjectiveId);
                }

                return objM;
            }
        }

        public IList<IObjectiveRewardPack> ObjectiveReward
        {
            get
            {
                if (rewards == null)
                {
                    rewards = new List<IObjectiveRewardPack>();

                    // Reading Objective first also fills objM, which the reward-pack check below
                    // reads directly.
                    if (Objective.title_id != null)
                    {
                        // The title reward goes first, with pack id 0, sort id 0 and amount 1,
                        // ahead of any reward-pack entries.
                        rewards.Add(new ObjectiveRewardPack(0, 0, GameElementType.person_title, (int)Objective.title_id, 1));
                    }

                    if (objM.reward_pack_id != null)
                    {
                        IEnumerable<ObjectiveRewardPackMaster> objM_Rewards = G.objectiveMRepos.GetObjectiveRewardPackMaster((int)objM.reward_pack_id);

                        foreach (ObjectiveRewardPackMaster obj in objM_Rewards)
                        {
                            rewards.Add(new ObjectiveRewardPack(
                                obj.reward_pack_id,
                                obj.sort_id,
                                obj.game_element_type,
                                obj.element_m_id,
                                obj.amount));
                        }
                    }
                }

                return rewards;
            }
        }

        public long ProgressValue => G.objectiveService.GetProgressValue(ObjectiveId);

        public bool IsVisibleProgress => Objective.visible_progress;

        public long Criterion => Objective.criterion;

        public bool IsAchieved => G.objectiveService.GetIsAchievedFlag(ObjectiveId);

        public bool IsNew
        {
            get
            {
                List<long> list = G.personDataService.readobjectives;
                // An objective counts as new when the read list is missing or does not hold its
                // id.
                return (list == null || !list.Contains(ObjectiveId)) ? true : false;
            }
            set
            {
                // The read list is written back only when the flag actually changes.
                if (this.IsNew != value)
                {
                    List<long> list = G.personDataService.readobjectives;
                    if (value)
                    {
                        list.Remove(ObjectiveId);
                    }
                    else
                    {
                        // Marking an objective as read creates the list if there is none yet, then
                        // adds the id.
                        if (null == list)
                        {
                            list = new List<long>();
                        }
                        list.Add(ObjectiveId);
                    }

                    G.personDataService.readobjectives = list;
                }
            }
        }

        public bool IsEvent => false;

        public bool IsDaily => false;

        public bool IsGuide
        {
            get
            {
                // An objective is a guide objective exactly when a guide master exists for its id.
                ObjectiveGuideMaster guideObj = G.objectiveMRepos.GetObjectiveGuideMaster(ObjectiveId);
                if (guideObj == null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 0 when the objective is not achieved; otherwise the creation time of the achieved
        /// record.
        /// </summary>
        public long ArchivedDate => IsAchieved ? G.objectiveService.GetAchievedObjectiveCreatedAt(ObjectiveId) : 0;
    }
}
