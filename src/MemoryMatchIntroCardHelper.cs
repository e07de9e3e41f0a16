using UnityEngine;


public class MemoryMatchIntroCardHelper : MonoBehaviour {

	public Field CardField;
	// Use this for initialization
	void Start () {
		// Stacks every card on the deck position, each 0.01 further toward the camera on z so
		// later cards draw above earlier ones.
		for(int x=0; x<CardField.FieldItems.Count; x++)
		{
			CardField.FieldItems[x].transform.position = new Vector3(DeckPosition.transform.position.x,DeckPosition.transform.position.y,DeckPosition.transform.position.z+x*-0.01f);
		}//eof for
	}//eof function
		
	public GameObject DeckPosition;
}//eof class
