using System;
using UnityEngine;

/// <summary>
/// The navigation bar's home button. While a screen asks for it (SetRequireModalBool(true)), home
/// raises PopUpShown instead of leaving; otherwise it goes straight back to the island.
/// </summary>
public class NavUIController : Singleton<NavUIController>
{
	private bool _requireModal;

	protected NavUIController() { }

	public event EventHandler PopUpShown;

	public void SetRequireModalBool(bool requireModal)
	{
		_requireModal = requireModal;
	}

	public void OnHomeButtonClicked()
	{
		Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
		if (_requireModal)
		{
			if (PopUpShown != null)
			{
				PopUpShown(this, EventArgs.Empty);
			}
		}
		else
		{
			GoHome();
		}
	}

	/// <summary>
	/// The run is abandoned, so its results are cleared before the island loads.
	/// </summary>
	private void GoHome()
	{
		_requireModal = false;
		Singleton<SceneStateManager>.Instance.ResetState();
		Singleton<SceneTransitionController>.Instance.LoadLevel("Island");
	}
}
