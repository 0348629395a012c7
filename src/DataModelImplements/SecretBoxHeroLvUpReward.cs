/*
 * Holds a sprite name and an amount, both set only by the constructor, for one level-up reward
 * entry.
 */
namespace DataModelImplements
{
    using DataModel;

    public class SecretBoxHeroLvUpReward : ISecretBoxHeroLvUpReward
    {
        public SecretBoxHeroLvUpReward(string spriteName, int amount)
        {
            this.SpriteName = spriteName;
            this.Amount = amount;
        }

        public string SpriteName{get;private set;}

        public int Amount{get;private set;}
    }
}
