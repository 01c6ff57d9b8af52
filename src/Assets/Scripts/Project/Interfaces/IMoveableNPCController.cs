/// <summary>
/// AI moveable controller that also reports whether it threatens characters.
/// </summary>
public interface IMoveableNPCController : IMoveableAIController, IMoveableController {
    bool IsThreateningCharacter { get; }
}
