using UnityEngine;
using DG.Tweening;

namespace ixteria{
    public class iTweenPathAnimation : MonoBehaviour {
	    public float editRefreshInterval = -1f; //当大于0的时候，进入编辑模式，编辑刷时间
	    float editDuringTime = 0;
	    public bool autoRun = true;
	    public Ease animationMode = Ease.Linear;
	    // Use this for initialization
	    void Start () {
		    if (autoRun) {
			    Run();
		    }
	    }

	    Sequence sq = null;
	    TweenCallback callback = null;
	    public void Run(TweenCallback callback=null)
	    {
		    iTweenPath iTweenComponent = GetComponent<iTweenPath>();
		    Vector3[] path = new Vector3[iTweenComponent.nodeCount];
		    for (int i = 0; i < iTweenComponent.nodeCount; ++i)
		    {
			    path[i] = iTweenComponent.nodes[i];
		    }
		    // Kill any earlier run first (killing completes it at its last node), so two sequences never
		    // drive the transform at once and the placing below is not undone.
		    if(sq != null){
			    sq.Kill (true);
		    }
		    // Starts at the first node; a path with no nodes throws here.
		    transform.localPosition = path[0];
		    sq = DOTween.Sequence ();
		    sq.Append( transform.DOLocalPath(path, iTweenComponent.duringtime, PathType.CatmullRom, PathMode.Full3D, 10, Color.red).SetEase(animationMode));
		    // With a callback the path plays once, then calls it; otherwise it loops loopTimes.
		    if (callback != null) {
			    sq.AppendCallback(callback);
		    } else {
			    sq.SetLoops(iTweenComponent.loopTimes);
		    }
	    }

	    // Update is called once per frame
	    void Update () {
		    if (editRefreshInterval > 0) {
			    editDuringTime += Time.deltaTime;
			    if (editDuringTime >= editRefreshInterval) {
				    editDuringTime = 0;
				    Run ();
			    }
		    }
	    }
    }
}
