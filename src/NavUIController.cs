using System;
using UnityEngine;

/// <summary>
/// The navigation bar's home button. While a game asks for it (SetRequireModalBool(true)), leaving
/// first shows an exit confirmation pop-up; otherwise home goes straight back to the island.
/// </summary>
public class NavUIController : Singleton<NavUIController>
{
	private bool _requireModal;

	protected NavUIController() { }

	public event EventHandler PopUpShown;

	public bool PopUpVisible { get; private set; }

	public void SetRequireModalBool(bool requireModal)
	{
		_requireModal = requireModal;
	}

	public void OnHomeButtonClicked()
	{
		Singleton<AudioManager>.Instance.PlaySFX("activities_genericBtnPress");
		if (_requireModal)
		{
			PopUpVisible = true;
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

	public void OnExitConfirmClicked()
	{
		Singleton<AudioManager>.Instance.PlaySFX("global_modal_confirm");
		GoHome();
	}

	public void OnExitDeclineClicked()
	{
		PopUpVisible = false;
	}

	/// <summary>
	/// The run is abandoned, so its results are cleared before the island loads.
	/// </summary>
	private void GoHome()
	{
		PopUpVisible = false;
		_requireModal = false;
		Singleton<SceneStateManager>.Instance.ResetState();
		Singleton<SceneTransitionController>.Instance.LoadLevel("Island");
	}
}
