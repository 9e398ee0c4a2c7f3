/*
 * Maps business names to sprites set in the inspector. The map is rebuilt from Icons on each
 * enable, and lookups fall back to DefaultIcon.
 */
using System.Collections.Generic;
using UnityEngine;

public class BusinessIconCatalog : SingletonBehaviour<BusinessIconCatalog>
{
    public Sprite DefaultIcon;
    public List<IconMapping> Icons;

    private Dictionary<string, Sprite> m_businessIcons;

    private void OnEnable()
    {
        m_businessIcons = new Dictionary<string, Sprite>();

        foreach (var icon in Icons)
        {
            // If a name appears twice in Icons, the later entry wins.
            m_businessIcons[icon.Name] = icon.Icon;
        }
    }

    public Sprite BusinessIcon(string name)
    {
        Sprite icon;
        if (m_businessIcons.TryGetValue(name, out icon))
        {
            return icon;
        }
        return DefaultIcon;
    }
}
