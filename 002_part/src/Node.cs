/*
 * Holds a point, open/closed flags, three scores and a parent link.
 */
using UnityEngine;

public class Node {	
	public Vector3 position;
	public bool closed;
	public bool open;
	public float hValue;
	public float gValue;
	public float fValue;
	public Node parent;
}
