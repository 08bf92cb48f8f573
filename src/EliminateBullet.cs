using UnityEngine;
using DG.Tweening;

/// <summary>
/// Pooled bullet fired by an eliminated block in stage mode: it flies to the monster, hits it,
/// and goes back to ObjectPool under the name it was taken with.
/// </summary>
public class EliminateBullet : MonoBehaviour
{
    public float flyTime = 0.4f;

    public void Init(Vector3 localPos, Quaternion rotation, Vector3 scale, Transform parent, Vector3 targetPos, float delay)
    {
        transform.SetParent(parent);
        transform.localPosition = localPos;
        transform.localRotation = rotation;
        transform.localScale = scale;

        transform.DOMove(targetPos, flyTime).SetDelay(delay).SetEase(Ease.Linear).OnComplete(() =>
            {
                // The hit effect is placed in the board's space, where this bullet flies.
                Monster monster = Logic.Instance.GetMonster();
                if (monster != null)
                {
                    monster.Attacked(transform.localPosition);
                }
                ixteria.ObjectPool.GetInstance().Store(gameObject, gameObject.name);
            });
    }
}
