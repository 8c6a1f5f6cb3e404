/// <summary>
/// An item picked by weighted random choice (EdUtils.GetWeightedRandomItem, WeightedShuffled).
/// </summary>
public interface IProbabilityItem
{
    float Probability { get; }
}
