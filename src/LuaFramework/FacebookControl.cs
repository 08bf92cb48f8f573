/*
 * Connects the Facebook Unity SDK to Lua scripts. C# methods start SDK operations: init, login,
 * share, like, invites, friend lists and app requests. Each SDK callback turns its IResult into
 * plain values or Lua tables. It passes them to a function looked up by name in the table returned
 * by the Lua module "facebook.init". The logged-in user's id, name and picture URL are cached in
 * uInfo so synchroPayerInfo and resetPayerInfo can resend them later. Both init completion with an
 * existing session and a successful login fetch the profile and finish in DisplayUserName.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using LuaInterface;
using System;

namespace LuaFramework {
    public class FacebookControl {

        /// <summary>
        /// Cached profile of the logged-in user. Because it is a struct, uInfo holds the values
        /// directly, and setInfo must be called on the field itself for the change to stick.
        /// </summary>
        public struct fbUserInfo {
            public string name;
            public string icon;
            public string fid;

            /// <summary>
            /// The argument order is id, name, icon URL, which differs from the field declaration
            /// order.
            /// </summary>
            public void setInfo(string p1,string p2,string p3){
                fid = p1;
                name = p2;
                icon = p3;
            }
        }
     
        /// <summary>
        /// Filled only by DisplayUserName after a successful /me query. Until then all three
        /// strings are null, and those nulls are what resetPayerInfo and synchroPayerInfo pass to
        /// Lua.
        /// </summary>
        public FacebookControl.fbUserInfo uInfo;

         private LuaManager _luaMgr;

        /// <summary>
        /// Holds the raw "data" list of the most recent friends or invitable-friends response; both
        /// callbacks overwrite it.
        /// </summary>
        protected System.Collections.Generic.List<object> iviteList;

        /// <summary>
        /// In the code shown these four strings stay empty, so inviteClick passes null filters,
        /// null excludes, 0 maxRecipients and empty data.
        /// </summary>
        private string requestFilter = string.Empty;
        private string requestExcludes = string.Empty;
        private string requestMax = string.Empty;
        private string requestData = string.Empty;


        /// <summary>
        /// Created lazily by GetInstance. The constructor is public, so a separately constructed
        /// object is not this shared one.
        /// </summary>
        public static FacebookControl util = null;
        public static FacebookControl GetInstance() {
            if(util == null) {
                util = new FacebookControl();
            }

            return util;
        }

        /// <summary>
        /// The Lua manager is resolved at construction, so AppFacade must already have registered
        /// "LuaManager" when the first instance is made.
        /// </summary>
        public FacebookControl (){
            _luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            uInfo = new fbUserInfo();
        }
        /// <summary>
        /// The SDK calls OnInitComplete when initialisation finishes and OnHideUnity when it hides
        /// or shows the game.
        /// </summary>
        public void initSdk() {
            Debug.Log("----------------------------------- c# initSdk");
            Facebook.Unity.FB.Init(OnInitComplete, OnHideUnity);
        }

        /// <summary>
        /// Re-fetches the Lua manager before calling reConnect with (IsInitialized, IsLoggedIn,
        /// fid, name, icon) in that order.
        /// </summary>
        public void resetPayerInfo () {
            MyLogView.AddLog ("断线重连 FB.IsLoggedIn ＝ " + Facebook.Unity.FB.IsLoggedIn);
            _luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            getLuaFunciton("reConnect").Call(new object[]{Facebook.Unity.FB.IsInitialized, Facebook.Unity.FB.IsLoggedIn, uInfo.fid,uInfo.name,uInfo.icon});
        }

        /// <summary>
        /// Sends the same five arguments as resetPayerInfo to setPlayerInfo, but keeps the Lua
        /// manager resolved earlier.
        /// </summary>
        public void synchroPayerInfo () {
            MyLogView.AddLog ("同步信息 ＝ " + Facebook.Unity.FB.IsLoggedIn);
            getLuaFunciton("setPlayerInfo").Call(new object[]{Facebook.Unity.FB.IsInitialized, Facebook.Unity.FB.IsLoggedIn, uInfo.fid,uInfo.name,uInfo.icon});
        }

        private void OnInitComplete() {
            MyLogView.AddLog("----------------------------------- c# OnInitComplete");
            string logMessage = string.Format("OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",Facebook.Unity.FB.IsLoggedIn,Facebook.Unity.FB.IsInitialized);
            MyLogView.AddLog(logMessage);

            if (Facebook.Unity.AccessToken.CurrentAccessToken != null) {
                Debug.LogError("AccessToken.CurrentAccessToken = %s" + Facebook.Unity.AccessToken.CurrentAccessToken.ToString());
            }
            MyLogView.AddLog ("FB.IsLoggedIn" + Facebook.Unity.FB.IsLoggedIn);

            // With an existing session, Lua shows its loading state and the profile is fetched;
            // DisplayUserName later hides the loading and reports through loginCallback. Without
            // one, Lua only receives the two flags through initCallback.
            if (Facebook.Unity.FB.IsLoggedIn) {
                getLuaFunciton("ShowLoading").Call();
                getLuaFunciton("WaitFb").Call();
                Facebook.Unity.FB.API("/me?fields=id,name,picture.type(large)",Facebook.Unity.HttpMethod.GET,DisplayUserName);

            }else{
                getLuaFunciton("initCallback").Call(new object[]{Facebook.Unity.FB.IsInitialized, Facebook.Unity.FB.IsLoggedIn});
            }
        }

        public void like() {
            Facebook.Unity.FB.API("/me/og.likes",Facebook.Unity.HttpMethod.POST,likeCallback);
        }
        public void likeCallback(Facebook.Unity.IResult result) {
            // A null result is reported through Lua's loginCallback, not a like-specific function,
            // using the same "Null Response" arguments as a failed login. Other results are only
            // logged.
            if (result == null) {

                getLuaFunciton("loginCallback").Call(new object[] { "Null Response", string.Empty, null });
                return;
            }
            MyLogView.AddLog(result.ToString());
        }

        public void login() {
            System.Collections.Generic.List<string> perms = new System.Collections.Generic.List<string>();
            perms.Add("public_profile");
            perms.Add("email"); 
            perms.Add("user_friends"); 
            // loginCallback receives the outcome of the permission request.
            Facebook.Unity.FB.LogInWithReadPermissions(perms, loginCallback);
        }

        public void shareClick(string linkeName,string fbId,string des,string picStr, string appLink){
            MyLogView.AddLog("shareclcik" + fbId + picStr);
            // picStr and appLink become Uri objects, so an empty or malformed string throws
            // UriFormatException before the share dialog opens.
            Facebook.Unity.FB.FeedShare(fbId,new Uri(appLink),linkeName,string.Empty,des,new Uri(picStr),string.Empty,shareCallback);
        }

        /// <summary>
        /// Only a non-null result without an error reaches Lua's ShareSuc; null and failed shares
        /// send nothing to Lua.
        /// </summary>
        protected void shareCallback(Facebook.Unity.IResult result) {
            if (result == null) {
                return;
            }
            if (result.Error != null) {

                return;
            } 

            getLuaFunciton("ShareSuc").Call();
        }

        public void AddLog(string info){
        }

        public void printLog(string info){
            MyLogView.AddLog (info);
        }

        /// <summary>
        /// On failure, Lua's loginCallback gets (message, reason, null), and the reason is "cancel"
        /// only for a cancelled login. An error also logs the SDK out first. A non-empty raw result
        /// with a live session goes on to the profile fetch, and DisplayUserName then makes the
        /// final loginCallback call with five arguments instead of three.
        /// </summary>
        protected void loginCallback(Facebook.Unity.IResult result) {
            if (result == null) {
                getLuaFunciton("loginCallback").Call(new object[] { "Null Response", string.Empty, null });
                return;
            } 
            if (result.Cancelled) {
                getLuaFunciton("loginCallback").Call(new object[] { result.ToString(), "cancel", null });
                return;
            }
            if (result.Error != null) {
                LogOut();
                getLuaFunciton("loginCallback").Call(new object[] { result.ToString(), string.Empty, null });
                return;
            }
            if (!string.IsNullOrEmpty(result.RawResult)) {
                if(Facebook.Unity.FB.IsLoggedIn)
                    Facebook.Unity.FB.API("/me?fields=id,name,picture.type(large)",Facebook.Unity.HttpMethod.GET,DisplayUserName);
                else
                    getLuaFunciton("loginCallback").Call(new object[] { result.ToString(), string.Empty, null });
                
                
            }else{
                // An empty RawResult ends here without any call to Lua.
                AddLog(result.ToString());
            }
            
        }
       
        /// <summary>
        /// Fetches pending app requests; HandleAppReqResult reports their senders to Lua and
        /// deletes each request.
        /// </summary>
        protected void getAppReqInfo(){
            Facebook.Unity.FB.API("/me/apprequests", Facebook.Unity.HttpMethod.GET, HandleAppReqResult);
        }
        
        /// <summary>
        /// Builds a 1-based Lua array of distinct sender ids from the "data" list. For example,
        /// requests from A, B, A give ct = {A, B}, and the debug text names A and B once. At most
        /// 50 senders are kept, yet every request is deleted, including duplicates and those past
        /// the limit. A missing "data" key sends nothing to Lua.
        /// </summary>
        public void HandleAppReqResult(Facebook.Unity.IResult result) {

            var dict = result.ResultDictionary;
            if(dict != null && dict.ContainsKey("data")){
                var list = (System.Collections.Generic.List<object>)dict["data"];
                if(list.Count > 0){

                    // This pair of calls creates an empty Lua table and wraps it as a LuaTable;
                    // every table built below uses the same pattern.
                    _luaMgr.Lua.LuaCreateTable(0,0);
                    LuaTable ct = new LuaTable(_luaMgr.Lua.ToLuaRef(), _luaMgr.Lua);
                    // Lua arrays start at 1. index is also the count of kept senders plus one,
                    // which enforces the 50-sender limit.
                    int index = 1;
                    System.Collections.Generic.Dictionary<string,string> reqDic = new System.Collections.Generic.Dictionary<string,string>();
                    string reqinfo = "你被";
                    for(int i = 0; i < list.Count;i++){
                        var itemDic = (System.Collections.Generic.Dictionary<string, object>)list[i];
                        string reqId = itemDic["id"].ToString();
                        var useDic =(System.Collections.Generic.Dictionary<string, object>)itemDic["from"];
                        var uid = useDic["id"].ToString();
                        var uname = useDic["name"].ToString();
                        // reqDic is keyed by sender id, so a sender already seen is skipped.
                        if(!reqDic.ContainsKey(uid) && index <= 50){
                            reqDic.Add(uid,uname);
                            reqinfo = reqinfo + uname +",";
                            ct[index] = uid;
                            index ++;
                        }
                        // Runs for every request, so repeated requests from one sender are all
                        // removed even though only the first is reported.
                        deleteAppRequest(reqId);
                    }
                    reqinfo = reqinfo + "邀请过";
                    getLuaFunciton("showDebuginfo").Call(new object[]{reqinfo});
                    getLuaFunciton("InviteSuc").Call(new object[]{ct});
                }else{
                    getLuaFunciton("showDebuginfo").Call(new object[]{"这位用户 没有邀请列表"});
                }
            }
        }
        public void deleteAppRequest(string reqId){
            // Sends DELETE on the request id; the outcome is only echoed to Lua's showDebuginfo.
            Facebook.Unity.FB.API(reqId, Facebook.Unity.HttpMethod.DELETE, deleteAppReqCallback);
        }
        public void deleteAppReqCallback(Facebook.Unity.IResult res){
            getLuaFunciton("showDebuginfo").Call(new object[]{res.ToString()});
        }

        public void getFriendsList(){
            Facebook.Unity.FB.API("me/friends?fields=id,name,picture.type(normal)", Facebook.Unity.HttpMethod.GET, getFriendsListBack);
        }

        public bool isLogin(){
            return Facebook.Unity.FB.IsLoggedIn;
        }

        /// <summary>
        /// Sends Lua a table keyed by friend id, where each value is a table with name, id and url,
        /// plus summary.total_count as a string (empty when there is no summary). A null result or
        /// a response without "data" sends only an empty string. An empty data list still sends an
        /// empty table and the count.
        /// </summary>
        protected void getFriendsListBack(Facebook.Unity.IResult result) {
             getLuaFunciton("showDebuginfo").Call(new object[]{result.ToString()});
            if (result == null) {
                getLuaFunciton("getFriendsListBack").Call(new object[]{string.Empty});
                AddLog("Null Response\n");
                return;
            }
            
            var dict = result.ResultDictionary;

            _luaMgr.Lua.LuaCreateTable(0,0);
            LuaTable ct = new LuaTable(_luaMgr.Lua.ToLuaRef(), _luaMgr.Lua);
            
            if(dict != null && dict.ContainsKey("data"))
            {
                iviteList = ((System.Collections.Generic.List<object>)dict["data"]);
                if (iviteList.Count > 0)
                {
                    for (int i = 0; i < iviteList.Count; i++)
                    {
                        _luaMgr.Lua.LuaCreateTable(0,0);
                        LuaTable item = new LuaTable(_luaMgr.Lua.ToLuaRef(), _luaMgr.Lua);
                        
                        var inviteDict = (System.Collections.Generic.Dictionary<string, object>)iviteList[i];
                        item["name"] = inviteDict["name"].ToString();
                        item["id"] = inviteDict["id"].ToString();
                        var picture = inviteDict["picture"] as System.Collections.Generic.Dictionary<string,object>;
                        string picUrl = string.Empty;
                        // picture.data.url is optional; when it is absent, url is an empty string.
                        if(picture.ContainsKey("data")){
                            var pictureData = picture["data"]as System.Collections.Generic.Dictionary<string,object>;
                            picUrl = pictureData["url"].ToString();
                        }
                        item["url"] = picUrl;
                        // Entries are keyed by the id string, so a repeated id keeps only its last
                        // entry.
                        ct[inviteDict["id"].ToString()] = item;
                    }
                }
                string share_num = string.Empty;
                if(dict.ContainsKey("summary")){
                    var summary = dict["summary"] as System.Collections.Generic.Dictionary<string,object>;
                    share_num = summary["total_count"].ToString();
                }

                AddLog(result.ToString()); 
               
                getLuaFunciton("getFriendsListBack").Call(new object[]{ct,share_num});
                
            }else{
                AddLog(result.ToString()); 
                getLuaFunciton("getFriendsListBack").Call(new object[]{string.Empty});
            }
        }
        
        public void getInviteFriends() {
            // limit=1000 asks for up to 1000 invitable friends in one page; no further pages are
            // requested.
            Facebook.Unity.FB.API("/me/invitable_friends?limit=1000&fields=id,name,picture", Facebook.Unity.HttpMethod.GET, getInviteFriendsBack);
        }
        
        /// <summary>
        /// Works like getFriendsListBack, but builds a 1-based array in response order with no
        /// summary count. After reporting to Lua it chains into getAppReqInfo, even when "data" is
        /// missing, but not after a null result, which returns early.
        /// </summary>
        protected void getInviteFriendsBack(Facebook.Unity.IResult result) {
             getLuaFunciton("showDebuginfo").Call(new object[]{result.ToString()});
            if (result == null) {
                getLuaFunciton("getInviteFriendsBack").Call(new object[]{string.Empty});
                AddLog("Null Response\n");
                return;
            }
            
            var dict = result.ResultDictionary;

            _luaMgr.Lua.LuaCreateTable(0,0);
            LuaTable ct = new LuaTable(_luaMgr.Lua.ToLuaRef(), _luaMgr.Lua);
            
            if(dict != null && dict.ContainsKey("data"))
            {
                iviteList = ((System.Collections.Generic.List<object>)dict["data"]);
                if (iviteList.Count > 0)
                {
                     for (int i = 0; i < iviteList.Count; i++)
                    {
                       _luaMgr.Lua.LuaCreateTable(0,0);
                        LuaTable item = new LuaTable(_luaMgr.Lua.ToLuaRef(), _luaMgr.Lua);
                        
                        var inviteDict = (System.Collections.Generic.Dictionary<string, object>)iviteList[i];
                        item["name"] = inviteDict["name"].ToString();

                        var picture = inviteDict["picture"] as System.Collections.Generic.Dictionary<string,object>;
                        string picUrl = string.Empty;
                        if(picture.ContainsKey("data")){
                            var pictureData = picture["data"]as System.Collections.Generic.Dictionary<string,object>;
                            picUrl = pictureData["url"].ToString();
                        }
                        item["id"] = inviteDict["id"].ToString();
                        item["url"] = picUrl;
                        ct[i+1] = item;
                    }
                }
                AddLog(result.ToString()); 
                getLuaFunciton("getInviteFriendsBack").Call(new object[]{ct});
                
            }else{
                AddLog(result.ToString()); 
                getLuaFunciton("getInviteFriendsBack").Call(new object[]{string.Empty});
            }
            getAppReqInfo();
        }

        /// <summary>
        /// Joins the Lua array entries at indices 1..Length into a comma list, e.g. {"a","b"}
        /// becomes "a,b", which is split again for the to parameter. An empty table returns without
        /// opening a request.
        /// </summary>
        public void inviteClick(LuaTable ids, string title, string con) {
            string idss = string.Empty;
            for(int i = 1;i <= ids.Length;i ++){
                if(idss == string.Empty){
                    idss = ids[i].ToString();
                }else{
                    idss = idss + ',' + ids[i].ToString();
                }
            }
            if(idss == string.Empty){
                return;
            }
            Debug.LogError(idss);
               Facebook.Unity.FB.AppRequest(
                    message: con,
                    to: string.IsNullOrEmpty(idss) ? null : idss.Split(new char[] { ',' }),
                    filters: string.IsNullOrEmpty(requestFilter) ? null : requestFilter.Split(new char[] { ',' }).OfType<object>().ToList(),
                    excludeIds: string.IsNullOrEmpty(requestExcludes) ? null : requestExcludes.Split(new char[] { ',' }),
                    maxRecipients:string.IsNullOrEmpty(requestMax) ? 0 : int.Parse(requestMax),
                    data: requestData,
                    title: title,
                    callback: reset);
        }
        /// <summary>
        /// Forwards the "request" id of a completed app request to Lua's inviteFriendsCallback. Any
        /// exception while reading the dictionary, such as a missing key, is caught and ignored, so
        /// Lua gets no call. Null and cancelled results are not reported either.
        /// </summary>
        public void reset(Facebook.Unity.IResult result){
            if (result == null) {
                AddLog("Null Response\n");
                return;
            }
            if (result.Cancelled) {
                return;
            }
            try{
                 var dict = result.ResultDictionary;
                 object id =dict["request"];

                 getLuaFunciton("inviteFriendsCallback").Call(new object[]{id});
            }
            catch(Exception){
                
            }
           
        }

        protected void HandleResult(Facebook.Unity.IResult result) {
            // Echoes the result text to Lua's showDebuginfo.
            getLuaFunciton("showDebuginfo").Call(new object[]{result.ToString()});
        }

        /// <summary>
        /// Null and error results log out, hide the loading and tell Lua's loginCallback as a failed
        /// login. A valid result needs id, name and picture; picture.data.url is optional.
        /// </summary>
        private void DisplayUserName(Facebook.Unity.IResult result) {
            if (result == null) {
                LogOut();
                getLuaFunciton("HideLoading").Call();
                getLuaFunciton("loginCallback").Call(new object[] { "Null Response", string.Empty, null });
                return;
            }
            if (result.Error != null) {
                LogOut();
                getLuaFunciton("HideLoading").Call();
                getLuaFunciton("loginCallback").Call(new object[] { result.ToString(), string.Empty, null });
                return; 
            }
            getLuaFunciton("HideLoading").Call();
            MyLogView.AddLog ("DisplayUserName" + result.ToString ());
            var picture = result.ResultDictionary["picture"] as System.Collections.Generic.Dictionary<string,object>;
            string picUrl = string.Empty;
            if(picture.ContainsKey("data")){
                var pictureData = picture["data"]as System.Collections.Generic.Dictionary<string,object>;
                picUrl = pictureData["url"].ToString();
            }
            // The five-argument loginCallback, with empty message, empty reason, fid, name and
            // icon, is the success signal to Lua.
            uInfo.setInfo(result.ResultDictionary["id"].ToString(),result.ResultDictionary["name"].ToString(),picUrl);
            getLuaFunciton("loginCallback").Call(new object[]{string.Empty, string.Empty, uInfo.fid,uInfo.name,uInfo.icon});
        
        }

        /// <summary>
        /// Sets timeScale to 0 while the SDK hides the game and back to 1 when it is shown again.
        /// </summary>
        private void OnHideUnity(bool isGameShown) {
			if (!isGameShown)
			{
                Time.timeScale = 0f;
            } else
			{
                Time.timeScale = 1f;
            }
        }

        /// <summary>
        /// Each call runs require again, which returns the module table Lua keeps after the first
        /// load, then looks the function up by name. A name not in the table yields null.
        /// </summary>
        protected LuaFunction getLuaFunciton(string funcitonStr) {
            LuaTable initLuaTable = _luaMgr.CallFunction("require", new object[] { "facebook.init" }) [0] as LuaInterface.LuaTable;
            return initLuaTable[funcitonStr] as LuaInterface.LuaFunction;
        }

        /// <summary>
        /// Ends only the SDK session; uInfo keeps the last profile.
        /// </summary>
        public void LogOut() {
             MyLogView.AddLog ("退出登录调用 FB.LogOut");
            Facebook.Unity.FB.LogOut();
        }
        
    }

}
