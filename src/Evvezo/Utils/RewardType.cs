/*
 * Reward kinds numbered implicitly from Ruby as 0, so reordering members changes their values.
 */
using UnityEngine;
using Evvezo.Utils;


namespace Evvezo.Utils
{
    public enum RewardType
    {
        Ruby, //Diamond
        Energy,
        Continue, //Continue adventure mode
        MultiplyRewards, //Multiple rewards received after Adventure
        Custom
    }
}
