/// <summary>
/// Ten zones, numbered 0 (BlockA) to 9 (Checkpoint) in declaration order.
/// </summary>
public enum ZoneType
{
	BlockA,
	Sewage,
	Garage,
	BlockB,
	Hospital,
	BlockC,
	BoilerRoom,
	Quarry,
	Factory,
	Checkpoint
}
