/*
 * Treats actionObj's name as a one-slot mailbox: each physics step parses it as an action code
 * and, if nonzero, handles it and writes "0" back so it runs only once.
 */
using UnityEngine;

public class EventTriger : MonoBehaviour {
    public Transform actionObj;
    public enum Action
    {
        defaultAction   = 0,
        updateTripple   = 1,
    }
    // Use this for initialization
    void Start () {

	}
	
	// Update is called once per frame
	void Update () {



    }

    void FixedUpdate()
    {
        string action = actionObj.name;
        int actionId = 0;
        //判断是否有新消息
        bool isAction = int.TryParse(action, out actionId);
        if (isAction)
        {
            if (actionId == 0)
            {
                return;
            }
            
            Action eAction   =   (Action)actionId;
            switch (eAction)
            {
                case Action.updateTripple:
                    {
                        
                        Debug.Log("更新三消");
                    }
                    break;
                
                default:
                    break;
            }
            // Unknown codes are cleared too: "1" logs, "7" does nothing, and both become "0";
            // non-numeric names stay as they are.
            actionObj.name    = "0";
        }
    }
}
