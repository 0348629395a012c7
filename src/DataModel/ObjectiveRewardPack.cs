/*
 * Presents one reward entry of an objective as display data. The constructor fixes the element
 * type, element id, amount and sort order, and every other property is derived from those on
 * demand. Name, Description and Graphic are looked up in the game element dictionary on each read.
 * Hero, Building and Technology return a typed object only when the element type matches, and null
 * otherwise.
 */
using DataModelImplements;

using Sisters;

namespace DataModel
{
    public class ObjectiveRewardPack : IObjectiveRewardPack
    {
        
        private int rewardPackId;
        
        private int sortId;

        private GameElementType gameElementType;

        private int elementMId;

        private int amount;

        /// <summary>
        /// Cached hero built on the first read of Hero; it stays null for any non-hero reward.
        /// </summary>
        private IHero hero;

        public ObjectiveRewardPack(int rewardPackId, int sortId, GameElementType gameElementType, int elementMId, int amount)
        {
            this.rewardPackId = rewardPackId;
            this.sortId = sortId;
            this.gameElementType = gameElementType;
            this.elementMId = elementMId;
            this.amount = amount;
        }

        public string Name
        {
            get
            {
                // Name is keyed by both type and element id and then passed through the localizer;
                // Graphic below uses the same key but is returned untranslated.
                return Localizer.Translate(G.gameElementDictionary.GetName(this.gameElementType, this.elementMId));
            }
        }

        public string Description
        {
            get
            {
                // Description depends on the element type only, so every reward of the same type
                // shows the same text.
                return Localizer.Translate(G.gameElementDictionary.GetDescription(this.gameElementType));
            }
        }

        public string Graphic
        {
            get
            {
                return G.gameElementDictionary.GetGraphic(this.gameElementType, this.elementMId);
            }
        }

        public int SortId
        {
            get { return this.sortId; }
        }

        public GameElementType GameElementType
        {
            get { return this.gameElementType; }
        }

        public int ElementMId
        {
            get { return this.elementMId; }
        }

        public int Amount
        {
            get { return this.amount; }
        }

        public IHero Hero
        {
            get
            {
                if (this.hero == null)
                {
                    if (this.gameElementType != GameElementType.hero)
                    {
                        return null;
                    }
                    // Created once from the element id and reused on every later read.
                    this.hero = new DataModelImplements.Hero(this.elementMId, 0L);
                }

                return this.hero;
            }
        }

        public BuildingMaster Building
        {
            get
            {
                if (this.gameElementType == GameElementType.building)
                {
                    return G.buildingMRepos.GetBuildingClassMaster(this.elementMId);
                }

                return null;
            }
        }

        public TechnologyMaster Technology
        {
            get
            {
                if (this.gameElementType == GameElementType.technology)
                {
                    return G.technologyMRepos.GetTechnologyMaster(this.elementMId);
                }

                return null;
            }
        }
    }
}
