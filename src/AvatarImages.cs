using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sprites that drawn avatars are made of, per part and gender.
/// </summary>
public class AvatarImages : SingletonPersistentBehaviour<AvatarImages>
{
    public enum AvatarPart
    {
        Face,
        Hair,
        Eyebrows,
        Eyes,
        Nose,
        Mouth
    }

    [Serializable]
    public class PartImages
    {
        public AvatarPart Part;
        public List<Sprite> Male = new List<Sprite>();
        public List<Sprite> Female = new List<Sprite>();
    }

    public List<PartImages> Parts = new List<PartImages>();

    /// <summary>
    /// Null when there is no such sprite.
    /// </summary>
    public Sprite GetSprite(bool male, AvatarPart part, int index)
    {
        List<Sprite> sprites = GetSprites(male, part);
        return index >= 0 && index < sprites.Count ? sprites[index] : null;
    }

    /// <summary>
    /// 0 when the part has no sprites.
    /// </summary>
    public int GetRandomPartIndex(bool male, AvatarPart part)
    {
        return UnityEngine.Random.Range(0, GetSprites(male, part).Count);
    }

    private List<Sprite> GetSprites(bool male, AvatarPart part)
    {
        foreach (var images in Parts)
        {
            if (images.Part == part)
            {
                return male ? images.Male : images.Female;
            }
        }
        return new List<Sprite>();
    }
}
