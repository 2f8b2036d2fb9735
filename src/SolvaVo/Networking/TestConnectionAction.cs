/*
 * Runs a TCP listener on a worker thread as a CustomAction and writes whatever one connected peer
 * sends to the developer log. InitAction starts the thread. Dowrk binds to ServerPort, accepts a
 * single client and reads from it in a loop until Socket_Thread_Flag is cleared or a read throws.
 * CancelAction runs on another thread, clears the flag and closes both sockets. The listener,
 * client, stream and flag are shared between the two threads.
 */
using ProjectBrataDor.Utils;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SolvaVo.Networking
{
    public class TestConnectionAction : CustomAction
    {
        private Thread Socket_Thread;
        private Socket SeverSocket;
        private IPEndPoint ipep;
        private Socket client;
        private NetworkStream recvStm;

        private bool Socket_Thread_Flag = true;
        private int ServerPort;

        public TestConnectionAction(int serverPort)
        {
            ServerPort = serverPort;
        }

        public override string Info()
        {
            return "TestConnectionAction";
        }

        public override void InitAction()
        {
            SocketInit();
        }

        /// <summary>
        /// Closing the sockets matters because the worker may be blocked in Accept or Read, where
        /// the flag is not looked at. Closing makes that call throw, and the catch then ends the
        /// thread.
        /// </summary>
        public override void CancelAction()
        {
            Socket_Thread_Flag = false;
            if (client != null)
                client.Close();
            if (SeverSocket != null)
                SeverSocket.Close();
        }

        void SocketInit()
        {
            Socket_Thread = new Thread(Dowrk);
            Socket_Thread_Flag = true;
            Socket_Thread.Start();
        }
        void Dowrk()
        {
            try
            {
                //创建监听套接字
                SeverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                //绑定IP和端口
                ipep = new IPEndPoint(IPAddress.Any, ServerPort);
                // The first listener binds to the given port on all local IPv4 addresses.
                SeverSocket.Bind(ipep);

                //设置监听队列的长度
                SeverSocket.Listen(10);

                //创建与客户端通信的套接字            
                client = SeverSocket.Accept();
                recvStm = new NetworkStream(client);
            }
            catch
            {
                // If Bind fails, for example because the port is in use, or if Accept is broken by
                // a cancel, the listener is closed and the thread ends before the read loop.
                if (SeverSocket != null)
                    SeverSocket.Close();
                return;
            }

            while (Socket_Thread_Flag) 
            {
                //定义一个缓冲区
                byte[] buffer = new byte[1024*80];

                try
                {
                    //从客户端读取数据
                    int size = recvStm.Read(buffer, 0, buffer.Length);
                    // A read of zero bytes means the peer closed the link. The listener is then
                    // rebuilt on the next port after the given one and waits for a new peer.
                    if (size == 0)
                    {
                        client.Close();
                        SeverSocket.Close();
                        SeverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        //绑定IP和端口
                        ipep = new IPEndPoint(IPAddress.Any, ServerPort + 1);
                        // With ServerPort 7000, the first peer is accepted on 7000. After that
                        // peer closes, the new listener uses 7001, and after any later close it
                        // stays on 7001, because the offset is always one from ServerPort.
                        SeverSocket.Bind(ipep);
                        //设置监听队列的长度
                        SeverSocket.Listen(10);
                        client = SeverSocket.Accept();
                        recvStm = new NetworkStream(client);
                    }
                    else 
                    {
                        // TCP keeps no message boundaries, so one log entry may hold part of a
                        // send or several sends together. At most 81920 bytes are read at once.
                        DeveloperLog.Log(Encoding.Default.GetString(buffer, 0, size), DeveloperLog.LogType.COMMON);
                    }
                }
                catch
                {
                    Socket_Thread_Flag = false;

                    //关闭与客户端的通信连接
                    client.Close();

                    //关闭监听的套接字
                    SeverSocket.Close();
                }


            }            
        }
        public override void RegisterMessages()
        {
        }

        public override void UnregisterMessages()
        {
        }
    }
}
