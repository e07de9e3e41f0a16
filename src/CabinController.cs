using UnityEngine;

/// <summary>
/// Runs the counselor's cabin: its buttons open the pin book and the photo book, each made anew from
/// its prefab, and lead to the card scanner. The cabin's buttons hide while a book is open.
/// </summary>
public class CabinController : MonoBehaviour
{
	public GameObject CabinButtons;
	public Pinbook PinbookPrefab;
	public Photobook PhotobookPrefab;

	public void OpenPinbook()
	{
		CabinButtons.SetActive(false);
		Instantiate(PinbookPrefab, transform).OnPinbookClose += ShowButtons;
	}

	public void OpenPhotobook()
	{
		CabinButtons.SetActive(false);
		Instantiate(PhotobookPrefab, transform).OnPBClose += ShowButtons;
	}

	public void OpenCardScanner()
	{
		Singleton<SceneTransitionController>.Instance.LoadLevel("CardScanner");
	}

	private void ShowButtons()
	{
		CabinButtons.SetActive(true);
	}
}
