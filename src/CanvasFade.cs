using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CanvasFade : MonoBehaviour
{
    public Image Image;

    public void Fade(float i_Alpha, System.Action i_OnComplete = null)
    {
        this.Image.DOFade(i_Alpha, GameConfiguration.Instance.FadeData.Time).SetUpdate(true).OnComplete(() =>
        {
            if (i_OnComplete != null)
            {
                i_OnComplete();
            }
        });
    }
}
