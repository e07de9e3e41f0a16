/*
 * Builds creature records from parsed JSON nodes and derives Unity resource paths for their
 * textures. FromJSON copies fields from one node, splits the caret-joined height and weight values
 * into two parts, picks a texture name and looks up a localized category. It then derives Weakness
 * from Type1 and DayOrNight from the "dayornight" field. The texture path members join the fixed
 * base folder, a resolution or variant folder and the texture name, adding the "_special" suffix
 * whenever IsSpecial holds.
 */
using UnityEngine;
using System;
using SimpleJSON;
using ExtensionMethods;

public class Daldedor
{
    /// <summary>
    /// Day starts at 1, so Night is 2 and Both is 3; no member has the value 0, which is what
    /// default(DayOrNightEnum) gives.
    /// </summary>
    public enum DayOrNightEnum { Day = 1, Night, Both };

    public enum TextureType
    {
        Default,
        Pin,
        Stroke
    };

    /// <summary>
    /// Set only by FromJSON and used as the last segment of every texture path.
    /// </summary>
    private string _textureName;
    private const string _textureBasePath = "Textures/Daldedor";
    private const string _specialDaldedorTextureSuffix = "_special";

    public int Id;
    public string Name;
    public string NameLocalizationKey;
    public string Environment;
    public string Type1;
    public string Type2;
    public string Height1;
    public string Height2;
    public string Weight1;
    public string Weight2;
    public string Category;
    public string CategoryLocalized;
    public string Weakness;
    public string Effective;
    public string[] Evolutions;
    public Daldedor.DayOrNightEnum DayOrNight;
    public string Sort;
    public string SpecialForm;

    /// <summary>
    /// Read only by TexturePath; no member changes it, so that path always uses the 512 folder.
    /// </summary>
    private int _resolution = 512;
    

    public Daldedor() { }

    public static Daldedor FromJSON(JSONNode node)
    {
        Daldedor p = new Daldedor();
        p.Id = node["id"].AsInt;
        p.Name = node["name"];
        p.NameLocalizationKey = p.Name;

        p.Environment = node["environment"];
        p.Type1 = node["type1"];
        p.Type2 = node["type2"];

        // The value holds two parts separated by '^'; for example "a^b" gives Height1 "a" and
        // Height2 "b", and any parts after a second '^' are ignored. Weight below follows the same
        // rule.
        string height = node["height"];
        p.Height1 = height.Split('^')[0];
        p.Height2 = height.Split('^')[1];

        string weight = node["weight"];
        p.Weight1 = weight.Split('^')[0];
        p.Weight2 = weight.Split('^')[1];

        string evolutions = node["evolutions"];
        // Every comma-separated piece is kept as written, including empty ones, so "a,,b" gives
        // three entries.
        p.Evolutions = evolutions.Split(',');
        
        p.Category = node["category"];
        // Absent optional fields such as Effective and SpecialForm become empty strings rather
        // than null.
        p.Effective = node["effective"] != null ? node["effective"] : string.Empty;
        // Without a "textureName" entry, the id is zero-padded to three digits, so id 7 gives
        // "007" and id 25 gives "025"; ids of 1000 or more keep all their digits.
        p._textureName = node["textureName"] == null ? string.Format("{0:D3}", node["id"].AsInt) : (string)node["textureName"];
        // Parsing needs the LocalizationManager singleton to be available.
        p.CategoryLocalized = Singleton<LocalizationManager>.Instance.GetStringForKey(p.Category);
        p.Sort = node["sort"];
        p.SpecialForm = node["specialform"] != null ? node["specialform"] : string.Empty;

        // Runs after Type1 is assigned, because the weakness is derived from it.
        Daldedor.SetWeakness(p);

        p.DayOrNight = Daldedor.SetDayOrNightProperty(node);

        return p;
    }

    private static void SetWeakness(Daldedor p)
    {
        // Only the three listed types set Weakness, and Type2 is not consulted; any other Type1
        // leaves Weakness null.
        switch(p.Type1)
        {
            case "Fire":
                {
                    p.Weakness = "Water";
                    break;
                }
            case "Water":
                {
                    p.Weakness = "Grass";
                    break;
                }
            case "Grass":
                {
                    p.Weakness = "Fire";
                    break;
                }
        }
    }

    private static Daldedor.DayOrNightEnum SetDayOrNightProperty(JSONNode node)
    {
        // Any value other than exactly "Day" or "Night", including a missing field, maps to Both;
        // the match is case-sensitive.
        switch((string)node["dayornight"])
        {
            case "Day": return Daldedor.DayOrNightEnum.Day;
            case "Night": return Daldedor.DayOrNightEnum.Night;
            default: return Daldedor.DayOrNightEnum.Both;
        }
    }
    /// <summary>
    /// Case-sensitive substring match on Name; it decides whether texture paths get the "_special"
    /// suffix and which lists DaldedorData returns.
    /// </summary>
    public bool IsSpecial
    {
        get { return this.Name.Contains("Alolan"); }
    }

    public bool IsLegendary
    {
        // Exact, case-sensitive comparison against two fixed names.
        get { return this.Name.Equals("Lunala") || this.Name.Equals("Solgaleo"); }
    }

    /// <summary>
    /// Always uses the 512 folder, e.g. "Textures/Daldedor/512/007" or
    /// "Textures/Daldedor/512/007_special".
    /// </summary>
    public string TexturePath
    {
        get
        {
            if (!IsSpecial)
                return string.Format("{0}/{1}/{2}", _textureBasePath, _resolution, _textureName);
            else
                return string.Format("{0}/{1}/{2}", _textureBasePath, _resolution, _textureName + _specialDaldedorTextureSuffix);
        }
    }

    public string TexturePathForType(TextureType type)
    {
        return TexturePathForType(type, 512);
    }

    /// <summary>
    /// Pin and Stroke build folder names such as "pins-256" or "stroke-1024" from the resolution
    /// without checking it. Default and any other value fall back to TexturePath, which ignores the
    /// resolution and uses 512.
    /// </summary>
    public string TexturePathForType(TextureType type, int resolution)
    {
        switch(type)
        {
            case TextureType.Pin:
                {
                    if (!IsSpecial)
                        return string.Format("{0}/{1}/{2}", _textureBasePath, "pins-" + resolution, _textureName);
                    else
                        return string.Format("{0}/{1}/{2}", _textureBasePath, "pins-" + resolution, _textureName + _specialDaldedorTextureSuffix);
                }
            case TextureType.Stroke:
                {
                    if (!IsSpecial)
                        return string.Format("{0}/{1}/{2}", _textureBasePath, "stroke-" + resolution, _textureName);
                    else
                        return string.Format("{0}/{1}/{2}", _textureBasePath, "stroke-" + resolution, _textureName + _specialDaldedorTextureSuffix);
                }
            default: return this.TexturePath;
        }
    }

    /// <summary>
    /// Unlike TexturePathForType, this rejects sizes other than 256, 512 or 1024 before building
    /// the path; 1024 for a special entry named "007" gives "Textures/Daldedor/1024/007_special".
    /// </summary>
    public string TexturePathForResolution(int resolution)
    {
        if (resolution != 256 && resolution != 512 && resolution != 1024)
            throw new UnityException("Unsupported Daldedor resolution requested.");

        if (!IsSpecial)
            return string.Format("{0}/{1}/{2}", _textureBasePath, resolution, _textureName);
        else
            return string.Format("{0}/{1}/{2}", _textureBasePath, resolution, _textureName + _specialDaldedorTextureSuffix);
    }
}
