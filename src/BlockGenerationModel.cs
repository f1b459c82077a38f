/*
 * Creates random blocks for the pipeline. It first picks a type, then a level that fits that type.
 * Obstacle and rainbow odds live in static fields that grow by one after each standard block and
 * drop to zero when that type spawns. Both the type and the level depend on the session level, and
 * the level also depends on the blocks now on the board.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockGenerationModel {
    public const int STARTING_LEVEL = 5;
    public const int STARTING_MIN_RANGE = 4;
    public const int STARTING_MAX_RANGE = 1;
    public const int INITIAL_ELEMENTS_PERCENTAGE_TO_FILL = 50;
    public const int INITIAL_OBSTACLE_BLOCK_SPAWN_CHANCE = 50;
    public const int INITIAL_OBSTACLE_MAX_SPAWN_COUNT = 4;
    public static int SPAWN_STANDARD_PERCENT_CHANCE = 100;
    public static int MINIMUM_LEVEL_FOR_OBSTACLE = 10;
    public static int MINIMUM_LEVEL_FOR_RAINBOW = 100;

    public const int MIN_STRANDED_COUNT = 1;
    public const int MAX_STRANDED_COUNT = 4;
    public const float MIN_STRANDED_CHANCE = 30f;
    public const float MAX_STRANDED_CHANCE = 70f;

    public const int CHANCE_TO_SPAWN_STRANDED = 30;
    /// <summary>
    /// Starts at 0, since it has no initializer, and only changes inside GenerateRandomBlockType.
    /// </summary>
    public static float SPAWN_OBSTACLE_PERCENT_CHANCE;
    public static float SPAWN_RAINBOW_PERCENT_CHANCE = 0;

	public static BlockData GenerateRandomBlockData()
	{
        var blockData = new BlockData();
        var blockType = GenerateRandomBlockType();
        // The level is drawn with the rules of the type chosen: a rainbow gets -1, an obstacle no stranded level.
        var blockLevel = GenerateRandomBlockLevel(blockType);

        blockData.type = blockType;
        blockData.level = blockLevel;

        return blockData;
	}

	public static BlockType GenerateRandomBlockType()
    {
        var blockType = BlockType.STANDARD;
        // The integer Random.Range excludes its upper bound, so with 100 the draw falls in 0..99
        // and each chance value works as a percentage.
        var randomRange = Random.Range(0, SPAWN_STANDARD_PERCENT_CHANCE);
        // An obstacle also needs the session level to have reached the minimum and fewer than
        // INITIAL_OBSTACLE_MAX_SPAWN_COUNT obstacles already on the board.
        if (randomRange < SPAWN_OBSTACLE_PERCENT_CHANCE &&
            GameModel.gameSession.level >= MINIMUM_LEVEL_FOR_OBSTACLE && 
            GameBoardController.GetInstance().GetBoardDataListByType(BlockType.OBSTACLE).Count < INITIAL_OBSTACLE_MAX_SPAWN_COUNT) {
            blockType = BlockType.OBSTACLE;
            // The odds reset after a spawn and then rise by one point for each standard block. At
            // obstacle chance 5, only draws 0..4 give an obstacle.
            SPAWN_OBSTACLE_PERCENT_CHANCE = 0;
        } else if (randomRange < SPAWN_OBSTACLE_PERCENT_CHANCE + SPAWN_RAINBOW_PERCENT_CHANCE && 
            GameModel.gameSession.level >= MINIMUM_LEVEL_FOR_RAINBOW) {
            blockType = BlockType.RAINBOW;
            SPAWN_RAINBOW_PERCENT_CHANCE = 0;
        } else {
            blockType = BlockType.STANDARD;
            if (GameModel.gameSession.level >= MINIMUM_LEVEL_FOR_OBSTACLE) {
                SPAWN_OBSTACLE_PERCENT_CHANCE++;
            }
            if (GameModel.gameSession.level >= MINIMUM_LEVEL_FOR_RAINBOW) {
                SPAWN_RAINBOW_PERCENT_CHANCE++;
            }
        }

        return blockType;
    }

	/// <summary>
	/// Returns -1 for a rainbow, because only the standard and obstacle branches assign a level.
	/// </summary>
	public static int GenerateRandomBlockLevel (BlockType blockType = BlockType.STANDARD)
    {
		int specialLevel = -1;
		if (blockType == BlockType.STANDARD) {
			List<BlockData> boardData = GameBoardController.GetInstance ().GetBoardDataList ();
			List<BlockData> strandedBlocks = new List<BlockData> ();
			foreach (var block in boardData) {
				// A stranded block has a non-zero level below the session's current minimum, which
				// new random draws can no longer reach.
				if (block.level != 0 && block.level < GameModel.gameSession.GetMinBlockLevel ()) {
					strandedBlocks.Add (block);
				}
			}
			if (strandedBlocks.Count >= MIN_STRANDED_COUNT) {
				int randomChance = Random.Range (0, 100);
				// When stranded blocks exist, there is a 30% chance of reusing one of their
				// levels. The pick is uniform over the stranded blocks, so a level shared by
				// several blocks is more likely.
				if (randomChance < CHANCE_TO_SPAWN_STRANDED) {
					specialLevel = strandedBlocks [Random.Range (0, strandedBlocks.Count)].level;
				}
			}
        }

        if (blockType == BlockType.STANDARD || blockType == BlockType.OBSTACLE) {
            if (specialLevel == -1) {
                // The integer Random.Range excludes the maximum, so GetMaxBlockLevel itself is
                // never drawn.
                specialLevel = Random.Range(GameModel.gameSession.GetMinBlockLevel(), GameModel.gameSession.GetMaxBlockLevel());
            }
        }
        return specialLevel;
    }
}
