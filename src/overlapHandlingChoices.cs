/// <summary>
/// How a new line may overlap existing ones (a DrawingManager setting).
/// </summary>
public enum overlapHandlingChoices
{
    Allow,
    Prevent,
}
