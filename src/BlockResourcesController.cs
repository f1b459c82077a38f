/*
 * Holds block graphics sets assigned in the inspector and publishes itself through a static
 * instance set in Awake. GetInstance returns null before any Awake has run and the most recently
 * awakened one after that.
 */
using UnityEngine;

public class BlockResourcesController : MonoBehaviour
{

	[SerializeField]
	protected BlockGraphics tallV4Graphics;

	[SerializeField]
	protected BlockGraphics tallV3Graphics;

	[SerializeField]
	protected BlockGraphics tallV2Graphics;

	[SerializeField]
	protected BlockGraphics tallGraphics;

	protected static BlockResourcesController instance;

	protected void Awake()
	{
		instance = this;
	}

	public BlockGraphics GetDefaultGraphics()
	{
		return this.tallV4Graphics;
	}

	public static BlockResourcesController GetInstance()
	{
		return instance;
	}
}
