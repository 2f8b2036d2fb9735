/*
 * Uploads and downloads UTF-8 text files on an FTP server whose base URL comes from the
 * FTP_ADDRESS environment variable, with a built-in default. Both public methods get their request
 * from CreateRequest, which appends the file name to the base address and sets the FTP method,
 * fixed credentials and binary mode, so the UTF-8 bytes are sent and received unaltered. Each call
 * is synchronous and blocks until the server answers.
 */
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

public class FtpManager
{
    /// <summary>
    /// This is read on every request, so changing the variable redirects later calls. fileName is
    /// appended directly, so the address must end with a separator.
    /// </summary>
    public static string FTP_ADDRESS => System.Environment.GetEnvironmentVariable("FTP_ADDRESS") ?? "ftp://ftp.studio.example/FreeBlades/";
    public const string FTP_USERNAME = "example-user";
    public const string FTP_PASSWORD = "YOUR_FTP_PASSWORD";

#pragma warning disable SYSLIB0014
    /// <summary>
    /// Stores text as fileName under FTP_ADDRESS, replacing any file of that name.
    /// </summary>
    public static void Upload(string text, string fileName)
    {
        byte[] data = Encoding.UTF8.GetBytes(text);
        FtpWebRequest request = CreateRequest(fileName, WebRequestMethods.Ftp.UploadFile);
        request.ContentLength = data.Length;
        using (Stream stream = request.GetRequestStream())
        {
            stream.Write(data, 0, data.Length);
        }
        request.GetResponse().Close();
    }

    /// <summary>
    /// Throws when the file can't be fetched.
    /// </summary>
    public static string Download(string fileName)
    {
        FtpWebRequest request = CreateRequest(fileName, WebRequestMethods.Ftp.DownloadFile);
        using (WebResponse response = request.GetResponse())
        using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
        {
            return reader.ReadToEnd();
        }
    }

    static FtpWebRequest CreateRequest(string fileName, string method)
    {
        FtpWebRequest request = (FtpWebRequest)WebRequest.Create(FTP_ADDRESS + fileName);
        request.Method = method;
        request.Credentials = new NetworkCredential(FTP_USERNAME, FTP_PASSWORD);
        request.UseBinary = true;
        return request;
    }
#pragma warning restore SYSLIB0014
}
