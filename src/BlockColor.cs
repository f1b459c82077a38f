/*
 * Holds one palette entry (a level, a hex colour string and optional names) and turns its hex
 * string into a Unity colour. Callers build entries with one of three constructors and read the
 * colour through GetUnityColor.
 */
using UnityEngine;

public class BlockColor {
	public int level;
	public string value;
	public string fullName;
	public string shortName;
	public BlockColor (int _level, string _value, string _fullName, string _shortName)
    {
		level = _level;
		value = _value;
		fullName = _fullName;
		shortName = _shortName;
	}
	/// <summary>
	/// This overload and the two-argument one leave the name fields they do not take as null.
	/// </summary>
	public BlockColor (int _level, string _value, string _fullName)
    {
		level = _level;
		value = _value;
		fullName = _fullName;
	}
	public BlockColor (int _level, string _value)
    {
		level = _level;
		value = _value;
	}

	public Color GetUnityColor ()
    {
		return HexToColor (value);
	}

    /// <summary>
    /// Removes every "0x" and "#", then reads two hex digits each for red, green and blue; alpha
    /// stays 255 unless exactly eight digits remain. For example, "ff851b" gives (255, 133, 27,
    /// 255). Input shorter than six digits makes Substring throw.
    /// </summary>
    public Color HexToColor(string hex) {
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
