/*
 * Drives client startup. On Start it finds the launcher UI, then either unpacks the bundled
 * StreamingAssets archive into the data folder or, if that was already done for this app version,
 * goes straight to patching. Patching reads a version list from the patch server and collects the
 * versions newer than the local version.txt. It applies one zip patch per version step, in order,
 * through UpdateToVersion, whose manifest lines delete, add or delta-patch files. After all steps
 * succeed, resource initialization runs and OnInitialize starts the Lua runtime and its init and
 * notice scripts.
 */
using LuaInterface;
using DG.Tweening;
using System;
using System.IO;
using System.Collections;
using LuaFramework;
using ixteria;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using UnityEngine.UI;

namespace LuaFramework {
    /// <summary>
    /// Startup manager that owns the extract, patch and Lua-init sequence; the updateFailed field
    /// is the only result UpdateToVersion passes back to OnUpgradeResource.
    /// </summary>
    public class GameManager : Manager {
        private LaunchController launcher;
        /// <summary>
        /// Filled by OnThreadCompleted when a threaded download finishes and read by IsDownOK.
        /// </summary>
        private List<string> downloadFiles = new List<string>();
        private int totalCount;
        private int doneCount;
        /// <summary>
        /// UnzipWithPath yields a frame whenever doneCount is a multiple of this; with 1 it yields
        /// after every entry.
        /// </summary>
        private int indicatorStep = 1;
        /// <summary>
        /// Set true at the start of UpdateToVersion and reset to false only at its very end, so any
        /// early exit in that coroutine reads as failure here.
        /// </summary>
        private bool updateFailed;

        private static Dictionary<string, int> df;

        /// <summary>
        /// Gets a line appended each time UnzipWithPath finishes an archive.
        /// </summary>
        private string testString = string.Empty;

        protected static bool initialize = false;

        /// <summary>
        /// Forwards an analytics event to the TalkingDataScript on the object tagged UIRoot; if
        /// that component is missing, the event is dropped.
        /// </summary>
        public void AddEvent(string eventId, int step, string des) {
            TalkingDataScript tt = TaggedGameObjects.FindGameObjectWithTag("UIRoot").GetComponent<TalkingDataScript>();
            if (tt != null) {
                tt.AddEvent(eventId, step, des);
            }

        }

        // Use this for initialization
        void Start() {
            // Runs before the tag lookups below and before any AddEvent call made by the
            // coroutines Init starts.
            TaggedGameObjects.StoreTaggedObjects();
            GameObject launch = TaggedGameObjects.FindGameObjectWithTag("launch");
            launcher = launch.GetComponent<LaunchController>();
            // Init starts coroutines that use launcher, so launcher has to be assigned first.
            Init();
            if (GameObject.Find("Canvas/logInfo") != null) {
                // Convert.ToInt32(true) is 1, so for app version 1.0.3 the label reads
                // 1.0.3.1.1.1.
                GameObject.Find("Canvas/logInfo").GetComponent<Text>().text = Application.version + "." + Convert.ToInt32(true) + "." + Convert.ToInt32(true) + "." + Convert.ToInt32(true);
            }
        }
        /// <summary>
        /// 初始化游戏管理器
        /// </summary>
        void Init() {
            DontDestroyOnLoad(gameObject);  //防止销毁自己
            // Writes back the stored language, or -1 when none is stored, so the key exists from
            // here on.
            PlayerPrefs.SetInt("language", PlayerPrefs.GetInt("language", -1));
            // Only starts a coroutine, so the sleep and frame-rate settings below take effect
            // right away, not after extraction.
            CheckExtractResource(); //释放资源

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            //setting frame rate
            Application.targetFrameRate = 60;
        }
        /// <summary>
        /// In editors every call returns early, and in players so does every pause event; only a
        /// resume in a built player reaches the Lua check.
        /// </summary>
        void OnApplicationPause(bool isPause) {
            if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
                if (isPause) {
                    return;
                }
            } else {
                return;
            }

