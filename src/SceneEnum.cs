/*
 * Names two scenes, MenuScene and GameScene; MenuScene is the default value.
 */
using UnityEngine;

public enum SceneEnum
{
	MenuScene,
	GameScene
}
