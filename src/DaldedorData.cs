/*
 * Loads a JSON resource once and turns its per-generation sections into fresh lists of Daldedor
 * objects on every request. Awake reads and parses the file into _data, which every query method
 * shares. Each query looks up a section keyed by the lower-cased generation enum name and parses
 * each child with Daldedor.FromJSON. It then filters the combined list by special status or by day
 * or night value. GetDaldedor searches the full list, including special entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using SimpleJSON;

public class DaldedorData : Singleton<DaldedorData> {

    /// <summary>
    /// Lookups use only the names, not the numeric values: ToString().ToLower() turns Generation1
    /// into the key "generation1".
    /// </summary>
    public enum DaldedorGeneration { Generation1 = 2, Generation2 = 4, Generation3 = 6, Generation4 = 8 };
    public enum DaldedorEnvironment { Grass = 1, Water = 2, Cave = 3, Rock = 4 };

    /// <summary>
    /// Null until Awake runs; the query methods index into it, so they depend on Awake having
    /// completed.
    /// </summary>
    private JSONNode _data;
    private const string _daldedorDataFile = "Data/daldedor";

    protected DaldedorData() { }

    private void Awake()
    {
        TextAsset file = Resources.Load<TextAsset>(_daldedorDataFile);

        // A missing file or unparseable content throws instead of leaving the instance with no
        // data.
        if (file == null)
            throw new UnityException("Unable to read daldedor data file");

        _data = JSON.Parse(file.text);

        if (_data == null)
            throw new UnityException("Unable to load daldedor data");
    }

    public List<Daldedor> GetDaldedorForGeneration(DaldedorData.DaldedorGeneration generation)
    {
        JSONNode daldedorDataNode = _data[generation.ToString().ToLower()];

        // A generation with no section in the file gives an empty list rather than an exception.
        if (daldedorDataNode == null)
            return new List<Daldedor>();

        List<Daldedor> daldedors = new List<Daldedor>();
 
        // Every call parses the nodes again, so callers get fresh Daldedor instances each time.
        foreach(JSONNode node in daldedorDataNode.Childs)
        {
            Daldedor daldedor = Daldedor.FromJSON(node);
            daldedors.Add(daldedor);
        }
        
        return daldedors;
    }

    public List<Daldedor> GetAllDaldedor()
    {
        return GetAllDaldedor(false);
    }

    public List<Daldedor> GetAllDaldedor(bool includeSpecial)
    {
        List<Daldedor> daldedors = new List<Daldedor>();
        // Enum.GetValues returns values in ascending numeric order, so results run from
        // Generation1 to Generation4 and keep the file's order within each section.
        foreach(DaldedorGeneration generation in (DaldedorGeneration[])Enum.GetValues(typeof(DaldedorGeneration)))
        {
            JSONNode daldedorDataNode = _data[generation.ToString().ToLower()];

            foreach (JSONNode node in daldedorDataNode.Childs)
            {
                Daldedor daldedor = Daldedor.FromJSON(node);
                daldedors.Add(daldedor);
            }
        }

        // Filtering happens after every entry is parsed, so excluded entries still go through
        // FromJSON.
        if (!includeSpecial)
            daldedors = daldedors.FindAll(obj => !obj.IsSpecial);

        return daldedors;
    }

    public List<Daldedor> GetSpecialDaldedor()
    {
        List<Daldedor> daldedors = new List<Daldedor>();
        foreach (DaldedorGeneration generation in (DaldedorGeneration[])Enum.GetValues(typeof(DaldedorGeneration)))
        {
            JSONNode daldedorDataNode = _data[generation.ToString().ToLower()];

            foreach (JSONNode node in daldedorDataNode.Childs)
            {
                Daldedor daldedor = Daldedor.FromJSON(node);
                daldedors.Add(daldedor);
            }
        }

        // This is the complement of GetAllDaldedor(false); together the two lists cover every
        // entry.
        daldedors = daldedors.FindAll(obj => obj.IsSpecial);

        return daldedors;
    }

    public List<Daldedor> GetDayDaldedor()
    {
        List<Daldedor> daldedors = new List<Daldedor>();
        foreach (DaldedorGeneration generation in (DaldedorGeneration[])Enum.GetValues(typeof(DaldedorGeneration)))
        {
            JSONNode daldedorDataNode = _data[generation.ToString().ToLower()];

            foreach (JSONNode node in daldedorDataNode.Childs)
            {
                Daldedor daldedor = Daldedor.FromJSON(node);
                daldedors.Add(daldedor);
            }
        }

        // Entries marked Both match neither this filter nor the one in GetNightDaldedor, so they
        // appear only in the unfiltered lists.
        daldedors = daldedors.FindAll(obj => obj.DayOrNight == Daldedor.DayOrNightEnum.Day);

        return daldedors;
    }

    public List<Daldedor> GetNightDaldedor()
    {
        List<Daldedor> daldedors = new List<Daldedor>();
        foreach (DaldedorGeneration generation in (DaldedorGeneration[])Enum.GetValues(typeof(DaldedorGeneration)))
        {
            JSONNode daldedorDataNode = _data[generation.ToString().ToLower()];

            foreach (JSONNode node in daldedorDataNode.Childs)
            {
                Daldedor daldedor = Daldedor.FromJSON(node);
                daldedors.Add(daldedor);
            }
        }

        daldedors = daldedors.FindAll(obj => obj.DayOrNight == Daldedor.DayOrNightEnum.Night);

        return daldedors;
    }

    public Daldedor GetDaldedor(string name)
    {
        List<Daldedor> allDaldedor = GetAllDaldedor(true);
        // Matching is case-insensitive and ordinal. When names are duplicated, the first in
        // generation order wins, and no match returns null. Each call parses every section again.
        return allDaldedor.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
    }
}
