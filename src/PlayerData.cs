/*
 * Serializable containers for saved player progress: a score, a list of squares and an embedded
 * session. SquareData keeps its position as two floats and converts it to a Vector2, or to a
 * BlockData with the same level and position.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlayerData
{
    public int score;
    public List<SquareData> squaresList;

    public GameSessionData gameSessionData;

    public PlayerData()
    {
    }


}

[System.Serializable]
public class SquareData
{
    public float xPosition;
    public float yPosition;
    public int level;

    public SquareData()
    {        
        // A new square starts at level 1 at the origin.
        this.level = 1;
        this.SetPosition(new Vector2());        
    }

    public Vector2 GetPosition()
    {
        return new Vector2(xPosition, yPosition);
    }

    public void SetPosition(Vector2 Position)
    {        
        xPosition = Position.x;
        yPosition = Position.y;
    }

    public BlockData GetBlockData()
    {
        BlockData data = new BlockData()
        {
            level = level,
            position = new Vector2(this.xPosition, this.yPosition)
        };

        return data;
    }
}
