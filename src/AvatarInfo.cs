/*
 * Holds an avatar's gender, its Facebook flag and one sprite index per face part, and converts
 * them to and from text made of semicolon-separated key:value pairs. The string constructor reads
 * the keys that ToString writes. RandomizeFeatures fills the indexes from the AvatarImages
 * singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarInfo
{
    public bool FacebookProfilePicture;
    public bool Male;

    public int FaceId;
    public int HairId;
    public int EyebrowId;
    public int EyeId;
    public int NoseId;
    public int MouthId;
    public int ClothesId;

    public AvatarInfo()
    {
        FacebookProfilePicture = false;
    }

    public AvatarInfo(string data)
    {
        // For example, "FB:0;Male:1;Face:3" sets the flag false, Male true and FaceId 3. Keys that
        // are absent keep their default of false or 0, and unknown keys are ignored.
        string[] datas = data.Split(';');

        for (int i = 0; i < datas.Length; i++)
        {
            string[] attributes = datas[i].Split(':');
            
            switch (attributes[0])
            {
                case "FB":
                    // Any value other than "0" counts as true, so "FB:2" also turns the flag on.
                    if (attributes[1] == "0") FacebookProfilePicture = false; else FacebookProfilePicture = true;
                    break;
                case "Male":
                    if (attributes[1] == "0") Male = false; else Male = true;
                    break;
                case "Face":
                    // int.Parse throws on a non-numeric value, and a known key with nothing after
                    // ":" throws when index 1 is read.
                    FaceId = int.Parse(attributes[1]);
                    break;
                case "Hair":
                    HairId = int.Parse(attributes[1]);
                    break;
                case "Eyebrows":
                    EyebrowId = int.Parse(attributes[1]);
                    break;
                case "Eyes":
                    EyeId = int.Parse(attributes[1]);
                    break;
                case "Nose":
                    NoseId = int.Parse(attributes[1]);
                    break;
                case "Mouth":
                    MouthId = int.Parse(attributes[1]);
                    break;
            }
        }
    }

    public override string ToString()
    {
        string str = "FB:" + (FacebookProfilePicture ? 1 : 0);
        str += ";Male:" + (Male ? 1 : 0);
        str += ";Face:" + FaceId;
        str += ";Hair:" + HairId;
        str += ";Eyebrows:" + EyebrowId;
        str += ";Eyes:" + EyeId;
        str += ";Nose:" + NoseId;
        str += ";Mouth:" + MouthId;

        return str;
    }

    public void RandomizeFeatures()
    {
        // Range(0,2) with int arguments returns 0 or 1, so each gender comes up half the time.
        // Gender is picked first because every part-index call below takes it as input.
        Male = Random.Range(0,2) == 0 ? true : false;
        FaceId = SingletonPersistentBehaviour<AvatarImages>.Instance.GetRandomPartIndex(Male, AvatarImages.AvatarPart.Face);
        HairId = SingletonPersistentBehaviour<AvatarImages>.Instance.GetRandomPartIndex(Male, AvatarImages.AvatarPart.Hair);
        EyebrowId = SingletonPersistentBehaviour<AvatarImages>.Instance.GetRandomPartIndex(Male, AvatarImages.AvatarPart.Eyebrows);
        EyeId = SingletonPersistentBehaviour<AvatarImages>.Instance.GetRandomPartIndex(Male, AvatarImages.AvatarPart.Eyes);
        NoseId = SingletonPersistentBehaviour<AvatarImages>.Instance.GetRandomPartIndex(Male, AvatarImages.AvatarPart.Nose);
        MouthId = SingletonPersistentBehaviour<AvatarImages>.Instance.GetRandomPartIndex(Male, AvatarImages.AvatarPart.Mouth);
    }
}
