/*
 * Serializable record of one play session: id, mode, score, combo, level range and board
 * snapshots. IncreaseCombo keeps maxCombo as the running peak of currentCombo. The level helpers
 * blend the stored level with the board's average level to give a spawn range, and
 * GetMaxBlockLevel calls GetMinBlockLevel, which overwrites minRange as a side effect. The block
 * queries read blocksList, which GameModel.UpdateSession fills.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameSessionData
{
	public int gameId;
    public int gameModeValue;
    public int score;
    public int currentCombo;
    public int maxCombo;
    public int level         = 5;
    public List<BlockData> blocksList;
    public List<BlockData> pipelineList;
    public float slideCharge;

    public int minRange      = 4;
    public int maxRange      = 1;

    public GameSessionData()
    {
		// The integer overload of Random.Range excludes its upper bound, so ids fall in 100000 to
		// 999998.
		gameId = Random.Range(100000, 999999);
	}

    /// <summary>
    /// Casts to and from gameModeValue; any int is accepted, including one that names no GameMode
    /// member.
    /// </summary>
    public GameMode gameMode
    {
        get
        {
            return (GameMode)this.gameModeValue;
        }
        set
        {
            this.gameModeValue = (int)value;
        }
    }

    // score
    public int GetScore()
    {
        return this.score;
    }

    public void SetScore(int value)
    {
        this.score = value;
    }

    public void IncreaseScore(int value)
    {
        this.score += value;
    }

    // combo
    public void IncreaseCombo(int value)
    {
        this.currentCombo += value;

        if(this.currentCombo > this.maxCombo) {
            this.maxCombo = this.currentCombo;
        }
    }

    public int GetCombo()
    {
        return this.currentCombo;
    }

    public void ResetCombo()
    {
        this.currentCombo = 0;
    }

    //level
    public int GetMinBlockLevel()
    {
        // Integer division throughout. Example: level 5 and board average 9 give (5+9)/2 = 7;
        // minRange = 4 + 7/10 = 4, which is not above 6, so the result is 7 - 4 = 3.
        int averageLevel = (((this.level * 1) + GameBoardController.GetInstance().GetAverageLevel()) / 2);

        // Example: level 1 with board average 0 gives 0, which falls back to level 1; minRange 4
        // is then clamped to 0 and the result is 1.
        if (averageLevel == 0)
            averageLevel = this.level;

        // minRange grows by one per ten average levels and is capped at 10. The next clamp keeps
        // it at most averageLevel - 1, so the result is at least 1 whenever averageLevel is at
        // least 1.
        this.minRange = 4 + (averageLevel /10);

        if (this.minRange > 10)
            this.minRange = 10;

        if (this.minRange > averageLevel -1)
            this.minRange = averageLevel - 1;

        return averageLevel - this.minRange;
    }

    public int GetMaxBlockLevel()
    {
        // Example: level 5 and board average 9 give 7 here, GetMinBlockLevel gives 3, and 7 < 3 +
        // 5 raises the result to 8, so the range always spans at least five levels.
        int averageLevel = ((this.level * 1 ) + GameBoardController.GetInstance().GetAverageLevel()) / 2;
        int minLevel = this.GetMinBlockLevel();

        // The zero fallback here is 5, while GetMinBlockLevel falls back to level.
        if (averageLevel == 0)
            averageLevel = 5;
        if(averageLevel < minLevel + 5)
            averageLevel = minLevel + 5;
        
        return averageLevel;
    }

    /// <summary>
    /// Sets level, which both range methods read.
    /// </summary>
    public void SetMaxBlockLevel(int value)
    {
        this.level = value;
    }

    public int GetFullBlocksCount()
    {
        int count = 0;
        // Needs blocksList to be non-null, since foreach over null throws.
        foreach(var blockData in blocksList)
        {
            if(blockData.level > 0)
            {
                count++;
            }
        }
        return count;
    }

    public BlockData GetHighestLevelBlock()
    {
        // A block replaces the current one only if its level is strictly higher, so on ties the
        // earlier block wins. When blocksList is null or no block beats the fresh BlockData, that
        // fresh instance is returned. Any other result comes from GetCopy, not the list entry
        // itself.
        BlockData highest = new BlockData();

        if(this.blocksList != null)
        {
            foreach(var blockData in blocksList)
            {
                if(blockData.level > highest.level)
                {
                    highest = blockData.GetCopy();
                }
            }
        }
        return highest;
    }

    /// <summary>
    /// True when blocksList is null or empty or every level is at most 0; the loop stops at the
    /// first block above zero.
    /// </summary>
    public bool IsEmpty()
    {
        bool empty = true;
        if(this.blocksList != null)
        {
            foreach(var blockData in blocksList)
            {
                if(blockData.level > 0)
                {
                    empty = false;
                    break;
                }
            }
        }

        return empty;

    }

}
