/*
 * Builds a pillar of stacked blocks at a radius, turned to its angle around its parent.
 * SetupRandom leaves it empty or calls SetupBlocks, which picks a height. SetupCount adds or
 * destroys child blocks to reach the count and gives every block a random quarter-turn.
 */
using UnityEngine;

public class ItzelTemplePillarController : MonoBehaviour
{
	const float blockSide = .6f;	// meter

	public GameObject blockPrefab;

	public float radius;
	public float angle;

	public int blocksCount { get; private set; }

	void Start()
	{
		transform.localEulerAngles = Vector3.up * angle;
	}

	public void SetupRandom(float progress)
	{
		// The chance of blocks is progress × 0.2 + 0.1: 10% at progress 0 and 30% at progress 1.
		var empty = Random.value > progress * .2f + .1f;
		if (empty)
			SetupEmpty();
		else
			SetupBlocks(progress);
	}

	public void SetupEmpty()
	{
		SetupCount(0);
	}

	public void SetupBlocks(float progress)
	{
		SetupCount( Util.RandomWeighted(new float[]{ 6f, 3f, progress }) + 1 );
	}

	public void SetupCount(int count)
	{
		if (count < blocksCount)
		{
			// Blocks are removed from the top down, so the remaining stack stays contiguous.
			for (int i = blocksCount - 1; i >= count; i--)
				Destroy(transform.GetChild(i).gameObject);
		}
		else if (count > blocksCount)
		{
			for (int i = blocksCount; i < count; i++)
			{
				var block = Instantiate(blockPrefab);
				block.transform.parent = transform;
				block.transform.localPosition = new Vector3(0f, i * blockSide, radius);
			}
		}

		for (int i = 0; i < transform.childCount; i++)
		{
			var a = Random.Range(0, 4) * 90;
			transform.GetChild(i).localEulerAngles = new Vector3(-90f, a, 0f);
		}

		blocksCount = count;
	}
}
