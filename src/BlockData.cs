/*
 * Serializable record of one block: board position, level and type, stored as plain fields. The
 * colour is derived from the level through ColorsModel, and the type is kept as an int behind an
 * enum property.
 */
using UnityEngine;

[System.Serializable]
public class BlockData
{
	public float x;
	public float y;
	public int level;
	public int typeValue;

	/// <summary>
	/// Computed on every read from the level rather than stored, so it always follows the current
	/// level.
	/// </summary>
	public string color => ColorsModel.GetRawColorByLevel (level);

	public Vector2 position {
		set {
			x = value.x;
			y = value.y;
		}
		get {
			return new Vector2 (x, y);
		}
	}

	public Color GetUnityColor () {
		return ColorsModel.HexToColor (color);
	}

	/// <summary>
	/// Only the int typeValue is a field, so the enum is stored as its numeric value and cast back
	/// on each read.
	/// </summary>
	public BlockType type {
		set { typeValue = (int)value; }
		get { return (BlockType)typeValue; }
	}

	public override string ToString()
    {
        string str = "Type: " + type.ToString() + ", ";
        str += "Level: " + level.ToString() + ", ";
        str += "Position: " + position;
        return str;
    }

    /// <summary>
    /// Copies only the level and the position, so typeValue keeps its default of 0.
    /// </summary>
    public static BlockData CreateBlockDataFromSquareData(SquareData value)
    {
        return new BlockData()
        {
            level = value.level,
            position = new Vector2(value.xPosition, value.yPosition)
        };
    }

    /// <summary>
    /// A new instance holding level, type and position, so changes to the copy do not reach the
    /// original.
    /// </summary>
    public BlockData GetCopy()
    {
        var copy = new BlockData();
        copy.level = level;
        copy.type = type;
        copy.position = position;

        return copy;
    }
}
