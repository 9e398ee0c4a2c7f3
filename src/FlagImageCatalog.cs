/*
 * Singleton that indexes the Flags sprites by sprite name on enable. Flag returns the matching
 * sprite or DefaultIcon; a later duplicate name replaces the earlier one.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlagImageCatalog : SingletonBehaviour<FlagImageCatalog>
{
	public Sprite DefaultIcon;
	public List<Sprite> Flags;

	private Dictionary<string, Sprite> m_flags;

	private void OnEnable()
	{
		m_flags = new Dictionary<string, Sprite>();

		foreach (Sprite flag in Flags)
		{
			m_flags[flag.name] = flag;
		}
	}

	public Sprite Flag(string name)
	{
		Sprite flag;
		if (m_flags.TryGetValue(name, out flag))
		{
			return flag;
		}
		else
		{
			return DefaultIcon;
		}
	}
}
