/// <summary>
/// Exposes only a current facing direction as a DirectionEnum.
/// </summary>
public interface IWaterShadeable {
    DirectionEnum CurrentDirection { get; }
}
