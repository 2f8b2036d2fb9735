using UnityEngine;

/// <summary>
/// Upload endpoint and credentials held as constants.
/// </summary>
public class FtpManager
{
    public const string FTP_ADDRESS = "ftp://ftp.studio.example/FreeBlades/";
    public const string FTP_USERNAME = "example-user";
    public const string FTP_PASSWORD = "YOUR_FTP_PASSWORD";
}
