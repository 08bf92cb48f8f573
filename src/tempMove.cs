using UnityEngine;

public class tempMove : MonoBehaviour
{
    public GameObject obj;
    public Vector3 subVec;
    // Use this for initialization
    void Start()
    {
        // Start overwrites any Inspector value with the current world offset from obj.
        subVec = gameObject.transform.position- obj.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.position = obj.transform.position+ subVec;
    }
}
