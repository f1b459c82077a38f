/*
 * Tracks a single static slide charge, clamped between 0 and the last threshold in CHARGES_LIST.
 * Charge rises through IncreaseCharge and falls by one usage per slide. Its threshold index
 * decides whether sliding is allowed and which colour to show.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlideModel
{
	public static List<float> CHARGES_LIST;
	public static List<string> CHARGES_COLOR;

	public const float CHARGE_USAGE = 16;
	public const float INITIAL_CHARGE = 0;



	public static float chargeValue;

	static SlideModel ()
	{
		// The thresholds are 0, 16, 32 and 48, and the last one is the maximum charge.
		CHARGES_LIST = new List<float> () { 
			INITIAL_CHARGE, 
			CHARGE_USAGE, 
			2 * CHARGE_USAGE, 
			3 * CHARGE_USAGE
		};

		// One colour for each threshold index, so this list must stay the same length as
		// CHARGES_LIST.
		CHARGES_COLOR = new List<string> () {
			"ff003f",
			"d2691e",
			"ffd700",
			"2ECC40"
		};

		chargeValue = INITIAL_CHARGE;
	}
		
	public static void ResetCharge ()
	{
		chargeValue = 0;
	}
	public static void IncreaseCharge (float value)
	{
		var newChargeValue = chargeValue + value;
		// Clamps at 48: a charge of 40 plus 20 becomes 48, not 60.
		if (newChargeValue > GetMaxCharge ()) {
			newChargeValue = GetMaxCharge ();
		}

		chargeValue = newChargeValue;
	}
	public static void UseCharge ()
	{
		// Removes one usage of 16 and floors at 0, so a charge of 10 drops to 0.
		var newChargeValue = chargeValue - CHARGE_USAGE;
		if (newChargeValue < 0) {
			newChargeValue = 0;
		}

		chargeValue = newChargeValue;
	}
	public static bool CanSlide ()
	{
		// A BEGINNER build allows sliding whatever the charge.
		if (GameModel.gameBuild == GameBuild.BEGINNER) {
			return true;
		}
		// Index 1 or more means the charge is at least 16, one full usage.
		if (GetChargeLevelIndex () >= 1) {
			return true;
		}

		return false;
	}
	/// <summary>
	/// Returns the index of the highest threshold at or below the charge. For 20, the first
	/// threshold above it is 32 at index 2, so the result is 1. Exactly 48 takes the early return
	/// of 3.
	/// </summary>
	public static int GetChargeLevelIndex () {
		if (chargeValue == INITIAL_CHARGE) {
			return 0;
		}

		if (chargeValue == CHARGES_LIST [CHARGES_LIST.Count - 1]) {
			return CHARGES_LIST.Count - 1;
		}

		for (int i = 0; i < CHARGES_LIST.Count; i++) {
			if (chargeValue < CHARGES_LIST [i]) {
				return i - 1;
			}
		}

		return 0;
	}
	/// <summary>
	/// The index picks the matching entry in CHARGES_COLOR, so the colour steps at 16, 32 and 48.
	/// </summary>
	public static Color GetChargeColor ()
	{
		return HexToColor (CHARGES_COLOR [GetChargeLevelIndex ()]);
	}
	public static float GetMaxCharge ()
	{
		return CHARGES_LIST [CHARGES_LIST.Count - 1];
	}
	public static Color HexToColor (string hex)
	{
		hex = hex.Replace ("0x", string.Empty);
		hex = hex.Replace ("#", string.Empty);
		byte a = 255;
		byte r = byte.Parse (hex.Substring (0, 2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse (hex.Substring (2, 2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse (hex.Substring (4, 2), System.Globalization.NumberStyles.HexNumber);
		if (hex.Length == 8) {
			a = byte.Parse (hex.Substring (6, 2), System.Globalization.NumberStyles.HexNumber);
		}

		return new Color32 (r, g, b, a);
	}
}
