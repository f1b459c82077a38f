/*
 * Six item names; EUPack holds value zero, the default for this enum.
 */
using UnityEngine;

public enum IAPItems
{
	EUPack,
	English,
	French,
	German,
	Spanish,
	Italian
}
