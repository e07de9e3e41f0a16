/*
 * Groups up to two award widgets as one page; Show animates each assigned widget in, Hide animates
 * them out, and empty slots are skipped.
 */
using UnityEngine;

public class RewardsPage : MonoBehaviour
{
	[SerializeField] private AwardWidget _awardWidget1 = null;
	[SerializeField] private AwardWidget _awardWidget2 = null;
	
	public void Show()
	{
		if(_awardWidget1 != null)
		{
			_awardWidget1.AnimIn();
		}
		
		if(_awardWidget2 != null)
		{
			_awardWidget2.AnimIn();
		}
	}
	
	public void Hide()
	{
		if(_awardWidget1 != null)
		{
			_awardWidget1.AnimOut();
		}
		
		if(_awardWidget2 != null)
		{
			_awardWidget2.AnimOut();
		}
	}
}
