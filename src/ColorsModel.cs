using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level-to-colour palette. Index i holds level i+1, and levels above 100 wrap around.
/// </summary>
public class ColorsModel {
	public static List<BlockColor> colorsList;

	static ColorsModel ()
    {
		var firstColor = new BlockColor(1, "007fff", "Azure");
		var secondColor = new BlockColor(2, "3d9970", "Olive");
		var thirdColor = new BlockColor(3, "85144b", "Maroon");
		var fourthColor = new BlockColor(4, "ffdc00", "Yellow");
		var fifthColor = new BlockColor(5, "ff851b", "Orange");
		var sixthColor = new BlockColor(6, "2ecc40", "Lime Green");
		var seventhColor = new BlockColor(7, "7fdbff", "Aqua");
		var eightColor = new BlockColor(8, "cf1020", "Lava");
		var ninethColor = new BlockColor(9, "800080", "Patriarch");
		var tenColor = new BlockColor(10, "01796f", "Pine Green");
		var elevenColor = new BlockColor(11, "fc89ac", "Tickle Me Pink");
		var twelveColor = new BlockColor(12, "536878", "Dark Electric Blue");
		var thirteenColor = new BlockColor(13, "f4c430", "Saffron");
		var fourteenColor = new BlockColor(14, "66424d", "Tuscan Red");
		var fifteenColor = new BlockColor(15, "738678", "Xanadu");
		var sixteenColor = new BlockColor(16, "933d41", "Smokey Topaz");
		var seventeenColor = new BlockColor(17, "002fa7", "International Klein Blue");
		var eighteenColor = new BlockColor(18, "8878c3", "Ube");
		var nineteenColor = new BlockColor(19, "b78727", "University of California Gold");
		var twentyColor = new BlockColor(20, "ef3038", "Deep Carmine Pink");
		var twentyOneColor = new BlockColor(21, "00563f", "Sacramento State Green");
		var twentyTwoColor = new BlockColor(22, "ffba00", "Selective Yellow");
		var twentyThreeColor = new BlockColor(23, "21abcd", "Ball Blue");
		var twentyFourColor = new BlockColor(24, "ff9966", "Atomic Tangerine");
		var twentyFiveColor = new BlockColor(25, "4b0082", "Indigo");
		var twentySixColor = new BlockColor(26, "bb3385", "Medium Red Violet");
		var twentySevenColor = new BlockColor(27, "0bda51", "Malachite");
		var twentyEigthColor = new BlockColor(28, "afeeee", "Pale Blue");
		var twentyNineColor = new BlockColor(29, "e25822", "Flame");
		var thirtyColor = new BlockColor(30, "6082b6", "Glaucous");
		var thirtyFirstColor = new BlockColor(31, "ccff00", "Electric Lime");
		var thirtySecondColor = new BlockColor(32, "702963", "Byzantium");
		var thirtyThirdColor = new BlockColor(33, "fdbcb4", "Melon");
		var thirtyFourthColor = new BlockColor(34, "1c39bb", "Persian Blue");
		var thirtyFifthColor = new BlockColor(35, "50c878", "Emerald");
		var thirtySixthColor = new BlockColor(36, "b06500", "Ginger");
		var thirtyEigthColor = new BlockColor(37, "536872", "Cadet");
		var thirtyNineColor = new BlockColor(38, "e4d00a", "Citrine");
		var fourtyColor = new BlockColor(39, "00ffff", "Cyan");
		var fourtyFirstColor = new BlockColor(40, "560319", "Dark Scarlet");
		var fourtySecondColor = new BlockColor(41, "ff77ff", "Fuchsia Pink");
		var fourtyThirdColor = new BlockColor(42, "e49b0f", "Gamboge");
		var fourtyFourthColor = new BlockColor(43, "9370db", "Medium Purple");
		var fourtyFifthColor = new BlockColor(44, "30ba8f", "Mountain Meadow");
		var fourtySixthColor = new BlockColor(45, "ff6e4a", "Outrageous Orange");
		var fourtySeventhColor = new BlockColor(46, "006600", "Pakistan Green");
		var fourtyEigthColor = new BlockColor(47, "003399", "Smalt");
		var fourtyNineColor = new BlockColor(48, "0fc0fc", "Spiro Disco Ball");
		var fiftyColor = new BlockColor(49, "ff1493", "Deep Pink");
		var fiftyFirstColor = new BlockColor(50, "fff600", "Cadmium Yellow");
		var fiftySecondColor = new BlockColor(51, "e6e200", "Azure");
		var fiftyThirdColor = new BlockColor(52, "ccccff", "Azure");
		var fiftyFourthColor = new BlockColor(53, "8b4513", "Azure");
		var fiftyFifthColor = new BlockColor(54, "36454f", "Azure");
		var fiftySixthColor = new BlockColor(55, "3fff00", "Azure");
		var fiftySeventhColor = new BlockColor(56, "c90016", "Azure");
		var fiftyEigthColor = new BlockColor(57, "cfb53b", "Azure");
		var fiftyNineColor = new BlockColor(58, "a4dded", "Azure");
		var sixtyColor = new BlockColor(59, "b784a7", "Azure");
		var sixtyFirstColor = new BlockColor(60, "6b8e23", "Azure");
		var sixtySecondColor = new BlockColor(61, "aec6cf", "Azure");
		var sixtyThirdColor = new BlockColor(62, "ecebbd", "Azure");
		var sixtyFourthColor = new BlockColor(63, "800080", "Azure");
		var sixtyFifthColor = new BlockColor(64, "d68a59", "Azure");
		var sixtySixthColor = new BlockColor(65, "5d8aa8", "Azure");
		var sixtySeventhColor = new BlockColor(66, "00563f", "Azure");
		var sixtyEigthColor = new BlockColor(67, "a81c07", "Azure");
		var sixtyNineColor = new BlockColor(68, "cf71af", "Azure");
		var seventyColor = new BlockColor(69, "708090", "Azure");
		var seventyFirstColor = new BlockColor(70, "ffba00", "Azure");
		var seventySecondColor = new BlockColor(71, "2e8b57", "Azure");
		var seventyThirdColor = new BlockColor(72, "8a795d", "Azure");
		var seventyFourthColor = new BlockColor(73, "0fc0fc", "Azure");
		var seventyFifthColor = new BlockColor(74, "560319", "Azure");
		var seventySixthColor = new BlockColor(75, "86608e", "Azure");
		var seventySevenColor = new BlockColor(76, "ff4f00", "Azure");
		var seventyEigthColor = new BlockColor(77, "00a86b", "Azure");
		var seventyNineColor = new BlockColor(78, "fcf75e", "Azure");
		var eigthyColor = new BlockColor(79, "4b0082", "Azure");
		var eigthyFirstColor = new BlockColor(80, "df73ff", "Azure");
		var eigthySecondColor = new BlockColor(81, "c3b091", "Azure");
		var eigthyThirdColor = new BlockColor(82, "087830", "Azure");
		var eigthyFourthColor = new BlockColor(83, "a50b5e", "Azure");
		var eigthyFifthColor = new BlockColor(84, "6082b6", "Azure");
		var eigthySixthColor = new BlockColor(85, "ffd700", "Azure");
		var eigthySeventhColor = new BlockColor(86, "bf00ff", "Azure");
		var eigthyEigthColor = new BlockColor(87, "b22222", "Azure");
		var eigthyNineColor = new BlockColor(88, "7df9ff", "Azure");
		var ninetyColor = new BlockColor(89, "a3c1ad", "Azure");
		var ninetyFirstColor = new BlockColor(90, "a67b5b", "Azure");
		var ninetySecondColor = new BlockColor(91, "002fa7", "Azure");
		var ninetyThirdColor = new BlockColor(92, "e49b0f", "Azure");
		var ninetyFourthColor = new BlockColor(93, "ccff00", "Azure");
		var ninetyFifthColor = new BlockColor(94, "ff00ff", "Azure");
		var ninetySixthColor = new BlockColor(95, "20b2aa", "Azure");
		var ninetyEigthColor = new BlockColor(96, "c04000", "Azure");
		var ninetyNineColor = new BlockColor(97, "18453b", "Azure");
		var hundredColor = new BlockColor(98, "f0e68c", "Azure");
		var hundredOneColor = new BlockColor(99, "534b4f", "Azure");
		var hundredTwoColor = new BlockColor(100, "0f0f0f", "Azure");

		// List all colors
		var list = new List<BlockColor> () {
			firstColor,
			secondColor,
			thirdColor,
			fourthColor,
			fifthColor,
			sixthColor,
			seventhColor,
			eightColor,
			ninethColor,
			tenColor,
			elevenColor,
			twelveColor,
			thirteenColor,
			fourteenColor,
			fifteenColor,
			sixteenColor,
			seventeenColor,
			eighteenColor,
			nineteenColor,
			twentyColor,
			twentyOneColor,
			twentyTwoColor,
			twentyThreeColor,
			twentyFourColor,
			twentyFiveColor,
			twentySixColor,
			twentySevenColor,
			twentyEigthColor,
			twentyNineColor,
			thirtyColor,
			thirtyFirstColor,
			thirtySecondColor,
			thirtyThirdColor,
			thirtyFourthColor,
			thirtyFifthColor,
			thirtySixthColor,
			thirtyEigthColor,
			thirtyNineColor,
			fourtyColor,
			fourtyFirstColor,
			fourtySecondColor,
			fourtyThirdColor,
			fourtyFourthColor,
			fourtyFifthColor,
			fourtySixthColor,
			fourtySeventhColor,
			fourtyEigthColor,
			fourtyNineColor,
			fiftyColor,
			fiftyFirstColor,
            fiftySecondColor,
            fiftyThirdColor,
            fiftyFourthColor,
            fiftyFifthColor,
            fiftySixthColor,
            fiftySeventhColor,
            fiftyEigthColor,
            fiftyNineColor,
            sixtyColor,
            sixtyFirstColor,
            sixtySecondColor,
            sixtyThirdColor,
            sixtyFourthColor,
            sixtyFifthColor,
            sixtySixthColor,
            sixtySeventhColor,
            sixtyEigthColor,
            sixtyNineColor,
            seventyColor,
            seventyFirstColor,
            seventySecondColor,
            seventyThirdColor,
            seventyFourthColor,
            seventyFifthColor,
            seventySixthColor,
            seventySevenColor,
            seventyEigthColor,
            seventyNineColor,
            eigthyColor,
            eigthyFirstColor,
            eigthySecondColor,
            eigthyThirdColor,
            eigthyFourthColor,
            eigthyFifthColor,
            eigthySixthColor,
            eigthySeventhColor,
            eigthyEigthColor,
            eigthyNineColor,
            ninetyColor,
            ninetyFirstColor,
            ninetySecondColor,
            ninetyThirdColor,
            ninetyFourthColor,
            ninetyFifthColor,
            ninetySixthColor,
            ninetyEigthColor,
            ninetyNineColor,
            hundredColor,
            hundredOneColor,
            hundredTwoColor
		};

		// Graceful assignment
		colorsList = list;
	}
	public static string GetRawColorByLevel (int level)
    {
		if (level > 0) {
			// Level 101 maps to index 0 and comes back to the first colour.
			var index = (level - 1) % colorsList.Count;
			return colorsList [index].value;
		}
		// Levels of 0 or below get white.
		return "ffffff";
	}

	public static BlockColor GetBlockColorByLevel (int level) {
		if (level > 0) {
			var index = (level - 1) % colorsList.Count;
			return colorsList[index];
		}
		return null;
	}

    public static Color GetColorByLevel (int level)
    {
        return HexToColor(GetRawColorByLevel(level));
	}
	public static List<Color> GetColorsFromRaw (List<string> valueColors) {
		var colors = new List<Color> ();
		foreach (var value in valueColors) {
			colors.Add (HexToColor (value));
		}
		return colors;
	}

    /// <summary>
    /// Accepts RRGGBB or RRGGBBAA, with an optional "#" or "0x" prefix. Alpha defaults to 255, and
    /// strings shorter than 6 characters throw.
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