            MyLogView.AddLog("OnApplicationPause");

            LuaManager luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            // require returns the ui.retry module table as its first result, and its
            // AppResumeCheck function is called with no arguments.
            LuaTable tb = luaMgr.CallFunction("require", "ui.retry")[0] as LuaTable;
            var AppResume = tb["AppResumeCheck"] as LuaFunction;
            AppResume.Call();
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        public void CheckExtractResource() {
            // Extraction counts as done only when the data folder, the unzip marker file and
            // files.txt all exist.
            bool isExists = Directory.Exists(Util.DataPath) && File.Exists(Util.DataPath + AppConst.unzipOverFile) && File.Exists(Util.DataPath + "files.txt");
            if (isExists) {
                // If appVersion.txt records a different app version, the marker is removed and
                // extraction runs again. When that file is absent, this check is skipped and
                // patching starts.
                if (File.Exists(Util.DataPath + "appVersion.txt")) {
                    string tmp = File.ReadAllText(Util.DataPath + "appVersion.txt");
                    if (tmp != UnityEngine.Application.version) {
                        if (File.Exists(Util.DataPath + AppConst.unzipOverFile)) {
                            File.Delete(Util.DataPath + AppConst.unzipOverFile);
                        }
                        StartCoroutine(OnExtractResource());
                        return;
                    }
                }
                MyLogView.AddLog("android 大版本检测完成 开始热更");
                StartCoroutine(OnUpgradeResource());
            } else {
                StartCoroutine(OnExtractResource());    //启动释放协成
            }
        }

        /// <summary>
        /// 删除旧包并解包资源
        /// </summary>
        /// <returns></returns>
        IEnumerator OnExtractResource() {
            // Rebuilds the data folder from the bundled archive, writes the unzip marker, and then
            // hands over to OnUpgradeResource.
            AddEvent("EVENT_Unzip", 1, "EVENT_Unzip_start");
            string dataPath = Util.DataPath;  //数据目录
            string resPath = Util.AppContentPath(); //游戏包资源目录
            // Deletes every top-level file and every subfolder except var, so anything kept under
            // var survives a re-extraction.
            if (Directory.Exists(dataPath)) {
                DirectoryInfo dir = new DirectoryInfo(dataPath);
                FileInfo[] allFile = dir.GetFiles();
                foreach (FileInfo fi in allFile) {
                    File.Delete(fi.FullName);
                }
                DirectoryInfo[] allDir = dir.GetDirectories();
                foreach (DirectoryInfo d in allDir) {
                    if (d.Name != "var") {
                        Directory.Delete(d.FullName, true);
                    }
                }
            }
            Directory.CreateDirectory(dataPath);
            string infile = resPath + "files.txt";
            string outfile = dataPath + "files.txt";
            if (File.Exists(outfile)) {
                File.Delete(outfile);
            }
            var msg = "正在解包文件:>files.txt";
            GameObject progressBar = launcher.transform.FindChild("progress").gameObject;
            progressBar.SetActive(true);
            // The bar total is 100 because UnzipWithPath reports percentages rather than entry
            // counts.
            launcher.Initiate(String.Empty,100,1);
            if (Application.platform == RuntimePlatform.Android) {
                // On Android the bundled archive sits inside the package, so it is read through
                // WWW and its bytes are passed to UnzipWithPath.
                WWW www = new WWW(resPath + "StreamingAssets.zip");
                yield return www;
                yield return StartCoroutine(UnzipWithPath(resPath + "StreamingAssets.zip", dataPath, www.bytes));
            }

            //in the editor on windows or mac
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
                // In the editor the archive is opened by its file path; afterwards any copy of the
                // zip that lies in the data folder is deleted.
                yield return StartCoroutine(UnzipWithPath(resPath + "StreamingAssets.zip", dataPath, null));
                File.Delete(dataPath + "StreamingAssets.zip");
            } else if (Application.platform != RuntimePlatform.Android) {
                // Other players unzip in one synchronous call, without progress updates.
                ZipUtil.Unzip(resPath + "StreamingAssets.zip", Util.DataPath);
                MyLogView.AddLog("copy zip end");
            }

