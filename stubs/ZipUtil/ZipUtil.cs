// Stand-in for the native ZipUtil plug-in (unzips a file into a folder); handed on to SharpZipLib.
using ICSharpCode.SharpZipLib.Zip;

public static class ZipUtil {
    public static void Unzip(string zipFilePath, string location) {
        new FastZip().ExtractZip(zipFilePath, location, null);
    }
}
