// Stand-in for the AppsFlyer attribution plug-in: remembers what it was told.
// Stand-in only: ConversionObject, ConversionData (settable), Reset.
public static class AppsFlyer {
    public static string ConversionObject;
    // Stand-in only: what loadConversionData answers (to didReceiveConversionData, at once).
    public static string ConversionData = "{}";

    public static void setIsDebug(bool isDebug) { }
    public static void init(string devKey) { }
    public static void setAppID(string appId) { }

    public static void loadConversionData(string objectName) {
        ConversionObject = objectName;
        SdkMessage.Send(objectName, "didReceiveConversionData", ConversionData);
    }

    // Stand-in only: forgets everything (tests call it between tests).
    public static void Reset() {
        ConversionObject = null;
        ConversionData = "{}";
    }
}
