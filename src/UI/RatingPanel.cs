/// <summary>
/// Adds nothing to OverBasePanel and uses its inherited show and hide behaviour.
/// </summary>
public class RatingPanel : OverBasePanel
{
}
