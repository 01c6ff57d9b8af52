/// <summary>
/// Joins the AI-driven and controller-driven moveable contracts for pool objects.
/// </summary>
public interface IMoveablePoolObjectController : IMoveableAIController, IMoveableController {
}
