/*
 * Exposes a public, Inspector-assigned array of door transforms.
 */
using UnityEngine;

public class QuizEvolutionGeoHolder : MonoBehaviour
{
	public Transform[] _doors;
}
