/// <summary>
/// Kinds of pooled objects, such as regular and slow opponents, checkpoints and coins.
/// </summary>
public enum PoolObjType
{
	Opponent,
	Opponent_Slow,
	Checkpoint,
	Turbo,
	Coin,
	Ramp,
	RampCoin,
}
