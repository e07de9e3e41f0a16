/*
 * Keeps a string-keyed dictionary of values in memory for the life of this singleton, with nothing
 * written to disk. Ints and bools are stored as text, and the getters parse them back, falling
 * back to defaults for missing keys.
 */
using System;
using System.Collections.Generic;


public class SessionStateManager : Singleton<SessionStateManager>
{
    private Dictionary<string, string> _state;

    protected SessionStateManager()
    {
		_state = new Dictionary<string, string>();
    }

    public void SetString(string key, string value)
    {
		if( _state.ContainsKey( key ) )
		{
			_state[key] = value;
		}
		else
		{
			_state.Add(key, value);
		}
    }

    /// <summary>
    /// Although named for ints, this takes a float and stores its ToString text. GetFloat reads it
    /// back.
    /// </summary>
    public void SetInt(string key, float value)
    {
		if( _state.ContainsKey( key ) )
		{
			_state[key] = value.ToString();
		}
		else
		{
			_state.Add(key, value.ToString());
		}
    }

    public void SetBool(string key, bool value)
    {
		if( _state.ContainsKey( key ) )
		{
			_state[key] = value? "true" : "false";
		}
		else
		{
			_state.Add(key, value? "true" : "false");
		}
    }

    public string GetString(string key)
    {
        if(!_state.ContainsKey(key))
            return null;
        else
			return _state[key];
    }

    public float GetFloat(string key)
    {
        if(!_state.ContainsKey(key))
            return float.NaN;
		else
		{	
			float result = float.NaN;

			// TryParse sets result to 0 when parsing fails, so unparsable text returns 0. Only a
			// missing key returns NaN.
			if( float.TryParse(_state[key], out result))
			{
				return result;
			}
			return result;
		}
    }

    public bool GetBool(string key)
    {
        if(!_state.ContainsKey(key))
            return false;
		else
		{
			// Only the exact lowercase text "true" reads as true.
			return _state[key].Equals("true")? true : false;
		}
    }

    public bool SceneTutorialActivated
    {
        get{ return GetBool("__sceneTutorialActivated");}
        set{ SetBool("__sceneTutorialActivated", value);}
    }

}
