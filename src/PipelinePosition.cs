/*
 * Two positions, LEFT and TOP; LEFT is zero and so the default.
 */
using UnityEngine;

public enum PipelinePosition
{
	LEFT,
	TOP
}
