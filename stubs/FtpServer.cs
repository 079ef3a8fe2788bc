// Stand-in for the FTP server library, served by FubarDev.FtpServer.
using FubarDev.FtpServer;
using FubarDev.FtpServer.Commands;
using FubarDev.FtpServer.Features;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace ObdeNix.FTPServer.Core
{
    public class FtpServer : IDisposable, IFtpCommandMiddleware
    {
        ServiceProvider _provider;

        public static event EventHandler<string> NewFileTransfer;

        public FtpServer(bool value)
        {
        }

        public void Start(IPAddress address, int port)
        {
            this._provider ??= new ServiceCollection()
                .AddFtpServer(b => b.UseDotNetFileSystem().EnableAnonymousAuthentication())
                .Configure<FtpServerOptions>(o => { o.ServerAddress = address.ToString(); o.Port = port; })
                .AddSingleton<IFtpCommandMiddleware>(this)
                .BuildServiceProvider();
            this._provider.GetRequiredService<IFtpServerHost>().StartAsync().Wait();
        }

        public async Task InvokeAsync(FtpExecutionContext context, FtpCommandExecutionDelegate next)
        {
            await next(context);
            if (context.Command.Name == "STOR")
            {
                DotNetDirectoryEntry folder = (DotNetDirectoryEntry)context.Connection.Features.Get<IFileSystemFeature>().CurrentDirectory;
                FtpServer.NewFileTransfer?.Invoke(this, Path.Combine(folder.DirectoryInfo.FullName, context.Command.Argument));
            }
        }

        public void Dispose()
        {
            this._provider?.Dispose();
        }
    }
}
