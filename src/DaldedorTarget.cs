/*
 * Holds a target's three weight slots, each showing either its weight object's renderer or a
 * background object. Start checks the six serialized slot references and hides all backgrounds.
 * After that, SetWeight switches the slots to match a count from 0 to 3 and stores that count.
 */
using UnityEngine;

public class DaldedorTarget : MonoBehaviour
{
	public float Speed;
	public int  Delay;
	public Vector3 BobAmount;
	public bool BobUp;
	public bool Bobbing;
	public Daldedor Daldedor;
	public int _weight;
	
	public GameObject Rails;
	
	[SerializeField]
	private GameObject _weight1;
	[SerializeField]
	private GameObject _weight2;
	[SerializeField]
	private GameObject _weight3;
	
	[SerializeField]
	private GameObject _weight1Background;
	[SerializeField]
	private GameObject _weight2Background;
	[SerializeField]
	private GameObject _weight3Background;
	
	[SerializeField]
	private Renderer _daldedorRenderQuad;
	
	public Vector3 MoveDirecton;
	
	/// <summary>
	/// Read-only access to the serialized render quad.
	/// </summary>
	public Renderer DaldedorRenderer
	{
		get
		{
			return _daldedorRenderQuad;
		}
	}
	
	/// <summary>
	/// Logs each missing slot reference, then deactivates the three backgrounds. The weight
	/// renderers keep whatever enabled state they had.
	/// </summary>
	private void Start()
	{
		if(_weight1 == null)
		{
			Debug.LogError("[DaldedorTarget] weight1 not set", this);
		}
		if(_weight2 == null)
		{
			Debug.LogError("[DaldedorTarget] weight2 not set", this);
		}
		if(_weight3 == null)
		{
			Debug.LogError("[DaldedorTarget] weight3 not set", this);
		}
		if(_weight1Background == null)
		{
			Debug.LogError("[DaldedorTarget] weight1background not set", this);
		}
		if(_weight2Background == null)
		{
			Debug.LogError("[DaldedorTarget] weight2background not set", this);
		}
		if(_weight3Background == null)
		{
			Debug.LogError("[DaldedorTarget] weight3background not set", this);
		}
		
		_weight1Background.SetActive(false);
		_weight2Background.SetActive(false);
		_weight3Background.SetActive(false);
	}
	
	/// <summary>
	/// Slots fill from the first: each of the first `weight` slots shows its renderer, and every
	/// later slot shows its background instead. For example, weight 1 enables only _weight1's
	/// renderer and activates backgrounds 2 and 3. A value outside 0–3 matches no case, so no slot
	/// changes, but it is still stored.
	/// </summary>
	public void SetWeight(int weight)
	{
		switch(weight)
		{
		case 3:
			_weight1.GetComponent<Renderer>().enabled = true;
			_weight2.GetComponent<Renderer>().enabled = true;
			_weight3.GetComponent<Renderer>().enabled = true;
			
			_weight1Background.SetActive(false);
			_weight2Background.SetActive(false);
			_weight3Background.SetActive(false);
			break;
		case 2:
			_weight1.GetComponent<Renderer>().enabled = true;
			_weight2.GetComponent<Renderer>().enabled = true;
			_weight3.GetComponent<Renderer>().enabled = false;
			
			_weight1Background.SetActive(false);
			_weight2Background.SetActive(false);
			_weight3Background.SetActive(true);
			break;
		case 1:
			_weight1.GetComponent<Renderer>().enabled = true;
			_weight2.GetComponent<Renderer>().enabled = false;
			_weight3.GetComponent<Renderer>().enabled = false;
			
			_weight1Background.SetActive(false);
			_weight2Background.SetActive(true);
			_weight3Background.SetActive(true);
			break;
		case 0:
			_weight1.GetComponent<Renderer>().enabled = false;
			_weight2.GetComponent<Renderer>().enabled = false;
			_weight3.GetComponent<Renderer>().enabled = false;
			
			_weight1Background.SetActive(true);
			_weight2Background.SetActive(true);
			_weight3Background.SetActive(true);
			break;
		}
		
		_weight = weight;
	}
}
