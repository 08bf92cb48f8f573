/*
 * Reports analytics to TalkingData, with a session that starts in Start tagged with the channel
 * and ends in OnDestroy. SetAccount registers the player and must come before SetLevel or
 * SetAccountName, which do nothing while no account is set. AddEvent sends events, and
 * PostErrorMsg runs a coroutine that posts an error form with device details and a timestamp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace ixteria
{
    public class TalkingDataScript : MonoBehaviour
    {
        private const int left = 90;
        private const int height = 50;
        private const int top = 60;
        private const int step = 60;

        private TDGAAccount account;
        private int index = 1;
        private int level = 1;
        private String gameserver = String.Empty;
        private int width = UnityEngine.Screen.width - 2 * left;

        void OnGUI()
        {

        }

        // Use this for initialization
        void Start()
        {
            Debug.Log("start...!!!!!!!!!!");
            TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", LuaFramework.AppConst.channel);
        }

        // Update is called once per frame
        void Update()
        {
        }

        void OnDestroy()
        {
            TalkingDataGA.OnEnd();
        }


        void Awake()
        {
        }


        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        /// <summary>
        /// A non-empty fid marks the account TYPE1 with server label "facebookUser", while null or
        /// empty gives TYPE2 and "nomalUser"; the level is set in the same call.
        /// </summary>
        public void SetAccount(string uid, string fid,int islandLevel)
        {
            account = TDGAAccount.SetAccount(uid);

            if (fid != null && fid != string.Empty)
            {
                account.SetAccountType(AccountType.TYPE1);
                account.SetGameServer("facebookUser");
            }
            else
            {
                account.SetAccountType(AccountType.TYPE2);
                account.SetGameServer("nomalUser");
            }
            account.SetLevel(islandLevel); 
        }

        public void SetLevel(int level)
        {
            if (account != null)
            {
                account.SetLevel(level);
            }
        }

        public void SetAccountName(string accountName)
        {
            if (account != null)
            {
                account.SetAccountName(accountName);
            }
        }

        public void AddEvent(string eventId, int num, String des)
        {
            // Each event carries the step number, description and channel as parameters.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("step", num);
            dic.Add("des", des);
            dic.Add("channel", LuaFramework.AppConst.channel);

            TalkingDataGA.OnEvent(eventId, dic);
        }
        public void AddEvent(String eventId)
        {
            // Sends the event with no parameter dictionary.
            TalkingDataGA.OnEvent(eventId, null);
        }

        public void PostErrorMsg(String msg)
        {
            StartCoroutine(SendPost(msg));
        }

        public IEnumerator SendPost(String msg)
        {
            WWWForm form = new WWWForm();
            form.AddField("msg", msg);
            form.AddField("name", SystemInfo.deviceName);
            form.AddField("model", SystemInfo.deviceModel);
            form.AddField("version", LuaFramework.AppConst.version);
            form.AddField("channel", LuaFramework.AppConst.channel);
            form.AddField("time", string.Empty + ConvertDateTimeInt(System.DateTime.Now));

            WWW postData = new WWW(LuaFramework.AppConst.ErrorReportUrl, form);
            // Yielding the WWW suspends the coroutine until the request finishes; a non-null error
            // means failure, and either outcome is only logged.
            yield return postData;
            if (postData.error != null)
            {
                Debug.Log(postData.error);
            }
            else
            {
                Debug.Log(postData.text);
            }
           
        }
        private static double ConvertDateTimeInt(System.DateTime time)
        {
            // The 1970 date has unspecified kind, so ToLocalTime treats it as UTC and shifts it to
            // local time. Subtracting it from local DateTime.Now gives Unix seconds, truncated to
            // int; for example, one minute past the epoch yields 60.
            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            return (int)(time - startTime).TotalSeconds;
        }
 
    }
}
