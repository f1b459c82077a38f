/*
 * Serializable set of the sprites, the hex colours for empty and obstacle blocks, and the text
 * offsets used for passive and active block states.
 */
using UnityEngine;

[System.Serializable]
public class BlockGraphics {
    public Sprite empty;
    public Sprite preparing;
    public Sprite passive;
    public Sprite active;
    public Sprite obstacle;
    public Sprite rainbow;

    public string empty_block_color = "222222";
    public string obstacle_block_color = "222222";

    public float passive_text_pos = -0.163f;
    public float active_text_pos = 0.45f;
}
