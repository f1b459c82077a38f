/*
 * Carries the details of one slide gesture: direction, distance, board position, the input data
 * and the block element it acts on.
 */
using UnityEngine;

public class SlideData {
    public SlideDirection type;
    public float distance;
    public Vector2 boardPos;
    public IUserInputData userData;
    public BlockElementController elementController;
}
