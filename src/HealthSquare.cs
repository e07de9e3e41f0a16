/*
 * Hides the health image when HealthOff is called.
 */
using UnityEngine;

public class HealthSquare : MonoBehaviour {

    public GameObject HealthOnImage;

    public void HealthOff()
    {
        HealthOnImage.SetActive(false);
    }

}
