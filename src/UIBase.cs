using DG.Tweening;
using UnityEngine;

/// <summary>
/// A page that hides itself: it shrinks away, then deactivates and gets its size back for the next
/// time it opens.
/// </summary>
public class UIBase : MonoBehaviour
{
    public void TweenOutAllElements()
    {
        transform.DOScale(Vector3.zero, 0.25f).OnComplete(Hide);
    }

    void Hide()
    {
        gameObject.SetActive(false);
        transform.localScale = Vector3.one;
    }
}
