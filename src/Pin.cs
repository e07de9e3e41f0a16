using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// A pin starts neither achieved nor optional; subclasses supply the display name and image path.
/// </summary>
public abstract class Pin {
	private string _Id;
	private bool _Achieved = false;
	private bool _IsOptional = false;
	public abstract string Name { get; }

	public string Id {
		set { this._Id = value; }
		get { return this._Id; }
	}

	public bool Achieved {
		set { this._Achieved = value; }
		get { return this._Achieved; }
	}

	public abstract string GetTexturePath();

	public bool IsOptional {
		set { _IsOptional = value; }
		get { return this._IsOptional; }
	}
}

public class CreaturePin : Pin {
	private Daldedor _Daldedor;

	public CreaturePin(Daldedor p) {
		this._Daldedor = p;
		// The Id is a hash of the creature name, the same in every run, so two creatures with equal
		// names share an Id.
		int hash = 0;
		foreach (char c in this.Daldedor.Name) hash = unchecked(hash * 31 + c);
		this.Id = hash.ToString();
	}

	public Daldedor Daldedor {
		get { return this._Daldedor; }
	}

	/// <summary>
	/// Looked up on every read, so the name follows the current language.
	/// </summary>
	public override string Name {
		get { return Singleton<LocalizationManager>.Instance.GetStringForKey( 
				this.Daldedor.NameLocalizationKey); }
	}

	public override string GetTexturePath() {
		return this.Daldedor.TexturePathForType( Daldedor.TextureType.Pin );
	}
}
