using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Dictionary of masked values (WorseInt counts by object id in battle). Converting a Dictionary
/// copies its entries, so changes to the copy leave the source alone.
/// </summary>
public class WorseDictionary<K, V> : IEnumerable<KeyValuePair<K, V>>
{
	private Dictionary<K, V> mDict;

	public WorseDictionary()
	{
		mDict = new Dictionary<K, V>();
	}

	public WorseDictionary(IDictionary<K, V> source)
	{
		mDict = new Dictionary<K, V>(source);
	}

	public static explicit operator WorseDictionary<K, V>(Dictionary<K, V> source)
	{
		if (source == null)
		{
			return null;
		}
		return new WorseDictionary<K, V>(source);
	}

	public V this[K key]
	{
		get { return mDict[key]; }
		set { mDict[key] = value; }
	}

	public void Add(K key, V value)
	{
		mDict.Add(key, value);
	}

	public void Clear()
	{
		mDict.Clear();
	}

	public bool ContainsKey(K key)
	{
		return mDict.ContainsKey(key);
	}

	public bool TryGetValue(K key, out V value)
	{
		return mDict.TryGetValue(key, out value);
	}

	public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
	{
		return mDict.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return mDict.GetEnumerator();
	}
}
