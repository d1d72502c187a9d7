using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The picture of each reward type (Resources "CNFRewardType").
/// </summary>
public class RewardType : ScriptableObject
{
    [Serializable]
    public class TypeImage
    {
        public string TypeReward;
        public Texture2D Image;
    }

    public List<TypeImage> RewardList = new List<TypeImage>();

    public TypeImage FindReward(string type)
    {
        return RewardList.Find(w => w.TypeReward == type);
    }
}
