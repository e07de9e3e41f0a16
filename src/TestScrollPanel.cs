/*
 * Fills an NGUI scroll panel with five copies of a prefab on start, each placed 148 units further
 * along local x than the last. The scroll view's position is reset before and after the copies are
 * added.
 */
using UnityEngine;


public class TestScrollPanel : MonoBehaviour
{

	public GameObject DaldedorNGUIPrefab;
	public GameObject scrollPanel;
	private UIScrollView _uiScrollView;
	private float _prefabWidth = 148f;

	// Use this for initialization
	void Start ()
	{
		_uiScrollView = scrollPanel.GetComponent<UIScrollView> ();
		_uiScrollView.ResetPosition ();
		createButton ();
		_uiScrollView.ResetPosition ();
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	void createButton ()
	{
		GameObject button;

		for (int i = 0; i<5; i++) {
			button = NGUITools.AddChild (scrollPanel, DaldedorNGUIPrefab);

			Vector3 gridPos = button.transform.localPosition;
			Debug.Log (gridPos);
		
			// Index 3 shifts x by 444 from where the copy was created.
			gridPos.x = gridPos.x + (_prefabWidth * i);
			button.transform.localPosition = gridPos;

			Debug.Log (gridPos);
			Debug.Log (button.transform.localPosition);
			Debug.Log ("----");
		}

	}
}
