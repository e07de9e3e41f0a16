/*
 * Tracks award and pin progress in memory, backed by integer keys in StateManager, and reports it
 * as completion fractions and analytics events. Every public entry point calls LazyInit first,
 * which builds the award list from the awards JSON resource and the pin list from DaldedorData
 * plus a fixed set of energy pins. It then reads each item's stored level or flag. The SetAchieved
 * overloads write the stored key and update the in-memory object together, then send throttled
 * analytics through AnalyticsHelper. The lists are created once and shared by reference with
 * callers of GetAllAwards and GetAllPins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

public class PinAwardStateManager : Singleton<PinAwardStateManager>
{
    protected PinAwardStateManager()
    {
    }
    

    // Data
    private const string _awardStatePrefix = "award_state_";
    private const string _pinStatePrefix = "pin_state_";
    private const string _awardsDataFile = "data/awards";

    /// <summary>
    /// Filled by LoadAwards. Each award's AchievedLevel mirrors the "award_state_" key for its Id.
    /// </summary>
    private List<Award> _awards;
    /// <summary>
    /// Filled by LoadPins: creature pins ordered by Daldedor Id, then the energy pins. Each
    /// Achieved flag mirrors the "pin_state_" key for its Id.
    /// </summary>
    private List<Pin> _pins;

    public float PercentComplete
    {
        get
        {
            LazyInit();

            // Each award counts its level number (0 to 3) toward earned and 3 toward total. Each
            // non-optional pin counts 1 toward each. Example: 2 awards, one at Level2, and 10
            // pins, one optional and five achieved, give 7 / (6 + 10 - 1) = 7/15, about 0.47.
            float earnedCompletion = 0.0f;
            // each award is worth 3 pins
            float totalCompletion = _awards.Count * 3.0f + _pins.Count;

            foreach (Award a in _awards)
            {
                switch (a.AchievedLevel)
                {
                    case Award.AchievementLevel.Level1:
                        earnedCompletion += 1.0f;
                        break;
                    case Award.AchievementLevel.Level2:
                        earnedCompletion += 2.0f;
                        break;
                    case Award.AchievementLevel.Level3:
                        earnedCompletion += 3.0f;
                        break;
                    case Award.AchievementLevel.None:
                    default:
                        //Do nothing
                        break;
                }
            }

            foreach (Pin p in _pins)
            {
                // Optional pins come out of the total and add nothing to earned, even when
                // achieved.
                if (p.IsOptional)
                {
                    totalCompletion--;
                }
                else if (p.Achieved)
                {
                    earnedCompletion += 1.0f;
                }
            }

            return earnedCompletion / totalCompletion;
        }
    }

    /// <summary>
    /// Fraction of non-optional pins achieved, optionally leaving out creature pins whose Daldedor
    /// is legendary. Energy pins always stay in. If no pins remain, the float division is 0/0 and
    /// gives NaN.
    /// </summary>
    public float GetPercentPinsComplete( bool includeLegendary )
    {
        LazyInit();
        List<Pin> pins = _pins.FindAll( obj => !obj.IsOptional);
        
        if ( !includeLegendary )
        {
            pins = pins.FindAll(obj => !(obj is CreaturePin) ||
                            (!((CreaturePin)obj).Daldedor.IsLegendary ));
        }
        
        float earned = 0;
        
        foreach( Pin p in pins )
        {
            if ( p.Achieved )
            {
                earned ++;
            }
        }
        return earned / (float)pins.Count;
    }


    public bool LegendaryEnabled
    {
        // Only a stored value of exactly 1 reads as true. A missing or other value reads as false.
        get { return (Singleton<StateManager>.Instance.GetInt("LegendaryEnabled") == 1) ? true : false; }
        set { Singleton<StateManager>.Instance.SetInt("LegendaryEnabled",  (value ? 1 : 0));}
    }


    // Returns all the awards
    public List<Award> GetAllAwards()
    {
        LazyInit();
        return _awards;
    }

    public Award GetAwardById(int id)
    {
        LazyInit();
        Award awardtoreturn = null;
        foreach(Award award in _awards)
        {
            // Award Ids are strings, so the int is compared in text form: 12 matches the Id "12".
            if(award.Id == id.ToString ())
            {
                awardtoreturn = award;
                break;
            }
        }
        return awardtoreturn;
    }

    public Award GetAwardByReference( string name )
    {
        LazyInit();
        // Awards with no ActivityReferenceName are logged and skipped, and the search goes on.
        // Null is returned when nothing matches.
        foreach( Award award in GetAllAwards() )
        {
            if( award.ActivityReferenceName != null )
            {
                if( award.ActivityReferenceName.Equals(name) )
                {
                    return award;
                }
            }
            else
            {
                Debug.LogError("[PinAwardStateManager] - ActivityReferenceName not set for activity " + award.Id);
            }
        }

        return null;
    }

    // Returns all the pins
    public List<Pin> GetAllPins()
    {
        LazyInit();
        return _pins;
    }

    // Gets all pins sorted by their sort value for the pokedex grid
    public List<Pin> GetAllPinsSorted()
    {
        LazyInit();
        List<Daldedor> allDaldedor = new List<Daldedor>();
        List<Daldedor> allRawDaldedor = Singleton<DaldedorData>.Instance.GetAllDaldedor( true );
        
        // reorder now based on the sorting value
        allDaldedor.AddRange( allRawDaldedor.OrderBy( p => Convert.ToSingle( p.Sort ) ));

        List<Pin> currentPins = new List<Pin>();
        foreach( Daldedor p in allDaldedor )
        {
            // Daldedor with no matching creature pin are left out of the result.
            Pin pin = _pins.OfType<CreaturePin>().FirstOrDefault(obj => (obj.Daldedor.Name == p.Name) );
            if( pin != null )
            {
                currentPins.Add( pin );
            }
        }

        // Energy pins always follow the creature pins, in the order they were declared.
        currentPins.AddRange( _pins.OfType<EnergyPin>().Cast<Pin>() );

        return currentPins;
    }

    public bool AchieveEnergyPin(string name)
    {
        LazyInit();

        // The name match ignores case and runs over all pins, not only energy pins. The first pin
        // with that name is the one marked.
        Pin focusedPin = _pins.Find(a => a.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        if(focusedPin == null )
        {
            return false;
        }
        SetAchieved(focusedPin);
        return true;
    }

	// Returns all the energy pins
	private IList<EnergyPin> GetEnergyPins() 
    {
		// A new array is built on every call. LoadPins is the caller, and it appends these to
		// _pins. The last entry is optional, so it adds nothing to either side of the completion
		// fractions.
		return new EnergyPin[] 
        {
			new EnergyPin("grass",      "Grass"),
            new EnergyPin("fire",       "Fire"), 
			new EnergyPin("water",      "Water"),
			new EnergyPin("lightning",  "Lightning"),
			new EnergyPin("psychic",    "Psychic"),
			new EnergyPin("fighting",   "Fighting"),
			new EnergyPin("darkness",   "Darkness"),
			new EnergyPin("metal",      "Metal"), 
			new EnergyPin("colorless",  "Colorless"),
            new EnergyPin("fairy",      "Fairy"),
            new EnergyPin("dragon",     "Dragon"),
            new EnergyPin ("introplayedpin", "Introplayedpin"){ IsOptional = true}
        };
	}

    public CreaturePin GetPinForDaldedor(Daldedor p)
    {
        LazyInit();
        return _pins.OfType<CreaturePin>().FirstOrDefault(obj => (obj.Daldedor.Name == p.Name) );
    }

    public CreaturePin GetPinByDaldedorId(int id)
    {
        LazyInit();
        return _pins.OfType<CreaturePin>().FirstOrDefault(obj => (obj.Daldedor.Id == id));
    }

    public void SetAchieved(Award a, Award.AchievementLevel level)
    {
        LazyInit();
		// The argument is replaced by the cached award with the same Id, so the level lands on the
		// shared instance that the getters return.
		a = _awards.Find( b => b.Id == a.Id);

        int currentState = Singleton<StateManager>.Instance.GetInt( _awardStatePrefix + a.Id );
        // Levels only go up. Asking for a level at or below the stored one changes nothing, but
        // the call is still passed to TrackAward.
        if ((int) level > currentState)
        {
            Singleton<StateManager>.Instance.SetInt( _awardStatePrefix + a.Id, (int) level );
            a.AchievedLevel = level;
        }

        TrackAward(a, Time.time);
    }
    
    private float _prevTime;
    
    /// <summary>
    /// Sends at most one event per 5 seconds of game time; calls in between are dropped. _prevTime
    /// starts at 0, so nothing is sent until Time.time passes 5. The event text is the award title
    /// and its level name joined by a colon.
    /// </summary>
    private void TrackAward(Award a, float curTime)
    {
        if((_prevTime + 5.0f) < curTime)
        {
            _prevTime = curTime;

            if(a != null && !String.IsNullOrEmpty(a.Title.ToString()))
            {
                if(!String.IsNullOrEmpty(a.AchievedLevel.ToString()))
                {
                    string name = a.Title.ToString();
                    string level = a.AchievedLevel.ToString();

                    Singleton<AnalyticsHelper>.Instance.TrackUserAction(name + ":" + level);
                }
            }
        }
    }
    
    public void SetAchieved(Pin p)
    {
        LazyInit();
		// Pins are matched by Id to reach the cached instance. The stored key is written on every
		// call, but the analytics events fire only on the first transition to achieved.
		p = _pins.Find( a => a.Id == p.Id );

		Singleton<StateManager>.Instance.SetInt( _pinStatePrefix + p.Id, 1 );
        bool newPin = !p.Achieved;
        p.Achieved = true;

        if(newPin)
        {
            Singleton<AnalyticsHelper>.Instance.TrackUserAction("PinAchieved:" + p.Name);
            TrackTotalPins(Time.time);
        }
    }
    
    private float _prevTotalPinTime;
    
    /// <summary>
    /// Uses the same 5-second throttle as TrackAward, with its own timestamp. The count includes
    /// optional pins, so the reported total is the full _pins.Count.
    /// </summary>
    private void TrackTotalPins(float curTime)
    {
        if((_prevTotalPinTime + 5.0f) < curTime)
        {
            float total = 0.0f;
            float totalpins = (float) _pins.Count;
            
            _prevTotalPinTime = curTime;
            
            foreach (Pin p in _pins)
            {
                if (p.Achieved)
                {
                    total ++;
                }
            }
            
            Singleton<AnalyticsHelper>.Instance.TrackUserAction("TotalPinsAchieved:" + total + "/" + totalpins);
        }
    }

    public void SetAchieved(Daldedor daldedor)
    {
        LazyInit();
        // Pins are matched by Daldedor name. Only the first creature pin with that name is marked.
        foreach( CreaturePin p in _pins.OfType<CreaturePin>() )
        {
            if( p.Daldedor.Name == daldedor.Name )
            {
                SetAchieved( p );
                break;
            }
        }
    }

    public List<Daldedor> GetUnlockedSpecialDaldedor()
    {
        LazyInit();

        // Only achieved pins are considered, both for the creatures that have a special form and
        // for the check on whether that form is already held.
        List<Pin> pins = _pins.FindAll( obj => (obj.Achieved == true));

        List<Daldedor> unlockedSpecials = new List<Daldedor>();

        foreach( var p in pins.OfType<CreaturePin>() )
        {
            // A creature is listed when it is achieved, names a SpecialForm, and no achieved
            // creature pin has that form's name. The form must also resolve through DaldedorData,
            // or it is skipped. Two achieved creatures that name the same form each add it, so one
            // form can appear twice.
            if( !string.IsNullOrEmpty( p.Daldedor.SpecialForm ) )
            {
                // see if we have the unlock of this form
                Pin specialform = pins.OfType<CreaturePin>().FirstOrDefault(pin => pin.Daldedor.Name.Equals( p.Daldedor.SpecialForm ) );
                if( specialform == null )
                {
                    // we do not have the special form
                    Daldedor special = Singleton<DaldedorData>.Instance.GetDaldedor( p.Daldedor.SpecialForm );
                    if( special != null )
                    {
                        // add the special to the list
                        unlockedSpecials.Add( special );
                    }
                }
            }
        }

        return unlockedSpecials;
    }

    // Data Initialization
    private bool _IsInit = false;
    private static object _Lock = new object();
    /// <summary>
    /// Uses a double-checked lock. The flag is tested before and after taking the lock, so
    /// concurrent first callers load only once. _IsInit is set only after both loads finish, so if
    /// a load throws, the next call tries again.
    /// </summary>
    private void LazyInit()
    {
        if (_IsInit) return;

        lock (_Lock)
        {
            if (_IsInit) return;

            LoadAwards();
            LoadPins();

            _IsInit = true;
        }
    }

    private void LoadAwards()
    {
        TextAsset awardsDataFile = Resources.Load<TextAsset>(_awardsDataFile);
        // A missing resource or unparsable JSON throws here, before _awards is built, so LazyInit
        // does not mark itself initialised.
        if (awardsDataFile == null) throw new UnityException("Unable to read awards data file");

        JSONNode awardsJson = JSON.Parse(awardsDataFile.text);
        if (awardsJson == null) throw new UnityException("Unable to load awards data");

        _awards = new List<Award>();
        
        foreach (JSONNode award in awardsJson["awards"].Childs)
        {
           _awards.Add( Award.FromJSON(award) );
        }

        foreach (Award a in _awards)
        {
            int awardAchievedLevel = Singleton<StateManager>.Instance.GetInt(_awardStatePrefix + a.Id);
            // A stored value of 0 or below (including a missing key) becomes level 0. Positive
            // values are cast to the enum unchecked.
            a.AchievedLevel = (Award.AchievementLevel)((awardAchievedLevel > 0)?awardAchievedLevel:0);
        }
    }

    public void ResetAwards()
    {
        // Only the in-memory levels are cleared. The stored keys stay, so a later LoadAwards reads
        // them back. LazyInit first, so a first access after this does not load them again.
        LazyInit();
        LoadAwards();
        
        foreach (Award a in _awards)
        {
            a.AchievedLevel = Award.AchievementLevel.None;
        }
    }

    /// <summary>
    /// Rebuilds _pins with new objects each time. Lists handed out earlier keep the old instances.
    /// </summary>
    private void LoadPins()
    {
        List<Daldedor> daldedor = Singleton<DaldedorData>.Instance.GetAllDaldedor( true );
        _pins = new List<Pin>();

        foreach ( var p in daldedor )
        {
            CreaturePin cp = new CreaturePin( p );

            _pins.Add( cp );
        }

        // Only creature pins are sorted, by Daldedor Id. Energy pins are appended afterwards in
        // their declared order.
        _pins.Sort( ComparePins );

        // add on the energy pins;
        _pins.AddRange( GetEnergyPins().Cast<Pin>() );

        foreach ( Pin p in _pins )
        {
            int pinAchieved = Singleton<StateManager>.Instance.GetInt(_pinStatePrefix + p.Id);
            // Any positive stored value counts as achieved.
            p.Achieved = (pinAchieved > 0);
        }
    }

    /// <summary>
    /// Like ResetAwards, this clears only the in-memory flags on a freshly loaded list. The stored
    /// "pin_state_" keys are left unchanged.
    /// </summary>
    public void ResetPins()
    {
        LazyInit();
        LoadPins();
        foreach ( Pin p in _pins )
        {
            p.Achieved = false;
        }
    }

    /// <summary>
    /// Only used to sort the creature-only list in LoadPins, so in practice only the Id comparison
    /// runs.
    /// </summary>
    private int ComparePins(Pin x, Pin y)
    {
        if( (x is CreaturePin) && (y is CreaturePin) )
        {
            // both are creature pins, compare the pokedex ids
            return ((CreaturePin)x).Daldedor.Id.CompareTo ( ((CreaturePin)y).Daldedor.Id );
        }
        if( (x is EnergyPin) && (y is EnergyPin) )
        {
            // both are energy pins, they are equal
            return 0;
        }
        else if( (x is CreaturePin) && (y is EnergyPin) )
        {
            // creature pins sort after energy pins
            return 1;
        }

        // Reached when x is an energy pin and y a creature pin, or when either pin is neither
        // type.
        return -1;
    }
}
