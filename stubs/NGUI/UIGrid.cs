// Stand-in for NGUI's UIGrid: lays its children in a row, one cell apart.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			float z = child.localPosition.z;
			child.localPosition = new Vector3(cellWidth * i, 0f, z);
		}
	}
}
