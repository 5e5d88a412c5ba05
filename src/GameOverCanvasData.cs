using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GameOverCanvasData
{
    [Serializable]
    public class ClaimAnimationData
    {
        //VARIABLES
        public GameObject CoinPrefab; //coin prefab which will be thrown during claim
        public MKRangeValue Delay; //delay between coins
        public MKRangeIntValue Count; //count of coins


        public float DelayToRestart; //delay after animation so player can watch
    }

    public ClaimAnimationData ClaimAnimation;
}
