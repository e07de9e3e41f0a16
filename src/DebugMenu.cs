/*
 * Builds a tree of immediate-mode Unity GUI menus. Each node keeps a parent, its children, and a
 * list of buttons and text boxes that subclasses queue up. All drawing shares one cursor, _yPos:
 * ResetPositions puts it back at the top, and then the back/close, element and child-button
 * methods each draw at the cursor and move it down by what they drew. A pressed element button
 * runs its delegate at once, while Back and Close only set flags that callers read through
 * BackPressed and ClosePressed. ResetElements empties the queue and clears those flags so the menu
 * can be queued and drawn again.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugMenu
{
	public enum UIElementType { Button, Box };
	

	/// <summary>
	/// One queued entry: a button holding either a plain or a contextual delegate, or a box holding
	/// only text.
	/// </summary>
	protected class DebugMenuUIElement
	{
		private UIElementType _type;
		private string _elementText;
		private ButtonFunction _buttonFunction;
		private ButtonFunctionContextual _buttonFunctionContextual;

		private GameObject _context;

		public DebugMenuUIElement(string buttonText, ButtonFunction function)
		{
			this._elementText = buttonText;
			this._type = UIElementType.Button;
			// Adding to the still-null delegate field leaves it holding just this function.
			this._buttonFunction += function;
		}	

		public DebugMenuUIElement(string buttonText, ButtonFunctionContextual functionContextual, GameObject context)
		{
			this._elementText = buttonText;
			this._type = UIElementType.Button;
			this._context = context;
			// Only the contextual delegate is set here, and DrawCustom checks it first.
			this._buttonFunctionContextual += functionContextual;
		}	

		public DebugMenuUIElement(string boxText)
		{
			this._elementText = boxText;
			this._type = UIElementType.Box;
		}

		public UIElementType Type { get { return _type; } }
		public string ElementText { get { return _elementText;} }
		public ButtonFunction ButtonFunction { get { return _buttonFunction; } }
		public ButtonFunctionContextual ButtonFunctionContextual { get { return _buttonFunctionContextual; } }

		public GameObject Context { get { return _context; } }
	}


	protected DebugMenu _parent;
	protected List<DebugMenu>	_children;
	protected string _menuName;
	
	protected const float _initialYPos = 0.0f;
	protected const float _initialXPos = 10.0f;
	
	/// <summary>
	/// Vertical draw cursor; it starts at 0, the same as _initialYPos.
	/// </summary>
	protected float _yPos;
	protected float _xPos = _initialXPos;
	
	protected float _width = 300.0f;
	protected float _height = 35.0f;
	
	protected const float _tabbedXPos = 20.0f;

	/// <summary>
	/// Kept equal to _children.Count only through AddChild, and used as the divisor in
	/// DrawChildButtons.
	/// </summary>
	protected int _childrenCount;
	protected int _builtButtons = 0;

	private bool _backPressed = false;
	private bool _closePressed = false;

	/// <summary>
	/// Counts Back and Close buttons drawn since the last ResetElements, so it counts toward
	/// ElementCount and the height split in DrawCustom.
	/// </summary>
	private int _extraButtonCount = 0;

	public delegate void ButtonFunction();
	public delegate void ButtonFunctionContextual(GameObject context);
	
	protected List<DebugMenuUIElement> _UIElements;

	public const float _minButtonHeight = 35.0f;
	private bool _useMinButtonHeight = false;

	public const float _maxButtonHeight = 60.0f;
	private bool _useMaxButtonHeight = false;
	
	public DebugMenu()
	{
		this._menuName = "empty";
		this._parent = null;
		this._children = new List<DebugMenu>();
	}

	public DebugMenu (string p_name)
	{
		this._menuName = p_name;
		this._parent = null;
		this._children = new List<DebugMenu>();
	}
	
	public DebugMenu (string p_name, DebugMenu p_parent)
	{
		this._menuName = p_name;
		this._parent = p_parent;
		// Registers this menu with its parent so the parent's DrawChildButtons lists it; a null
		// parent throws here.
		this._parent.AddChild(this);
		this._children = new List<DebugMenu>();
	}
	
	//pressed variable accessors

	public bool BackPressed { get { return this._backPressed; } }
	public bool ClosePressed { get { return this._closePressed; } }

	public int ElementCount 
	{
		get 
		{
			// Queued elements plus any Back and Close buttons drawn so far.
			if(_UIElements != null)
				return _UIElements.Count + _extraButtonCount;
			else
				return _extraButtonCount;
		}
	}
	
	//adds a back button to the menu
	public void AddBackButton()
	{
		// GUI.Button is true only on the event where it is clicked, but the flag stays set until
		// ResetElements.
		if(GUI.Button (new Rect(_xPos, _yPos, _width, _height), "Back"))
		{
			_backPressed = true;			
		}	
		_yPos += _height;
		_extraButtonCount++;
	}


	public void AddCloseButton()
	{
		if(GUI.Button (new Rect(_xPos, _yPos, _width, _height), "Close Menu"))
		{
			_closePressed = true;			
		}	
		_yPos += _height;
		_extraButtonCount++;
	}
	
	//adds a generic UI button to the menu
	protected void AddButton(string buttonText, ButtonFunction function)
	{
		// Null or empty text, or a null delegate, is rejected with a logged error, and the list is
		// created on first use.
		if(buttonText != null && buttonText != string.Empty && function != null)
		{
			if(_UIElements == null)
				_UIElements = new List<DebugMenuUIElement>();

			DebugMenuUIElement newButton = new DebugMenuUIElement(buttonText, function);
			_UIElements.Add (newButton);
		}
		else
			Debug.LogError("Invalid Parameter when trying to create button");
	}

	protected void AddButtonContextual(string buttonText, ButtonFunctionContextual function, GameObject context)
	{
		if(buttonText != null && buttonText != string.Empty && function != null)
		{
			if(_UIElements == null)
				_UIElements = new List<DebugMenuUIElement>();

			DebugMenuUIElement newButton = new DebugMenuUIElement(buttonText, function, context);
			_UIElements.Add (newButton);
		}
		else
			Debug.LogError("Invliad Parameter when trying to create button");

	}

	protected void AddTextBox(string boxText)
	{
		// Empty or null text is dropped without any log.
		if(boxText != null && boxText != string.Empty)
		{
			if(_UIElements == null)
				_UIElements = new List<DebugMenuUIElement>();
			
			DebugMenuUIElement newBox = new DebugMenuUIElement(boxText);
			_UIElements.Add (newBox);
		}
	}
	public void UseMinButtonHeight()
	{
		// Forces a fixed 35-unit height in DrawCustom until ResetElements clears the flag.
		_useMinButtonHeight = true;
	}

	//overridable Init function for Items that require extra initialize processes
	public virtual void Init(){}
	
	//returns the name of this menu instance
	public string GetName()
	{
		return _menuName;
	}
	
	//adds a child to the menu
	public void AddChild(DebugMenu child)
	{
		_children.Add (child);
		_childrenCount++;
	}
	
	//returns the parent of the menu
	public DebugMenu GetParent()
	{
		return _parent;
	}
	
	//Overridable function to draw the menu's buttons and text boxes
	public virtual void DrawCustom()
	{
		// With nothing queued, nothing is drawn and _yPos stays where it is.
		if(_UIElements != null && _UIElements.Count > 0)
		{

			if(_useMinButtonHeight)
				_height = _minButtonHeight;
			else
			{
				// Integer division splits the screen height over every element. For example, 720 /
				// (10 queued + 2 extra) = 60 hits the cap, while 700 / 12 truncates to 58.
				_height = Screen.height / (_UIElements.Count + _extraButtonCount);
				if(_height >= _maxButtonHeight)
				{
					// Once set, this flag persists until ResetElements, and while it is set every
					// element steps the cursor by 60.
					_useMaxButtonHeight = true;
					_height = _maxButtonHeight;
				}
			}
	
			foreach(DebugMenuUIElement element in _UIElements)
			{
				if(element.Type.Equals(UIElementType.Button))
				{
					// A contextual delegate takes priority over a plain one, and a button with
					// neither shows an error label.
					if(element.ButtonFunctionContextual != null)
					{
						if(GUI.Button(new Rect(_xPos,_yPos,_width,_height), element.ElementText))
						{
							element.ButtonFunctionContextual(element.Context);
						}
					}
					else if(element.ButtonFunction != null)
					{
						if(GUI.Button (new Rect(_xPos,_yPos,_width,_height), element.ElementText))
						{
							element.ButtonFunction();
						}
					}
					else
						GUI.Button(new Rect(_xPos, _yPos,_width,_height), "Error: improperly configured button!");
				
				}
				else if(element.Type == UIElementType.Box)
				{
					GUI.Box (new Rect(_xPos, _yPos, _width, _height), element.ElementText);
				}

				if(!_useMinButtonHeight)
				{
					if(!_useMaxButtonHeight)
						_yPos += _height;
					else
						_yPos += _maxButtonHeight;
				}
				else
					_yPos += _minButtonHeight;
			}
		}
	}

	/// <summary>
	/// Leaves the draw positions alone; ResetPositions resets those separately.
	/// </summary>
	public void ResetElements()
	{
		if(_UIElements != null)
			_UIElements.Clear();

		_useMinButtonHeight = false;
		_useMaxButtonHeight = false;

		_extraButtonCount = 0;
		_backPressed = false;
		_closePressed = false;
	}

	//overridable function to placing custom UI into list of items to draw
	public virtual void SetupCustomUI()
	{}

	//loads in the last draw cicle so that they are drawn last and therefore in front
	public virtual void DrawCustomLate()
	{
	}

	
	//resets the drawing properties
	public void ResetPositions()
	{
		_yPos = _initialYPos;
		_xPos = _initialXPos;
	}
		
	//renders the menu's children as a series of buttons and returns the one pressed
	public DebugMenu DrawChildButtons()
	{
		DebugMenu toReturn = null;
		if(_children != null)
		{
			// Splits the space left below the cursor evenly among the children. For example, a
			// screen 800 high with _yPos at 200 and 3 children gives 200 each. With no children
			// the float division gives no exception and the loop draws nothing.
			float childLayerHeight = Screen.height - _yPos;
			childLayerHeight /= _childrenCount;
			foreach(DebugMenu child in _children)
			{
				
				if(child.GetName () != null)
				{
				// If more than one button reports a press, the last one wins; null means none was
				// pressed.
				if(GUI.Button (new Rect(_xPos, _yPos, _width, childLayerHeight), child.GetName ()))
						toReturn = child;
				
					_yPos += childLayerHeight;
				}
			}
		}

		return toReturn;
	
	}
	
	//Returns the frame that the last button ended
	public float GetYLowerBound()
	{
		// Returns the same cursor value as GetMenuPositionY.
		return _yPos;	
	}

	public float GetXRightBound()
	{
		return (_xPos + _width);
	}

	public float GetWidth()
	{
		return _width;
	}

	public float GetHeight()
	{
		return _height;
	}

	public float GetMenuPositionX()
	{
		return _xPos;
	}

	public float GetMenuPositionY()
	{
		return _yPos;
	}
}
