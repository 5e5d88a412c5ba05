/*
 * Empty singleton MonoBehaviour with no fields or methods of its own.
 */
using Evvezo.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IapCountDown : SingletonMono<IapCountDown>
{
}