            // Removes every .meta file found anywhere in the extracted tree.
            string[] files = Directory.GetFiles(dataPath, "*.*", SearchOption.AllDirectories);

            for (int i = 0; i < files.Length; i++) {
                if (files[i].EndsWith(".meta")) {
                    File.Delete(files[i]);
                }
            }

            AddEvent("EVENT_Unzip", 2, "EVENT_Unzip_end");
            //释放完成，开始启动更新资源
            msg = "解包完成!!!";
            // The marker is written only after extraction finishes, so a run that was cut off
            // repeats at the next start.
            File.Create(Util.DataPath + AppConst.unzipOverFile).Close();
            facade.SendMessageCommand("UpdateMessage", msg);
            yield return new WaitForSeconds(0.1f);
            msg = string.Empty;
            //释放完成，开始启动更新资源
            StartCoroutine(OnUpgradeResource());
        }


        /// <summary>
        /// Maps the runtime to the patch-folder name on the server; iPhone shares macosx, and
        /// unlisted platforms get unknown.
        /// </summary>
        static string GetPlatform() {
            switch (Application.platform) {
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WP8Player:
                    return "windows";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.IPhonePlayer:
                    return "macosx";
                case RuntimePlatform.Android:
                    return "android";
                default:
                    return "unknown";
            }
        }

        /// <summary>
        /// 检查新版本
        /// </summary>
        /// <returns></returns>
        IEnumerator CheckPackageVersion() {

            // Asks a version service about the current app version. A reply containing content is
            // parsed and shown in a newly created Update panel; any other non-error reply falls
            // back to CheckExtractResource, and a request error only updates the message.
            GameObject message = UnityEngine.GameObject.Find("Canvas/FlatUI/launch/progress/msg");
            Text textMessage = message.GetComponent<Text>();

            textMessage.text = "Check new version...";

            string version = Application.version;
            string platform = "android";
            string channel = "uc";

            string url = "http://203.0.113.10:27010/version?version=" + version + "&platform=" + platform + "&channel=" + channel;

            WWW www = new WWW (string.Format(url, "http://patch-server.example/update/version1", GetPlatform()));
            yield return www;

            if (www.error != null) {
                Debug.LogError("CheckPackageVersion [failed]");
                textMessage.text = "Check new version error!";
                yield break;
            } else {
                textMessage.text = "Check new version complete.";
            }

            Debug.Log(www.text);

            if (string.Empty != www.text && www.text.Contains("content")) {
                var jsonParse = NewVersionJsonParse.CreateFromJSON(www.text);

                GameObject canvas = GameObject.Find(@"Canvas");

                //load resource and instantiate
                GameObject updatePanel = Instantiate(Resources.Load("prefabs/ui/Update")) as GameObject;

                updatePanel.transform.SetParent(canvas.transform);

                updatePanel.transform.localPosition = new Vector3(0f, 0f, 0f);
                updatePanel.transform.localScale = new Vector3(1, 1, 1);


                updatePanel.SetActive(true);

                UpdatePanel script = (UpdatePanel)updatePanel.GetComponent("UpdatePanel");
                script.setContent(jsonParse.content);
                script.setUrl(jsonParse.url);
            } else {
                CheckExtractResource();
            }
        }

