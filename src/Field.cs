/*
 * Builds a grid of XSize by YSize copies of FieldItem when the object wakes, centred on the origin
 * and parented to this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class Field : MonoBehaviour
{
	[Header("X")]
	public int        XSize;
	public float      XItemOffset;
	[Header("Y")]
	public int        YSize;
	public float      YItemOffset;
	
	[Header("Field Item")]
	public	GameObject	FieldItem;
	
	private	Vector3	  scale;
	private Vector3   offset;

    [HideInInspector]
	public List<GameObject> FieldItems = new List<GameObject>();
	
	private List<Vector3> _fieldItemPosition = new List<Vector3>();

	void Awake()
	{
		// Cell pitch is the prefab's BoxCollider size plus the spacing, and offset is half the
		// grid span. With collider width 1, XItemOffset 0.5 and XSize 3, pitch is 1.5, offset is
		// 1.5 and the columns land at -1.5, 0 and 1.5.
		scale = new Vector3(FieldItem.GetComponent<BoxCollider>().size.x + XItemOffset, FieldItem.GetComponent<BoxCollider>().size.y + YItemOffset, FieldItem.GetComponent<BoxCollider>().size.z);
		offset = new Vector3((FieldItem.GetComponent<BoxCollider>().size.x + XItemOffset)*(XSize-1)/2f, (FieldItem.GetComponent<BoxCollider>().size.y + YItemOffset) * (YSize - 1)/2f, 0);

		MakeField ();
	}
	
	void MakeField()
	{
		for (int i = 0; i < XSize; i++)
		{
			for (int j = 0; j < YSize; j++)
			{
				Vector3 itemPosition = new Vector3(i * scale.x - offset.x, j * scale.y - offset.y, 0) ;
				// Positions and FieldItems fill in step, column by column, so the item at column i
				// and row j sits at index i*YSize+j in both lists.
				_fieldItemPosition.Add (itemPosition);

				GameObject item = Instantiate(FieldItem, itemPosition, Quaternion.identity);
				FieldItems.Add(item);

				item.transform.parent = this.gameObject.transform;
			}
		}
	}
}
