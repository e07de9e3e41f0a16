/// <summary>
/// The cell where a placed ball is dropped.
/// </summary>
public class StartBlockController : BlockController { }
