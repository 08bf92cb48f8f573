using UnityEngine;

namespace LuaFramework {
    /// <summary>
    /// The game's settings. The two server addresses may be changed before the game starts (tests
    /// and the host point them at a local server).
    /// </summary>
    public static class AppConst {
        public const string channel = "uc";
        // Marks, in the data folder, that the package resources were unpacked.
        public const string unzipOverFile = "unzip_over.txt";

        // The hot-update server: version.manifest and the patches are under <it>/patch/<platform>/.
        public static string PatchServerUrl = "http://patch-server.example/update/version1";
        // Where TalkingDataScript posts error reports.
        public static string ErrorReportUrl = "http://gmserver.example:80/gmsystem/index.php?p=front&c=Link&act=error";

        public static string version {
            get { return Application.version; }
        }
    }
}
