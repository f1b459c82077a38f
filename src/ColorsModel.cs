/*
 * Maps block levels to palette colours and converts hex strings to Unity colours. A static
 * constructor fills one shared list, and the lookups index into it by level.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorsModel {
	public static List<BlockColor> colorsList;

	static ColorsModel ()
    {
		// Entry i holds level i + 1, and the lookups rely on that order. Entries from 51 on all
		// reuse one full name, so only their hex values tell them apart.
		colorsList = new List<BlockColor> () {
			new BlockColor(1, "007fff", "Azure"),
			new BlockColor(2, "3d9970", "Olive"),
			new BlockColor(3, "85144b", "Maroon"),
			new BlockColor(4, "ffdc00", "Yellow"),
			new BlockColor(5, "ff851b", "Orange"),
			new BlockColor(6, "2ecc40", "Lime Green"),
			new BlockColor(7, "7fdbff", "Aqua"),
			new BlockColor(8, "cf1020", "Lava"),
			new BlockColor(9, "800080", "Patriarch"),
			new BlockColor(10, "01796f", "Pine Green"),
			new BlockColor(11, "fc89ac", "Tickle Me Pink"),
			new BlockColor(12, "536878", "Dark Electric Blue"),
			new BlockColor(13, "f4c430", "Saffron"),
			new BlockColor(14, "66424d", "Tuscan Red"),
			new BlockColor(15, "738678", "Xanadu"),
			new BlockColor(16, "933d41", "Smokey Topaz"),
			new BlockColor(17, "002fa7", "International Klein Blue"),
			new BlockColor(18, "8878c3", "Ube"),
			new BlockColor(19, "b78727", "University of California Gold"),
			new BlockColor(20, "ef3038", "Deep Carmine Pink"),
			new BlockColor(21, "00563f", "Sacramento State Green"),
			new BlockColor(22, "ffba00", "Selective Yellow"),
			new BlockColor(23, "21abcd", "Ball Blue"),
			new BlockColor(24, "ff9966", "Atomic Tangerine"),
			new BlockColor(25, "4b0082", "Indigo"),
			new BlockColor(26, "bb3385", "Medium Red Violet"),
			new BlockColor(27, "0bda51", "Malachite"),
			new BlockColor(28, "afeeee", "Pale Blue"),
			new BlockColor(29, "e25822", "Flame"),
			new BlockColor(30, "6082b6", "Glaucous"),
			new BlockColor(31, "ccff00", "Electric Lime"),
			new BlockColor(32, "702963", "Byzantium"),
			new BlockColor(33, "fdbcb4", "Melon"),
			new BlockColor(34, "1c39bb", "Persian Blue"),
			new BlockColor(35, "50c878", "Emerald"),
			new BlockColor(36, "b06500", "Ginger"),
			new BlockColor(37, "536872", "Cadet"),
			new BlockColor(38, "e4d00a", "Citrine"),
			new BlockColor(39, "00ffff", "Cyan"),
			new BlockColor(40, "560319", "Dark Scarlet"),
			new BlockColor(41, "ff77ff", "Fuchsia Pink"),
			new BlockColor(42, "e49b0f", "Gamboge"),
			new BlockColor(43, "9370db", "Medium Purple"),
			new BlockColor(44, "30ba8f", "Mountain Meadow"),
			new BlockColor(45, "ff6e4a", "Outrageous Orange"),
			new BlockColor(46, "006600", "Pakistan Green"),
			new BlockColor(47, "003399", "Smalt"),
			new BlockColor(48, "0fc0fc", "Spiro Disco Ball"),
			new BlockColor(49, "ff1493", "Deep Pink"),
			new BlockColor(50, "fff600", "Cadmium Yellow"),
			new BlockColor(51, "e6e200", "Azure"),
			new BlockColor(52, "ccccff", "Azure"),
			new BlockColor(53, "8b4513", "Azure"),
			new BlockColor(54, "36454f", "Azure"),
			new BlockColor(55, "3fff00", "Azure"),
			new BlockColor(56, "c90016", "Azure"),
			new BlockColor(57, "cfb53b", "Azure"),
			new BlockColor(58, "a4dded", "Azure"),
			new BlockColor(59, "b784a7", "Azure"),
			new BlockColor(60, "6b8e23", "Azure"),
			new BlockColor(61, "aec6cf", "Azure"),
			new BlockColor(62, "ecebbd", "Azure"),
			new BlockColor(63, "800080", "Azure"),
			new BlockColor(64, "d68a59", "Azure"),
			new BlockColor(65, "5d8aa8", "Azure"),
			new BlockColor(66, "00563f", "Azure"),
			new BlockColor(67, "a81c07", "Azure"),
			new BlockColor(68, "cf71af", "Azure"),
			new BlockColor(69, "708090", "Azure"),
			new BlockColor(70, "ffba00", "Azure"),
			new BlockColor(71, "2e8b57", "Azure"),
			new BlockColor(72, "8a795d", "Azure"),
			new BlockColor(73, "0fc0fc", "Azure"),
			new BlockColor(74, "560319", "Azure"),
			new BlockColor(75, "86608e", "Azure"),
			new BlockColor(76, "ff4f00", "Azure"),
			new BlockColor(77, "00a86b", "Azure"),
			new BlockColor(78, "fcf75e", "Azure"),
			new BlockColor(79, "4b0082", "Azure"),
			new BlockColor(80, "df73ff", "Azure"),
			new BlockColor(81, "c3b091", "Azure"),
			new BlockColor(82, "087830", "Azure"),
			new BlockColor(83, "a50b5e", "Azure"),
			new BlockColor(84, "6082b6", "Azure"),
			new BlockColor(85, "ffd700", "Azure"),
			new BlockColor(86, "bf00ff", "Azure"),
			new BlockColor(87, "b22222", "Azure"),
			new BlockColor(88, "7df9ff", "Azure"),
			new BlockColor(89, "a3c1ad", "Azure"),
			new BlockColor(90, "a67b5b", "Azure"),
			new BlockColor(91, "002fa7", "Azure"),
			new BlockColor(92, "e49b0f", "Azure"),
			new BlockColor(93, "ccff00", "Azure"),
			new BlockColor(94, "ff00ff", "Azure"),
			new BlockColor(95, "20b2aa", "Azure"),
			new BlockColor(96, "c04000", "Azure"),
			new BlockColor(97, "18453b", "Azure"),
			new BlockColor(98, "f0e68c", "Azure"),
			new BlockColor(99, "534b4f", "Azure"),
			new BlockColor(100, "0f0f0f", "Azure")
		};
	}
	/// <summary>
	/// Levels wrap around the list. With 100 entries, level 101 gives (101 - 1) % 100 = 0, the
	/// first entry. Level 0 and negative levels return "ffffff" instead.
	/// </summary>
	public static string GetRawColorByLevel (int level)
    {
		if (level > 0) {
			var index = (level - 1) % colorsList.Count;
			return colorsList [index].value;
		}
		return "ffffff";
	}

	/// <summary>
	/// Uses the same wrapping as GetRawColorByLevel, but returns null for levels of 0 or below, so
	/// callers must check for null.
	/// </summary>
	public static BlockColor GetBlockColorByLevel (int level) {
		if (level > 0) {
			var index = (level - 1) % colorsList.Count;
			return colorsList[index];
		}
		return null;
	}

    /// <summary>
    /// Because it goes through GetRawColorByLevel, levels of 0 or below give an opaque colour from
    /// "ffffff".
    /// </summary>
    public static Color GetColorByLevel (int level)
    {
        return HexToColor(GetRawColorByLevel(level));
	}
	/// <summary>
	/// Converts in order, one colour per string, and an empty input gives an empty list.
	/// </summary>
	public static List<Color> GetColorsFromRaw (List<string> valueColors) {
		var colors = new List<Color> ();
		foreach (var value in valueColors) {
			colors.Add (HexToColor (value));
		}
		return colors;
	}

    /// <summary>
    /// Works like BlockColor.HexToColor: it strips "0x" and "#", reads six digits as red, green and
    /// blue, and uses the seventh and eighth as alpha only when exactly eight remain.
    /// </summary>
    public static Color HexToColor(string hex) {
        hex = hex.Replace ("0x", string.Empty);
        hex = hex.Replace ("#", string.Empty);
        byte a = 255;
        byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
        if(hex.Length == 8){
            a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r,g,b,a);
	}
}
