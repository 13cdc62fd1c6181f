// Stand-in for the ZipUtil plugin: Unzip extracts a zip archive into a folder (System.IO.Compression), overwriting files.
using System.IO.Compression;

public static class ZipUtil
{
    public static void Unzip(string zipFilePath, string location)
    {
        ZipFile.ExtractToDirectory(zipFilePath, location, true);
    }
}
