/*
 * Bundles an id, an enabled flag, an InputMethod callback and a target GameObject; enabled
 * defaults to false.
 */
using UnityEngine;

public struct UserInputListener
{
	public int id;
	public bool enabled;
	public InputMethod method;
	public GameObject target;
}