        /// <summary>
        /// 检查并下载热更新资源
        /// </summary>
        IEnumerator OnUpgradeResource() {
            MyLogView.AddLog("OnUpgradeResource begin");
            launcher.LogDetail("verify version ...",true);
            // The manifest lists one version per line, oldest first, and is compared against the
            // local version.txt.
            WWW www = new WWW(string.Format("{0}/patch/{1}/version.manifest", AppConst.PatchServerUrl, GetPlatform()));
            yield return www;
            if (www.error != null) {
                launcher.LogDetail("Update failed！",true);
                MyLogView.AddLog("热更新服务器无响应");
                yield break;
            }

            //read current client version info
            string currVersion = File.ReadAllText(Util.DataPath + "version.txt").Trim();
            List<string> updateList = new List<string>();

            //find newer version to update
            string[] versionList = www.text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            // Walks from the newest entry back to the current one. With list v1,v2,v3,v4 and
            // current v2, updateList becomes v4,v3 and is reversed later to v3,v4.
            for (int i = versionList.Length - 1; i >= 0; --i) {
                string version = versionList[i];
                if (string.IsNullOrEmpty(version))
                    continue;
                if (version == currVersion)
                    break;
                updateList.Add(version);
            }

            // If the current version never matched, every entry was collected and the counts are
            // equal, so patching stops. If the current version is already the newest, the list is
            // empty and the code goes straight to initialization.
            if (updateList.Count == versionList.Length) {
                MyLogView.AddLog("version not found for update!  error");
                OnUpdateFailed(string.Format("version not found for update!"));
                launcher.LogDetail("version not found for update！ currVersion" + currVersion, true);
                yield break;
            }

            updateList.Reverse();
            foreach (string nextVersion in updateList) {
                AddEvent("EVENT_Upgrade", 1, "EVENT_Upgrade_start");
                // Each step patches from currVersion to nextVersion; advancing currVersion
                // afterwards makes the next patch name start from this one.
                yield return UpdateToVersion(currVersion, nextVersion);
                if (updateFailed)
                    yield break;
                currVersion = nextVersion;

                AddEvent("EVENT_Upgrade", 2, "EVENT_Upgrade_end");
            }

            MyLogView.AddLog("热更新检测并且更新完成 currVersion" + currVersion);
            // Clears Unity's download cache before resources are initialized.
            Caching.CleanCache();
            OnResourceInited();
        }

