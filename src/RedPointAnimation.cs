/*
 * Builds a red-dot badge and bounces it on a loop. Awake adds an Image to this object and creates
 * a child "RedPoint" Image, each taking its sprite from the SpriteRenderer of a prefab under
 * Resources. Start loops a DOTween sequence that squashes the child, and OnDestroy removes the
 * child.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

class RedPointAnimation : MonoBehaviour
{
    GameObject aniObj;

    [SerializeField]
    float delay;

    [SerializeField]
    float scaleY;

    void OnDestroy()
    {
        aniObj.SetActive(false);
        Destroy(aniObj);
    }

    void Awake()
    {
        var image = gameObject.AddComponent<Image>();
        image.sprite = Resources.Load<GameObject>("prefabs/ResRef/RedPoint_2").GetComponent<SpriteRenderer>().sprite;
        image.SetNativeSize();

        aniObj = new GameObject("RedPoint");
        aniObj.transform.SetParent(transform);
        aniObj.transform.localPosition = new Vector3(-2.729878f, 1.999908f, 0f);
        aniObj.transform.localScale = new Vector3( 1,1,1);

        var image2 = aniObj.AddComponent<Image>();
        image2.sprite = Resources.Load<GameObject>("prefabs/ResRef/RedPoint_1").GetComponent<SpriteRenderer>().sprite;
        image2.SetNativeSize();
    }

    // Use this for initialization
    void Start()
    {
        if (aniObj == null)
        {
            return;
        }

        float orgScaleY = aniObj.transform.localScale.y;
        float posY = aniObj.transform.localPosition.y;

        Sequence seq = DOTween.Sequence();
        // Each pass of the endless loop lasts only delay seconds; its callback then starts bounce
        // tweens that run outside the sequence.
        seq.SetLoops(-1);
        // Ends with the dot, which OnDestroy removes.
        seq.SetLink(aniObj);
        seq.AppendInterval(delay);
        seq.AppendCallback(() =>
        {
            // Two bounces of four chained 0.3 s steps (1.2 s in all): dip 2 units while scaling Y
            // to scaleY, then return to posY and orgScaleY.
            aniObj.transform.DOLocalMoveY(posY - 2, 0.3f);
            aniObj.transform.DOScaleY(scaleY, 0.3f).OnComplete(() =>
            {
                aniObj.transform.DOLocalMoveY(posY, 0.3f);
                aniObj.transform.DOScaleY(orgScaleY, 0.3f).OnComplete(() =>
                {
                    aniObj.transform.DOLocalMoveY(posY - 2, 0.3f);
                    aniObj.transform.DOScaleY(scaleY, 0.3f).OnComplete(() =>
                    {
                        aniObj.transform.DOLocalMoveY(posY, 0.3f);
                        aniObj.transform.DOScaleY(orgScaleY, 0.3f);
                    });
                });
            });
        });
    }
}
