/*
 * The root menu, named "Main", with no parent and an empty child list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainDebugMenu : DebugMenu
{
	public MainDebugMenu()
	{
		this._menuName = "Main";
		this._parent = null;
		this._children = new List<DebugMenu>();
	}
}
