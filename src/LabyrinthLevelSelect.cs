/*
 * Shows a level-select panel with one button per board layout and reports the chosen index through
 * LevelButtonClicked. Awake pushes the panel one width aside, builds the buttons and allows
 * opening after 5.6 seconds; opening and closing slide the panel two widths left or right.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using WelreVik;
using UnityEngine.EventSystems;

public class LabyrinthLevelSelect : MonoBehaviour {
	
	public GameObject TestButton;
	public GameObject ButtonPanel;
	public GameObject ButtonHolder;
	public GameObject OpenButton;
	public Text CurrentLevel;
	
	public delegate void OnLevelButtonClicked( int index );
	public event OnLevelButtonClicked LevelButtonClicked;
	
	private bool _enabled;
	private List<BoardLayout> _boardLayouts = new List<BoardLayout>();
	private List<GameObject> _levelButtons = new List<GameObject>();
	
	#region MONOBEHAVIOUR

	void Awake ()
	{
		RectTransform rt = ButtonPanel.GetComponent<RectTransform>();
		// Moves the panel right by its own width before it is activated.
		rt.localPosition = new Vector3( rt.localPosition.x + rt.rect.width, rt.localPosition.y, rt.localPosition.z );
		ButtonPanel.SetActive( true );
		
		LoadLevels();

		// Until this fires, OpenLevelSelect does nothing; CloseLevelSelect is not gated.
		Invoke( "EnableLevelSelect", 5.6f );
	}
	
	private void EnableLevelSelect()
	{
		_enabled = true;
	}
	
	void Update ()
	{

	}

	#endregion
	
	
	
	
	
	#region BUTTONS

	void LoadLevels()
	{
		_boardLayouts = LabyrinthData.Instance.GetAllBoardLayouts();
		
		for ( int i = 0; i < _boardLayouts.Count; i++ )
		{
			var button = Instantiate( TestButton );
			button.GetComponentInChildren<Text>().text = _boardLayouts[i].LevelName;
			button.GetComponent<Button>().onClick.AddListener( LevelButtonWasClicked );
			_levelButtons.Add( button );
			
			button.transform.SetParent( ButtonHolder.transform, false );
		}
	}
	
	/// <summary>
	/// Finds the clicked button by comparing the event system's selected object with the stored
	/// buttons; if none matches, index 0 is sent. Invoke throws NullReferenceException when no
	/// handler is subscribed.
	/// </summary>
	public void LevelButtonWasClicked()
	{
		var index = 0;
		var levelButton = EventSystem.current.currentSelectedGameObject;
		
		for ( int i = 0; i < _levelButtons.Count; i++ )
		{
			if ( _levelButtons[i] == levelButton )
			{
				index = i;
				CurrentLevel.text = "CurrentLevel: " + _levelButtons[i].GetComponentInChildren<Text>().text;
				break;
			}
		}
		
		LevelButtonClicked.Invoke(index);
		
		CloseLevelSelect();
	}

	public void UpdateLevelText( string levelString )
	{
		CurrentLevel.text = "CurrentLevel: " + levelString;
	}

	#endregion
	
	
	
	#region MOVEMENT
	
	public void OpenLevelSelect()
	{
		if ( _enabled == true )
		{
			OpenButton.SetActive( false );
			
			var rt = ButtonPanel.GetComponent<RectTransform>();
			iTween.MoveTo(ButtonPanel.gameObject, iTween.Hash("position", new Vector3( rt.localPosition.x - ( rt.rect.width * 2 ), rt.localPosition.y, rt.localPosition.z ) , "time", 0.3f, "islocal", true ) );
		}
	}
	
	public void CloseLevelSelect()
	{
		OpenButton.SetActive( true );
		
		var rt = ButtonPanel.GetComponent<RectTransform>();
		iTween.MoveTo(ButtonPanel.gameObject, iTween.Hash("position", new Vector3( rt.localPosition.x + ( rt.rect.width * 2 ), rt.localPosition.y, rt.localPosition.z ) , "time", 0.3f, "islocal", true ) );
	}
	
	#endregion
}
