/// <summary>
/// Floor decoration laid on a cell.
/// </summary>
public class FloorAccentController : BlockController { }
