using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;

// An FTP server on the loopback address for the tests, with FtpManager's account; FTP_ADDRESS points at its FreeBlades folder.
public sealed class LocalFtpServer : IDisposable
{
    /// <summary>
    /// Accepts only the single login FtpManager itself uses. Any other name or password gets
    /// InvalidLogin.
    /// </summary>
    sealed class Account : IMembershipProvider
    {
        public Task<MemberValidationResult> ValidateUserAsync(string username, string password)
        {
            if (username != FtpManager.FTP_USERNAME || password != FtpManager.FTP_PASSWORD)
            {
                return Task.FromResult(new MemberValidationResult(MemberValidationStatus.InvalidLogin));
            }
            var user = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimsIdentity.DefaultNameClaimType, username) }, "ftp"));
            return Task.FromResult(new MemberValidationResult(MemberValidationStatus.AuthenticatedUser, user));
        }
    }

    readonly ServiceProvider services;
    readonly IFtpServerHost host;
    public readonly string Folder;
    public readonly string Address;

    public LocalFtpServer()
    {
        // A fresh root per instance, so servers in parallel tests never share files. Only its
        // FreeBlades subfolder is created, to match the path in Address.
        string root = Path.Combine(Path.GetTempPath(), "ftp-" + Guid.NewGuid().ToString("N"));
        Folder = Path.Combine(root, "FreeBlades");
        Directory.CreateDirectory(Folder);
        // Binding port 0 makes the OS pick a free loopback port. The probe is stopped right away
        // so the FTP server can bind that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var collection = new ServiceCollection();
        // The FTP root is the temp root rather than Folder, so "/FreeBlades/" in Address resolves
        // to Folder.
        collection.Configure<DotNetFileSystemOptions>(o => o.RootPath = root);
        collection.Configure<FtpServerOptions>(o => { o.ServerAddress = IPAddress.Loopback.ToString(); o.Port = port; });
        collection.AddFtpServer(builder => builder.UseDotNetFileSystem());
        collection.AddSingleton<IMembershipProvider, Account>();
        services = collection.BuildServiceProvider();
        host = services.GetRequiredService<IFtpServerHost>();
        // Blocks until the host is started, so FTP_ADDRESS is published only once the server has
        // been started.
        host.StartAsync(CancellationToken.None).Wait();
        Address = "ftp://" + IPAddress.Loopback + ":" + port + "/FreeBlades/";
        Environment.SetEnvironmentVariable("FTP_ADDRESS", Address);
    }

    public void Dispose()
    {
        // The variable is cleared first, so nothing reads the address of a server that is
        // stopping.
        Environment.SetEnvironmentVariable("FTP_ADDRESS", null);
        host.StopAsync(CancellationToken.None).Wait();
        services.Dispose();
        // Removes the whole temp root, the parent of Folder, including everything uploaded.
        Directory.Delete(Path.GetDirectoryName(Folder), true);
    }
}
