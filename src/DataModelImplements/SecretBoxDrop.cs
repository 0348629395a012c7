using DataModel;

namespace DataModelImplements
{
    /// <summary>
    /// One rarity of a secret box's drop table: its chance (%) per draw and its heroes.
    /// </summary>
    public class SecretBoxDrop : ISecretBoxDrop
    {
        public SecretBoxDrop(int rarity, double probability, ISecretBoxDropHero[] heroes)
        {
            Rarity = rarity;
            Probability = probability;
            Heroes = heroes;
        }

        public int Rarity { get; private set; }

        public double Probability { get; private set; }

        public ISecretBoxDropHero[] Heroes { get; private set; }
    }
}