        /// <summary>
        /// Downloads prev-curr.zip (for example v2-v3.zip), unpacks it into a temporary folder and
        /// applies its update.manifest to the data folder.
        /// </summary>
        IEnumerator UpdateToVersion(string prevVersion, string currVersion) {
            //download patch file
            string patchFile = string.Format("{0}-{1}.zip", prevVersion, currVersion);
            string patchUrl = string.Format("{0}/patch/{1}/{2}", AppConst.PatchServerUrl, GetPlatform(), patchFile);
            launcher.LogDetail("downloading patch file ...",true);
            // Set true before any work, so every yield break below leaves the failure flag set.
            updateFailed = true;
            WWW www = new WWW(patchUrl);
            yield return www;
            if (www.error != null) {
                launcher.LogDetail(string.Format("faield to update from {0} to {1}", prevVersion, currVersion),true);
                yield break;
            }

            //copy www to local file
            patchFile = Application.temporaryCachePath + "/" + Path.GetFileName(patchFile);
            if (File.Exists(patchFile))
                File.Delete(patchFile);
            FileStream patchWriter = File.Create(patchFile);
            patchWriter.Write(www.bytes, 0, www.bytes.Length);
            patchWriter.Close();

            //extract patch file
            launcher.LogDetail("extracting patch file ...",true);
            yield return new WaitForEndOfFrame();
            // A random name component keeps this folder apart from any left by earlier runs; the
            // .delta sibling holds rebuilt files before they replace the originals.
            string patchRoot = string.Format("{0}/{1}.{2}.patch", Application.temporaryCachePath, "Tribal", Path.GetRandomFileName());
            DirectoryInfo dirInfo = new DirectoryInfo(patchRoot);
            if (dirInfo.Exists)
                dirInfo.Delete(true);
            dirInfo.Create();
            string deltaRoot = patchRoot + ".delta";
            dirInfo = new DirectoryInfo(deltaRoot);
            if (dirInfo.Exists)
                dirInfo.Delete(true);
            dirInfo.Create();
            ZipUtil.Unzip(patchFile, patchRoot);
            File.Delete(patchFile);

            //start update
            string[] fileList = File.ReadAllLines(patchRoot + "/update.manifest");
            // The progress total is the line count, and blank lines still move the index forward.
            launcher.Initiate(launcher.getUpdateDes(prevVersion, currVersion), fileList.Length,2);
            for (int i = 0; i < fileList.Length; ++i) {
                launcher.UpdateProgress(i);

                string fileName = fileList[i];
                if (fileName == string.Empty)
                    continue;

                // Both slash kinds become the local separator before splitting, so the path token
                // matches the file system.
                fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
                fileName = fileName.Replace('/', Path.DirectorySeparatorChar);
                string[] tokens = fileName.Split('|');
                string oper = tokens[0].Trim();
                // Deletes the listed file from the data folder if it is there.
                if (oper == "del" && InDataPath(tokens[1])) {
                    string prevVersionFile = Util.DataPath + tokens[1].Trim();
                    launcher.LogDetail("[del] " + tokens[1].Trim(),false);
                    FileInfo fileInfo = new FileInfo(prevVersionFile);
                    if (fileInfo.Exists)
                        fileInfo.Delete();
                } else if (oper == "new" && InDataPath(tokens[1])) {
                    string relativePath = tokens[1].Trim();
                    string currVersionFile = Util.DataPath + relativePath;
                    DirectoryInfo parentDir = new FileInfo(currVersionFile).Directory;
                    if (!parentDir.Exists)
                        parentDir.Create();
                    FileInfo fileInfo = new FileInfo(currVersionFile);
                    if (fileInfo.Exists)
                        fileInfo.Delete();
                    launcher.LogDetail("[copy] " + relativePath,false);
                    File.Copy(patchRoot + "/" + relativePath, currVersionFile);
                } else if (oper == "mod" && InDataPath(tokens[1])) {
                    string relativePath = tokens[1].Trim();
                    string prevVersionFile = Util.DataPath + relativePath;
                    string deltaFile = patchRoot + "/" + relativePath + ".delta";
                    string currVersionFile = deltaRoot + "/" + Path.GetRandomFileName();
                    launcher.LogDetail("[mod] " + relativePath,false);
                    Octodiff.Core.Patcher.PatchDeltaFile(prevVersionFile, deltaFile, currVersionFile);
                    File.Delete(prevVersionFile);
                    File.Move(currVersionFile, prevVersionFile);
                } else {
                    launcher.LogDetail("update.manifest maybe corrupted!",true);
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }

            Directory.Delete(patchRoot, true);
            Directory.Delete(deltaRoot, true);
            // Reached only after every manifest line was applied and both temp folders were
            // removed.
            updateFailed = false;
        }

        // A manifest path names a file inside the data folder; one that leads out of it is a corrupted line.
        static bool InDataPath(string relativePath) {
            string root = Path.GetFullPath(Util.DataPath);
            // With root /d/, the path a/b.txt resolves to /d/a/b.txt and passes, while ../x
            // resolves to /x and fails.
            return Path.GetFullPath(root + relativePath.Trim()).StartsWith(root);
        }

        /// <summary>
        /// Sends an UpdateMessage command whose text is a fixed prefix followed by the given text.
        /// </summary>
        void OnUpdateFailed(string file) {
            string message = "更新失败!>" + file;
            facade.SendMessageCommand("UpdateMessage", message);
        }

        /// <summary>
        /// True once OnThreadCompleted has recorded this file as downloaded.
        /// </summary>
        bool IsDownOK(string file) {
            return downloadFiles.Contains(file);
        }

        /// <summary>
        /// Queues an UpdateDownload thread event carrying url and file; completion comes back
        /// through OnThreadCompleted.
        /// </summary>
        void BeginDownload(string url, string file) {     //线程下载
            object[] param = new object[2] { url, file };

            ThreadEvent ev = new ThreadEvent();
            ev.Key = "UpdateDownload";
            ev.evParams.AddRange(param);
            ThreadManager.AddEvent(ev, OnThreadCompleted);   //线程事件处理
        }

        /// <summary>
        /// 线程完成
        /// </summary>
        /// <param name="data"></param>
        void OnThreadCompleted(NotiData data) {
            // Only download completions are recorded; extract completions change nothing.
            switch (data.evName) {
                case "UpdateExtract":  //解压一个完成
                    break;
                case "UpdateDownload": //下载一个完成
                    downloadFiles.Add(data.evParam.ToString());
                    break;
            }
        }

        /// <summary>
        /// 资源初始化结束
        /// </summary>
        public void OnResourceInited() {

            // Starts the simulated progress bar, then initializes resources from StreamingAssets
            // and calls OnInitialize in the completion callback.
            launcher.SimulationProgressBegin();
            ResManager.Initialize("StreamingAssets", delegate () {
                Debug.Log("Initialize OK!!!");
                this.OnInitialize();
            });
        }

        /// <summary>
        /// Kills all tweens and waits one frame, then reruns Lua initialization without reloading
        /// resources, reloads the Lua side and resets payer info.
        /// </summary>
        IEnumerator ReloadImpl() {
            DOTween.KillAll();
            launcher.SetActiveDeal();
            yield return new WaitForEndOfFrame();

            launcher.SimulationProgressBegin();
            this.OnInitialize();
            CallLuaUtil.GetInstance().Reload();
            FacebookControl.GetInstance().resetPayerInfo();
        }

        public void Reload() {
            StartCoroutine(ReloadImpl());
        }
        /// <summary>
        /// 初始化完成，发送消息
        /// </summary>
        public void OnInitialize() {
            // The log and var folders are created under the data path before their paths are
            // handed to the Lua init script.
            string logDirRoot = Util.DataPath + "log";

            if (!Directory.Exists(logDirRoot))
                Directory.CreateDirectory(logDirRoot);

            string varDirRoot = Util.DataPath + "var";
            if (!Directory.Exists(varDirRoot))
                Directory.CreateDirectory(varDirRoot);

            MyLogView.AddLog("LuaManager.InitStart start");
            LuaManager.InitStart();
            MyLogView.AddLog("LuaManager.InitStart end");

            var man = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            // loadfile returns the compiled init chunk as its first result, and it is called with
            // the data, log and var paths.
            var init = man.CallFunction("loadfile", "init")[0] as LuaFunction;
            init.Call(Util.DataPath, logDirRoot, varDirRoot);

            GameObject message = UnityEngine.GameObject.Find("Canvas/FlatUI/launch/progress/msg");
            Text textMessage = message.GetComponent<Text>();

            textMessage.text = "";

            LuaManager luaMgr = AppFacade.Instance.GetManager<LuaManager>("LuaManager");
            // Loads ui.notice and calls its Init once the launch message is cleared.
            LuaTable tb = luaMgr.CallFunction("require", "ui.notice")[0] as LuaTable;
            var noticeInit = tb["Init"] as LuaFunction;
            noticeInit.Call();
        }

        void OnPoolGetElement(TestObjectClass obj) {
            Debug.Log("OnPoolGetElement--->>>" + obj);
        }

        void OnPoolPushElement(TestObjectClass obj) {
            Debug.Log("OnPoolPushElement--->>>" + obj);
        }

        /// <summary>
        /// Unloads networking and closes Lua only when those managers exist.
        /// </summary>
        void OnDestroy() {
            if (NetManager != null) {
                NetManager.Unload();
            }
            if (LuaManager != null) {
                LuaManager.Close();
            }

            Debug.Log("~GameManager was destroyed");
        }



        /// <summary>
        /// Streams every archive entry to disk, either from a file or from in-memory bytes, and
        /// reports percent progress to the launcher after each entry.
        /// </summary>
        public IEnumerator UnzipWithPath(string path, string dstPath, byte[] ZipByte) {
            float count = 0;
            if (Application.platform == RuntimePlatform.Android) {
                // On Android the archive is not opened by path to count entries; a fixed total is
                // used instead.
                count = 256 + 35;
            } else {
                ICSharpCode.SharpZipLib.Zip.ZipFile UnZip = new ICSharpCode.SharpZipLib.Zip.ZipFile(path);
                count = UnZip.Count;
                UnZip.Close();
            }
            // Entries go into dstPath cut at its last slash, so /data/app/ gives /data/app.
            String dirPath = dstPath.Substring(0, dstPath.LastIndexOf('/'));
            MyLogView.AddLog("dirpath is:" + dirPath);
            ZipEntry zip = null;
            ZipInputStream zipInStream = null;
            if (ZipByte == null) {
                zipInStream = new ZipInputStream(File.OpenRead(path));
            } else {
                Stream st = new MemoryStream(ZipByte);
                zipInStream = new ZipInputStream(st);
            }
            doneCount = 0;
            while ((zip = zipInStream.GetNextEntry()) != null) {
                MyLogView.AddLog("name is:" + zip.Name + " zipStream " + zipInStream);
                UnzipFile(zip, zipInStream, dirPath);
                doneCount++;
                if (doneCount % indicatorStep == 0) {
                    yield return new WaitForEndOfFrame();
                }
                MyLogView.AddLog("doneCount=" + doneCount);
                // With count 200 and 50 entries done, per is 25; the cap keeps the bar at 100 when
                // the real entry count exceeds count.
                int per = (int)((doneCount / count) * 100);
                if (per >= 100) {
                    per = 100;
                }
                launcher.UpdateProgress(per);
            }

            try {
                zipInStream.Close();
            } catch (Exception ex) {
                MyLogView.AddLog("UnZip Error");
                throw ex;
            }
            MyLogView.AddLog("解压完成：" + path);
            testString = testString + "解压完成：" + path + "\n";
        }

        /// <summary>
        /// Names ending in a slash become folders; other entries overwrite any existing file and
        /// are copied in 2048-byte chunks until Read returns 0 at the end of the entry. Any failure
        /// is rethrown as a plain Exception.
        /// </summary>
        static private void UnzipFile(ZipEntry zip, ZipInputStream zipInStream, string dirPath) {
            try {
                if (!string.IsNullOrEmpty(zip.Name)) {
                    string temp = dirPath + "/" + zip.Name;
                    if (IsDirectory(temp)) {
                        MyLogView.AddLog("Create  file paht " + temp);
                        if (!Directory.Exists(temp))
                            Directory.CreateDirectory(temp);
                    } else {
                        FileStream fileStream = null;
                        if (File.Exists(temp)) {
                            File.Delete(temp);
                        }
                        fileStream = File.Create(temp);
                        int currSize = 2048;
                        byte[] data = new byte[2048];
                        while (true) {
                            currSize = zipInStream.Read(data, 0, data.Length);
                            if (currSize > 0) {
                                fileStream.Write(data, 0, currSize);
                            } else {
                                break;
                            }
                        }
                        fileStream.Close();
                    }
                }
            }
            catch (Exception) {
                throw new Exception();
            }
        }

        /// <summary>
        /// Treats a path ending in a slash as a directory entry, following the zip naming
        /// convention.
        /// </summary>
        static private bool IsDirectory(string path) {
            if (path[path.Length - 1] == '/') return true;
            return false;
        }

    }

}

/// <summary>
/// Holds the update URL and notice text parsed from the version service reply; JsonUtility fills
/// the public fields by name.
/// </summary>
[Serializable]
public class NewVersionJsonParse {
    public string url;
    public string content;

    public static NewVersionJsonParse CreateFromJSON(string jsonString) {
        return JsonUtility.FromJson<NewVersionJsonParse>(jsonString);
    }
}
