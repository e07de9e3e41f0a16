using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Deals the memory match cards from the card data file. Card art comes from the match bundle,
/// loaded while a match scene is open; each dealt card gets its art a frame later, by callback.
/// </summary>
public class CardManager : Singleton<CardManager>
{
	public delegate void CardLoadedHandler(Card card, int index);

	private const string _cardDataPath = "Data/cards";
	private const string _cardArtPath = "Textures/Cards";
	private const string _seenKey = "MemoryMatchCardsSeen";

	private class CardEntry
	{
		public string Id;
		public string Name;
		public string Chain;
		public int Stage;
		public List<string> EnergyTypes;
	}

	private List<CardEntry> _entries;

	protected CardManager() { }

	/// <summary>
	/// Card art by card id; null while the bundle is not loaded.
	/// </summary>
	public Dictionary<string, Texture2D> matchBundle { get; private set; }

	public bool CardManagerBusy { get; private set; }

	/// <summary>
	/// Records in the saved progress that the player has seen the match cards.
	/// </summary>
	public void MarkSeen()
	{
		Singleton<StateManager>.Instance.SetInt(_seenKey, 1);
	}

	public void LoadMatchAssetBundle()
	{
		CardManagerBusy = true;
		StartCoroutine(LoadBundle());
	}

	private IEnumerator LoadBundle()
	{
		yield return null;
		matchBundle = Resources.LoadAll<Texture2D>(_cardArtPath).ToDictionary(t => t.name);
		CardManagerBusy = false;
	}

	/// <summary>
	/// Cards already dealt keep their art.
	/// </summary>
	public void UnLoadMatchAssetBundle()
	{
		matchBundle = null;
	}

	/// <summary>
	/// pairCount different cards, each twice; a card's copies share its MatchId.
	/// </summary>
	public List<Card> GetRandomPairs(int pairCount, CardLoadedHandler onCardLoaded)
	{
		List<CardEntry> entries = Entries();
		var picks = new List<(CardEntry, int)>();
		foreach (CardEntry e in Pick(entries, pairCount))
		{
			picks.Add((e, entries.IndexOf(e)));
			picks.Add((e, entries.IndexOf(e)));
		}
		return Deal(picks, onCardLoaded);
	}

	/// <summary>
	/// pairCount pairs of different cards sharing their main energy type; the MatchId is the type,
	/// so a type dealt twice makes four cards that match each other.
	/// </summary>
	public List<Card> GetRandomEnergyPairs(int pairCount, CardLoadedHandler onCardLoaded)
	{
		List<CardEntry> left = new List<CardEntry>(Entries());
		List<string> types = left.Select(e => e.EnergyTypes[0]).Distinct().ToList();
		var picks = new List<(CardEntry, int)>();
		for (int i = 0; i < pairCount; i++)
		{
			List<string> pairable = types.Where(t => left.Count(e => e.EnergyTypes[0] == t) >= 2).ToList();
			if (pairable.Count == 0)
			{
				Debug.LogError("[CardManager] Not enough cards for " + pairCount + " energy pairs");
				break;
			}
			string type = pairable[Random.Range(0, pairable.Count)];
			foreach (CardEntry e in Pick(left.Where(c => c.EnergyTypes[0] == type).ToList(), 2))
			{
				left.Remove(e);
				picks.Add((e, types.IndexOf(type)));
			}
		}
		return Deal(picks, onCardLoaded);
	}

	/// <summary>
	/// chainCount different evolution chains, chainLength consecutive stages of each; a chain's
	/// cards share its MatchId.
	/// </summary>
	public List<Card> GetRandomEvolutionChains(int chainCount, int chainLength, CardLoadedHandler onCardLoaded)
	{
		List<List<CardEntry>> chains = Entries().GroupBy(e => e.Chain).Select(g => g.OrderBy(e => e.Stage).ToList()).Where(c => c.Count >= chainLength).ToList();
		var picks = new List<(CardEntry, int)>();
		foreach (List<CardEntry> chain in Pick(chains, chainCount))
		{
			int start = Random.Range(0, chain.Count - chainLength + 1);
			for (int i = start; i < start + chainLength; i++)
			{
				picks.Add((chain[i], chains.IndexOf(chain)));
			}
		}
		return Deal(picks, onCardLoaded);
	}

	private List<CardEntry> Entries()
	{
		if (_entries == null)
		{
			TextAsset file = Resources.Load<TextAsset>(_cardDataPath);
			if (file == null)
			{
				throw new UnityException("Unable to read card data file");
			}
			_entries = JSON.Parse(file.text)["cards"].Childs.Select(c => new CardEntry
			{
				Id = c["id"], Name = c["name"], Chain = c["chain"], Stage = c["stage"].AsInt,
				EnergyTypes = c["energy"].Childs.Select(t => (string)t).ToList(),
			}).ToList();
		}
		return _entries;
	}

	/// <summary>
	/// count different items in random order (fewer when the list is short).
	/// </summary>
	private static List<T> Pick<T>(List<T> items, int count)
	{
		List<T> shuffled = new List<T>(items);
		for (int i = shuffled.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T swap = shuffled[i];
			shuffled[i] = shuffled[j];
			shuffled[j] = swap;
		}
		return shuffled.Take(count).ToList();
	}

	private List<Card> Deal(List<(CardEntry entry, int matchId)> picks, CardLoadedHandler onCardLoaded)
	{
		picks = Pick(picks, picks.Count);
		List<Card> cards = picks.Select(p => new Card { Name = p.entry.Name, MatchId = p.matchId, EnergyTypes = new List<string>(p.entry.EnergyTypes) }).ToList();
		StartCoroutine(LoadCardArt(cards, picks.Select(p => p.entry.Id).ToList(), onCardLoaded));
		return cards;
	}

	private IEnumerator LoadCardArt(List<Card> cards, List<string> ids, CardLoadedHandler onCardLoaded)
	{
		yield return null;
		for (int i = 0; i < cards.Count; i++)
		{
			Texture2D art;
			if (matchBundle == null || !matchBundle.TryGetValue(ids[i], out art))
			{
				Debug.LogError("[CardManager] No art for card " + ids[i]);
				continue;
			}
			cards[i].CardImage = art;
			onCardLoaded(cards[i], i);
		}
	}
}
