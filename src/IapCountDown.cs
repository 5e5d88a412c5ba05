/*
 * Empty singleton MonoBehaviour with no fields or methods of its own.
 */
using Evvezo.Utils;
using AudioMusicNode;
using Coffee.UIParticleExtensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class IapCountDown : SingletonMono<IapCountDown>
{
}
