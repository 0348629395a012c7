using DataModel;

namespace DataModelImplements
{
    /// <summary>
    /// A hero that a secret box can give, at the level the box gives it, with its weight within
    /// its rarity and its chance (%) per draw.
    /// </summary>
    public class SecretBoxDropHero : Hero, ISecretBoxDropHero
    {
        public SecretBoxDropHero(int heroMId, int level, int weighting, double weightingRate, double probability)
            : base(0, heroMId, level, 0, 0)
        {
            Weighting = weighting;
            WeightingRate = weightingRate;
            Probability = probability;
        }

        public int Weighting { get; private set; }

        public double WeightingRate { get; private set; }

        public double Probability { get; private set; }
    }
}
