using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place on a stage where a creature or a decoy can hide. Spots are listed while enabled, so
/// only the spots of the stage that is switched on take part.
/// </summary>
public class HidingSpot : MonoBehaviour
{
    private static readonly List<HidingSpot> _allHidingSpots = new List<HidingSpot>();

    public static IList<HidingSpot> AllHidingSpots
    {
        get { return _allHidingSpots; }
    }

    void OnEnable()
    {
        if (!_allHidingSpots.Contains(this))
        {
            _allHidingSpots.Add(this);
        }
    }

    void OnDisable()
    {
        _allHidingSpots.Remove(this);
    }

    /// <summary>
    /// Turns every spot toward the view point, so what is parented to a spot faces the player.
    /// </summary>
    public static void SetupHidingPositions(Vector3 viewPoint)
    {
        foreach (HidingSpot spot in _allHidingSpots)
        {
            Vector3 away = spot.transform.position - viewPoint;
            away.y = 0f;
            if (away != Vector3.zero)
            {
                spot.transform.rotation = Quaternion.LookRotation(away);
            }
        }
    }

    /// <summary>
    /// Puts the spots in a random order, so the objects land in different spots every session.
    /// </summary>
    public static void ShuffleHidingSpots()
    {
        for (int i = _allHidingSpots.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            HidingSpot spot = _allHidingSpots[i];
            _allHidingSpots[i] = _allHidingSpots[j];
            _allHidingSpots[j] = spot;
        }
    }
}
