/*
 * Decompresses a gzip byte buffer into a file. DoWork streams 1 MB chunks into a .tmp file beside
 * the target, then replaces any existing target with it and passes the asset key and path to the
 * callback. On a GZipException it closes and deletes the temp file and calls the callback with
 * "error" and an empty string. Init must run before DoWork.
 */
using System;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;

public class DownLoadAssetWorker
{
    private byte[] bytes;
    private string assetKey;
    private string persistentPath;
    private Action<string, string> onComplete;

    public DownLoadAssetWorker() { }

    public void Init(byte[] bytes, string assetKey, string persistentPath, Action<string, string> oncomplete)
    {
        this.bytes = bytes;
        this.assetKey = assetKey;
        this.persistentPath = persistentPath;
        this.onComplete = oncomplete;
    }

    public void DoWork()
    {
        int size = 0;
        int offset = 0;
        byte[] data = new byte[1024 * 1024];
        Console.Write("Download data");
        Debug.Log("Download data size : " + bytes.Length);
        int length = 0;
        bool failed = false;

        String tempPath = persistentPath + ".tmp";

        // FileMode.Create truncates any temp file left over from an earlier run.
        FileStream fs = new FileStream(tempPath, FileMode.Create);

        GZipInputStream stream = new GZipInputStream(new MemoryStream(bytes));
        try
        {
            length = stream.Read(data, 0, data.Length);
        }
        catch (ICSharpCode.SharpZipLib.GZip.GZipException)
        {
            length = 0;
            failed = true;
            fs.Close();
            System.IO.File.Delete(tempPath);
            onComplete("error", string.Empty);
        }

        // Read returns 0 at the end of the stream, which ends the loop, and the catch sets length
        // to 0 to stop it as well.
        while (length > 0)
        {
            fs.Write(data, 0, length);
            try
            {
                length = stream.Read(data, 0, data.Length);
            }
            catch(ICSharpCode.SharpZipLib.GZip.GZipException)
            {
                length = 0;
                failed = true;
                fs.Close();
                System.IO.File.Delete(tempPath);
                onComplete("error", string.Empty);
            }
        }
        stream.Close();
        fs.Close();

        if (failed)
            return;

        // File.Move throws if the destination already exists, so the old file is deleted first.
        if (File.Exists(persistentPath))
            File.Delete(persistentPath);
        File.Move(tempPath, persistentPath);
        onComplete(assetKey, persistentPath);
    }
}
