/// <summary>
/// A BaseHudElement subclass with no additions, so it behaves exactly like its base.
/// </summary>
public class StaticHudElement : BaseHudElement
{

}
