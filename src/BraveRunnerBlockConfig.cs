/// <summary>
/// Holds one runner block's obstacle, boon and special flags; the copying constructor draws them
/// randomly, never repeating an obstacle or special flag from the previous block.
/// </summary>
public class BraveRunnerBlockConfig
{
	public bool hasObstacle;
	public bool hasBoon;
	public bool special;

	public BraveRunnerBlockConfig(bool hasObstacle, bool hasBoon, bool special)
	{
		this.hasObstacle = hasObstacle;
		this.hasBoon = hasBoon;
		this.special = special;
	}

	public BraveRunnerBlockConfig(BraveRunnerBlockConfig previous)
	{
		hasObstacle = !previous.hasObstacle && Util.RandomBool(6);
		special = !previous.special && Util.RandomBool(6);
		hasBoon = (!hasObstacle || !special) && Util.RandomBool(6);
	}
}
