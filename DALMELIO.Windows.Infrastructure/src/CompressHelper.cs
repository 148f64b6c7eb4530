/*
 * Scans a zip archive for the first entry whose comma-separated file name matches the requested
 * name, decodes that entry as a Bitmap and passes the entry's name without extension back through
 * command. A missing archive, no match or any exception yields null.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Drawing;
using System.Drawing.Imaging;


namespace DALMELIO.Windows.Infrastructure;

public static class CompressHelper
{
    public static Bitmap ReadBitmap(string fileToUnZip, string subFileName, out string command)
    {
        command = string.Empty;
        ZipInputStream zipstream = null;
        ZipEntry zipEntery = null;
        var subStr = subFileName.Trim().Split(',');
        if (!File.Exists(fileToUnZip))
        {
            return null;
        }

        try
        {
            var fileStream = File.OpenRead(fileToUnZip);
            zipstream = new ZipInputStream(fileStream);
            while ((zipEntery = zipstream.GetNextEntry()) != null)
            {
                if(string.IsNullOrEmpty(zipEntery.Name))
                    continue;
                // Fields 0, 2, 3 and 4 are compared but field 1 is not, so a request of A,1,B,C,D
                // matches an entry named A,9,B,C,D.png; names with fewer than five fields throw,
                // which the catch turns into null.
                var nameSpan = Path.GetFileNameWithoutExtension(zipEntery.Name).Trim().Split(',');
                if(subStr[0] != nameSpan[0])
                    continue;
                if(subStr[2] != nameSpan[2])
                    continue;
                if(subStr[3] != nameSpan[3])
                    continue;
                if(subStr[4] != nameSpan[4])
                    continue;
                command = Path.GetFileNameWithoutExtension(zipEntery.Name);
                    return new Bitmap(zipstream);
            }

            return null;
        }
        catch
        {
            return null;
        }
        finally
        {
            if (zipstream != null)
            {
                zipstream.Close();
                zipstream.Dispose();
            }
            zipEntery = null;
            GC.Collect();
            GC.Collect(1);
        }
    }
}
