using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One trading card in the memory game; cards that match share a MatchId.
/// </summary>
public class Card
{
	/// <summary>
	/// Localization key of the card's name.
	/// </summary>
	public string Name;
	public Texture CardImage;
	public int MatchId;
	/// <summary>
	/// English energy type names, e.g. "Grass"; the first is the card's main type.
	/// </summary>
	public List<string> EnergyTypes = new List<string>();
}
