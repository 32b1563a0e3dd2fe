using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ClientConnection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A listener on 127.0.0.1 (any free port) that plays the game server, and the ClientThread
/// connected to it.
/// </summary>
class TestServer : IDisposable
{
    TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
    public Socket Socket;
    public ClientThread Connection;

    // Prepare sets the client's delegates before the server says anything.
    public TestServer(Action<ClientThread> Prepare)
    {
        Listener.Start();
        Connection = new ClientThread(((IPEndPoint)Listener.LocalEndpoint).Port, "127.0.0.1");
        Prepare(Connection);
        Socket = Listener.AcceptSocket();
        Socket.ReceiveTimeout = 5000;
    }

    public static byte[] Packet(byte Module, short Operation, byte[] Data)
    {
        byte[] Buffer = new byte[Data.Length + Package.AdditionalPackageLength];
        BitConverter.GetBytes((short)Buffer.Length).CopyTo(Buffer, 0);
        Buffer[10] = Module;
        BitConverter.GetBytes(Operation).CopyTo(Buffer, 11);
        Data.CopyTo(Buffer, Package.AdditionalPackageLength);
        return Buffer;
    }

    public void Send(byte Module, short Operation, byte[] Data)
    {
        Socket.Send(Packet(Module, Operation, Data));
    }

    byte[] Read(int Count)
    {
        byte[] Buffer = new byte[Count];
        for (int Got = 0; Got < Count; )
            Got += Socket.Receive(Buffer, Got, Count - Got, SocketFlags.None);
        return Buffer;
    }

    public Package Receive()
    {
        byte[] Head = Read(Package.AdditionalPackageLength);
        short Length = BitConverter.ToInt16(Head, 0);
        return new Package(Length, BitConverter.ToInt32(Head, 2), BitConverter.ToInt32(Head, 6), BitConverter.ToInt16(Head, 11), Head[10],
            Read(Length - Package.AdditionalPackageLength));
    }

    // Waits up to five seconds for what the client thread does, handling this thread's window
    // messages meanwhile (a lobby with a window handles its packets on its own thread).
    public static bool Until(Func<bool> Condition)
    {
        for (int i = 0; i < 250 && !Condition(); i++)
        {
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(20);
        }
        return Condition();
    }

    public void Dispose()
    {
        Connection.Stop();
        Socket.Close();
        Listener.Stop();
    }
}
