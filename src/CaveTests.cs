using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// BZ 4629 - Debug helpers to test cave code
public class CaveTests :  ScriptableObject
{
    private List<CreaturePin> _pins;
    /// <summary>
    /// These initializers run when the object is created, so DaldedorData and PinAwardStateManager
    /// are resolved then.
    /// </summary>
    private List<Daldedor> _allDaldedor = Singleton<DaldedorData>.Instance.GetAllDaldedor(false);
    private PinAwardStateManager myPinAwardStateManger = Singleton<PinAwardStateManager>.Instance;

    public void UnlockMega (string daldedorName1, string daldedorName2, string daldedorName3)
    {
        string[] daldedornames = new string[]{daldedorName1,daldedorName2,daldedorName3};

        _pins = ( myPinAwardStateManger.GetAllPins().OfType<CreaturePin>()).ToList();
        foreach( CreaturePin cp in _pins)
        {
            foreach (string name in daldedornames)
            {
                // Each pin can match at most one of the three names, so the inner loop stops at
                // the first hit.
                if(cp.Daldedor.Name == name)
                {
                    // These unlocks go through SetAchieved, so they are written to saved state,
                    // not just the session.
                    myPinAwardStateManger.SetAchieved(cp.Daldedor);   
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Unlocks every Daldedor except Groudon and Kyogre
    /// </summary>
    public void UnlockLegendaries()
    {
        _pins = ( myPinAwardStateManger.GetAllPins().OfType<CreaturePin>()).ToList();
        foreach( Daldedor p in _allDaldedor)
        {
            if (p.Name != "Groudon" && p.Name != "Kyogre")
            {
                myPinAwardStateManger.SetAchieved(p);
            }
        }
    }

    /// <summary>
    /// Unlocks all megas
    /// </summary>
    public void UnlockAllMegas()
    {
        // Each call unlocks the three listed creatures by name. Names with no pin are ignored.
        UnlockMega("Treecko","Grovyle","Sceptile" );
        UnlockMega("Torchic","Combusken","Blaziken");
        UnlockMega("Mudkip","Marshtomp","Swampert");
        UnlockMega("Bulbasaur","Ivysaur","Venusaur");
        UnlockMega("Squirtle","Wartortle","Blastoise");
        UnlockMega("Gastly","Haunter","Gengar");
        UnlockMega("Aron","Lairon","Aggron");
        UnlockMega("Beldum","Metang","Metagross");   
    }

    /// <summary>
    /// Unlock ending  BZ 4629
    /// </summary>
    public void UnlockEnding()
    {
        _pins = ( myPinAwardStateManger.GetAllPins().OfType<CreaturePin>()).ToList();
        foreach( Daldedor p in _allDaldedor)
        {
            // Unlocks every creature from GetAllDaldedor(false) and saves each one through
            // StateManager.
            myPinAwardStateManger.SetAchieved(p);
        }
    }
}
