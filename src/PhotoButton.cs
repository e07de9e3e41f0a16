/*
 * Holds a Photo and its texture, set through the inspector.
 */
using UnityEngine;
using Prime31;

public class PhotoButton : MonoBehaviour
{
	public Photo Photo;
	
	public Texture2D PhotoTexture;
}
