/*
 * A pooled effect that shakes its rotation endlessly after Play. It returns itself to the pool
 * once the spline controller's position is more than 6 units from the position given to Play. Play
 * kills any earlier shake before starting a new one, so repeated calls do not stack tweens.
 */
using DG.Tweening;
using MMO.Framework;
using UnityEngine;

public class LevelStackRunSnowItem : MonoBehaviour
{
    private Tweener tb1, tb2;
    private float timer;
    private float position;

    public void Play(float position)
    {
        if (tb1 != null)
        {
            DOTween.Kill(tb1.id, false);
            tb1 = null;
        }
        if (tb2 != null)
        {
            DOTween.Kill(tb2.id, false);
            tb2 = null;
        }
        this.position = position;
        tb1 = transform.DOShakeRotation(10, 90, 10, 90).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear).SetId(gameObject);
        timer = Time.time;
    }

    public void Stop()
    {
        if (tb1 != null)
        {
            DOTween.Kill(tb1.id, false);
            tb1 = null;
        }

        if (tb2 != null)
        {
            DOTween.Kill(tb2.id, false);
            tb2 = null;
        }
    }

    private void Update()
    {
        if (Mathf.Abs(position - LevelStackRun.splineController.Position) > 6)
        {
            Stop();
            GTResourceManager.Instance.ReleaseInstantiateGameObject(gameObject);
            timer = -1;
        }
    }
}
