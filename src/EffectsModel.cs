/*
 * Holds the shared animation and wait times, in seconds, used by the board and pipeline
 * controllers.
 */
using UnityEngine;

public class EffectsModel {

	// time it takes for the blocks to fill initial Game board
	public const float INITIAL_BLOCK_FILL_DURATION = 0.15f;
	public const float SAVED_BLOCKS_FILL_DURATION = 0.1f;
	public const float GAME_OVER_BLOCKS_ERASE_DURATION = 0.1f;
	public const float PIPELINE_BLOCK_ANIMATION_DURATION = 0.15f;
	/// <summary>
	/// Length of one rainbow colour animation.
	/// </summary>
	public const float BLOCK_RAINBOW_COLOR_ANIMATION_DURATION = 0.8f;
	public const float BLOCK_DOWN_ANIMATION_DURATION = 0.08f;
	public const float BLOCK_UP_ANIMATION_DURATION = 0.08f;
	/// <summary>
	/// MoveToNextElement waits this long before it removes the grabbed block, so the grab animation
	/// finishes first.
	/// </summary>
	public const float BLOCK_GRAB_PIPELINE_ANIMATION_DURATION = 0.1f;
	public const float BLOCK_PASSIVE_TO_ACTIVE_ANIMATION_DURATION = 0.1f;
	public const float BLOCK_ACTIVE_TO_PASSIVE_ANIMATION_DURATION = 0.1f;
    public const float BLOCK_LINK_SHOW_ANIMATION_DURATION = 0.08f;
    public const float BLOCK_LINK_HIDE_ANIMATION_DURATION = 0.08f;
    public const float BLOCK_LINK_WAIT_ANIMATION_DURATION = 0.08f;
	public const float BLOCK_ERASE_ANIMATION_DURATION = 0.08f;
	public const float BLOCK_FILL_UP_ANIMATION_DURATION = 0.1f;
	public const float BLOCK_LEVEL_UP_DURATION = 0.1f;
	public const float TOP_COLOR_TEXT_UPDATE_ANIMATION_DURATION = 0.2f;
}
