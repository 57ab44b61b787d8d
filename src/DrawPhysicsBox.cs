using UnityEngine;

/// <summary>
/// Draws a box given as Physics.OverlapBox takes it (centre, half extents, rotation) as its twelve
/// edges with Debug.DrawLine, for gizmos.
/// </summary>
public static class DrawPhysicsBox
{
	public static void Draw(Vector3 center, Vector3 halfExtents, Quaternion rotation, Color color)
	{
		// Bits 1, 2 and 4 of a corner's index pick the +x, +y and +z side.
		Vector3[] corner = new Vector3[8];
		for (int i = 0; i < 8; i++)
		{
			corner[i] = center + rotation * Vector3.Scale(halfExtents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
		}
		// Each edge joins two corners that differ in one bit.
		for (int i = 0; i < 8; i++)
		{
			for (int bit = 1; bit < 8; bit <<= 1)
			{
				if ((i & bit) == 0)
				{
					Debug.DrawLine(corner[i], corner[i | bit], color);
				}
			}
		}
	}
}
