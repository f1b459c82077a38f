/*
 * Global sound switch that any code can read or set; it starts enabled.
 */
using UnityEngine;

public class SoundModel
{
    public static bool soundEnabled = true;
}
