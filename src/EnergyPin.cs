/// <summary>
/// A pin for one energy type; its name is the localized English type name.
/// </summary>
public class EnergyPin : Pin
{
	private const string _texturePath = "Textures/Pins/Energy/";

	public EnergyPin(string id, string englishName)
	{
		this.Id = id;
		this.EnglishName = englishName;
	}

	public string EnglishName { get; private set; }

	public override string Name
	{
		get
		{
			string localized = Singleton<LocalizationManager>.Instance.GetStringForKey(EnglishName);
			return localized != null ? localized : EnglishName;
		}
	}

	public override string GetTexturePath()
	{
		return _texturePath + Id;
	}
}
