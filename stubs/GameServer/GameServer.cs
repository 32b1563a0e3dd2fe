// STAND-IN for the game server, which is not part of this project. It keeps who is online,
// invitations and games in memory and relays between the clients, as ../shared/PROTOCOL.md
// describes: no ratings, no chess rules, nothing saved. Listens on 127.0.0.1 port 8000.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ClientConnection;
using ClientInterface;

namespace GameServer
{
    class Client
    {
        public Socket ClientSocket;
        public Player Player;
        public Game Game;
        public bool OffersDraw, OffersAbort;
    }

    class Game
    {
        public int Id;
        public Client White, Black;
        public int WhiteTime, BlackTime, AddTime;
        public DateTime LastMove = DateTime.Now;
        public List<byte> Moves = new List<byte>();
        public List<Client> Watchers = new List<Client>();
    }

    class Invite
    {
        public Client From, To;
        public GameColor Color;     //colour the inviter wants
        public byte Minutes, Seconds;
    }

    static class Server
    {
        static readonly object Lock = new object();
        static readonly Dictionary<string, string> Passwords = new Dictionary<string, string>();
        static readonly List<Client> Online = new List<Client>();
        static readonly List<Invite> Invites = new List<Invite>();
        static readonly Random Rnd = new Random();
        static int GameCount = 0;

        static void Main()
        {
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 8000);
            Listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            Listener.Start();
            Console.WriteLine("Stand-in game server on 127.0.0.1:8000");
            while (true)
            {
                Client NewClient = new Client();
                NewClient.ClientSocket = Listener.AcceptSocket();
                new Thread(() => Serve(NewClient)).Start();
            }
        }

        static void Serve(Client C)
        {
            byte[] Rest = new byte[0];
            try
            {
                lock (Lock)
                    Send(C, 0, 0, new byte[8]);     //PackageNumbers: client and server number 0
                byte[] Buffer = new byte[65536];
                int Count;
                while ((Count = C.ClientSocket.Receive(Buffer)) > 0)
                {
                    byte[] Data = new byte[Rest.Length + Count];
                    Array.Copy(Rest, Data, Rest.Length);
                    Array.Copy(Buffer, 0, Data, Rest.Length, Count);
                    int Used = 0;
                    foreach (Package Pack in Package.GetPackagesFromBuffer(Data))
                    {
                        Used += Pack.Length;
                        lock (Lock)
                            if (!Process(C, Pack))
                                return;
                    }
                    Rest = new byte[Data.Length - Used];
                    Array.Copy(Data, Used, Rest, 0, Rest.Length);
                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine("Connection ended: " + Ex.Message);
            }
            finally
            {
                lock (Lock)
                    Quit(C);
                C.ClientSocket.Close();
            }
        }

        static void Send(Client C, byte Module, short Operation, byte[] Data)
        {
            byte[] Buffer = new byte[Data.Length + Package.AdditionalPackageLength];
            BitConverter.GetBytes((short)Buffer.Length).CopyTo(Buffer, 0);
            Buffer[10] = Module;
            BitConverter.GetBytes(Operation).CopyTo(Buffer, 11);
            Data.CopyTo(Buffer, Package.AdditionalPackageLength);
            try
            {
                C.ClientSocket.Send(Buffer);
            }
            catch (Exception)
            { }
        }

        static byte[] Join(params byte[][] Parts)
        {
            List<byte> Res = new List<byte>();
            foreach (byte[] Part in Parts)
                Res.AddRange(Part);
            return Res.ToArray();
        }

        static byte[] Name(string UserName)
        {
            byte[] Bytes = Encoding.Unicode.GetBytes(UserName);
            return Join(new byte[] { (byte)Bytes.Length }, Bytes);
        }

        static byte[] LongForm(Player P)
        {
            return Join(P.GetPlayerInfoBuffer(), new byte[] { P.Minutes, P.Seconds, (byte)P.PlayerColor });
        }

        static Client Find(string UserName)
        {
            return Online.Find(C => C.Player.UserName == UserName);
        }

        static void ToAll(short Operation, byte[] Data)
        {
            foreach (Client C in Online)
                Send(C, 1, Operation, Data);
        }

        /// <summary>
        /// Handles one packet; false ends the connection.
        /// </summary>
        static bool Process(Client C, Package Pack)
        {
            byte[] D = Pack.PackageData;
            if (Pack.ModuleNumber == 0)
            {
                if (Pack.OperationNumber == 2)      //QuitRequest
                    return false;
                string UserName = Encoding.Unicode.GetString(D, 1, D[0]);
                string Password = Encoding.Unicode.GetString(D, D[0] + 2, D[D[0] + 1]);
                if (Pack.OperationNumber == 0)      //RegistrationRequest
                {
                    bool Free = UserName.Length > 0 && !Passwords.ContainsKey(UserName);
                    if (Free)
                        Passwords[UserName] = Password;
                    Send(C, 0, (short)(Free ? 1 : 2), new byte[0]);
                }
                else if (Pack.OperationNumber == 1 && C.Player == null && Passwords.ContainsKey(UserName)
                    && Passwords[UserName] == Password && Find(UserName) == null)
                {
                    Send(C, 0, 3, new byte[0]);
                    C.Player = new Player(UserName);
                    Online.Add(C);
                    Send(C, 1, 2, LongForm(C.Player));
                    foreach (Client Other in Online)
                    {
                        Send(C, 1, 3, Other.Player.GetPlayerInfoBuffer());
                        if (Other != C)
                            Send(Other, 1, 3, C.Player.GetPlayerInfoBuffer());
                    }
                }
                else
                    Send(C, 0, 4, new byte[0]);
                return true;
            }
            if (C.Player == null)
                return true;
            Game G = C.Game;
            switch ((ClientInterfaceProtocol)Pack.OperationNumber)
            {
                case ClientInterfaceProtocol.UpdateUserSettings:
                    C.Player.PlayerColor = (GameColor)D[0];
                    C.Player.Minutes = D[1];
                    C.Player.Seconds = D[2];
                    break;
                case ClientInterfaceProtocol.GameChatMessage:
                    int Id = BitConverter.ToInt32(D, D.Length - 4);
                    foreach (Client Other in Online)
                        if (Other.Game != null && Other.Game.Id == Id)
                        {
                            foreach (Client Receiver in new List<Client>(Other.Game.Watchers) { Other.Game.White, Other.Game.Black })
                                Send(Receiver, 1, 1, D);
                            break;
                        }
                    break;
                case ClientInterfaceProtocol.ChatMessage:
                    ToAll(4, D);
                    break;
                case ClientInterfaceProtocol.Invite:
                    InviteTo(C, D);
                    break;
                case ClientInterfaceProtocol.AcceptChallenge:
                    Accept(C, Encoding.Unicode.GetString(D));
                    break;
                case ClientInterfaceProtocol.DeclineChallenge:
                    Invite Declined = Invites.Find(I => I.To == C && I.From.Player.UserName == Encoding.Unicode.GetString(D));
                    if (Declined != null)
                    {
                        Invites.Remove(Declined);
                        Send(Declined.From, 1, 9, Encoding.Unicode.GetBytes(C.Player.UserName));
                    }
                    break;
                case ClientInterfaceProtocol.DeclineSend:
                    Invite Withdrawn = Invites.Find(I => I.From == C && I.To.Player.UserName == Encoding.Unicode.GetString(D));
                    if (Withdrawn != null)
                    {
                        Invites.Remove(Withdrawn);
                        Send(Withdrawn.To, 1, 19, Encoding.Unicode.GetBytes(C.Player.UserName));
                    }
                    break;
                case ClientInterfaceProtocol.MoveDone:
                    if (G != null)
                        Move(C, G, D);
                    break;
                case ClientInterfaceProtocol.Resign:
                    if (G != null)
                        Resign(C, G);
                    break;
                case ClientInterfaceProtocol.MessageToDraw:
                    if (G != null)
                        Offer(C, G, true);
                    break;
                case ClientInterfaceProtocol.MessageToAbort:
                    if (G != null)
                        Offer(C, G, false);
                    break;
                case ClientInterfaceProtocol.GameWatch:
                    Client Watched = Find(Encoding.Unicode.GetString(D));
                    if (Watched == null || Watched.Game == null)
                    {
                        Send(C, 1, 18, Encoding.Unicode.GetBytes("Server : " + Encoding.Unicode.GetString(D) + " is not playing"));
                        break;
                    }
                    Game W = Watched.Game;
                    Send(C, 1, 25, Join(Name(W.White.Player.UserName), Name(W.Black.Player.UserName), BitConverter.GetBytes(W.Id),
                        BitConverter.GetBytes(W.WhiteTime), BitConverter.GetBytes(W.BlackTime)));
                    Send(C, 1, 26, Join(W.Moves.ToArray(), BitConverter.GetBytes(W.Id)));
                    W.Watchers.Add(C);
                    break;
            }
            return true;
        }

        static void InviteTo(Client C, byte[] D)
        {
            Client To = Find(Encoding.Unicode.GetString(D, 1, D[0]));
            if (To == null || To == C)
                return;
            Invites.RemoveAll(I => I.From == C && I.To == To);
            Invite New = new Invite { From = C, To = To, Color = (GameColor)D[D[0] + 1], Minutes = D[D[0] + 2], Seconds = D[D[0] + 3] };
            Invites.Add(New);
            Send(C, 1, 7, D);
            // The invited player sees the colour he will play.
            GameColor Other = New.Color == GameColor.White ? GameColor.Black : New.Color == GameColor.Black ? GameColor.White : GameColor.Random;
            Send(To, 1, 6, Join(Name(C.Player.UserName), new byte[] { (byte)Other, New.Minutes, New.Seconds }));
        }

        static void Accept(Client C, string Inviter)
        {
            Invite Inv = Invites.Find(I => I.To == C && I.From.Player.UserName == Inviter);
            if (Inv == null || Inv.From.Game != null || C.Game != null)
                return;
            bool InviterWhite = Inv.Color == GameColor.White || (Inv.Color == GameColor.Random && Rnd.Next(2) == 0);
            Game G = new Game { Id = ++GameCount, White = InviterWhite ? Inv.From : C, Black = InviterWhite ? C : Inv.From };
            G.WhiteTime = G.BlackTime = Inv.Minutes * 60;
            G.AddTime = Inv.Seconds;
            Invites.RemoveAll(I => I.From == C || I.To == C || I.From == Inv.From || I.To == Inv.From);
            foreach (Client P in new Client[] { G.White, G.Black })
            {
                Client Partner = P == G.White ? G.Black : G.White;
                P.Game = G;
                P.OffersDraw = P.OffersAbort = false;
                P.Player.PlayerStatus = Status.Playing;
                Send(P, 1, 10, Join(Name(Partner.Player.UserName), new byte[] { (byte)(P == G.White ? 0 : 1), Inv.Minutes, Inv.Seconds, 0, 0, 0, 0 },
                    BitConverter.GetBytes(G.Id)));
            }
            ToAll(11, LongForm(G.White.Player));
            ToAll(11, LongForm(G.Black.Player));
        }

        static void Move(Client C, Game G, byte[] D)
        {
            Client Partner = C == G.White ? G.Black : G.White;
            int Left = (C == G.White ? G.WhiteTime : G.BlackTime) - (int)(DateTime.Now - G.LastMove).TotalSeconds + G.AddTime;
            if (C == G.White)
                G.WhiteTime = Left;
            else
                G.BlackTime = Left;
            G.LastMove = DateTime.Now;
            byte[] Five = new byte[] { D[0], D[1], D[2], D[3], D[4] };
            G.Moves.AddRange(Five);

            int Shown = Math.Max(Left, 0);
            byte[] Time = new byte[] { (byte)(Shown / 60), (byte)(Shown % 60) };
            byte[] Done = Join(BitConverter.GetBytes(G.Id), Five, Time);
            foreach (Client Receiver in new List<Client>(G.Watchers) { Partner })
                Send(Receiver, 1, 12, Done);
            Send(C, 1, 17, Join(BitConverter.GetBytes(G.Id), Time));

            // A move instead of an answer declines the partner's open offers.
            if (Partner.OffersDraw)
                Send(Partner, 1, 21, BitConverter.GetBytes(G.Id));
            if (Partner.OffersAbort)
                Send(Partner, 1, 23, BitConverter.GetBytes(G.Id));
            Partner.OffersDraw = Partner.OffersAbort = false;

            if (Left < 0)
            {
                Send(C, 1, 14, new byte[0]);
                Send(Partner, 1, 15, new byte[0]);
                End(G, C == G.White ? GameResult.BlackWon : GameResult.WhiteWon);
            }
        }

        static void Resign(Client C, Game G)
        {
            Send(C == G.White ? G.Black : G.White, 1, 13, new byte[0]);
            End(G, C == G.White ? GameResult.WhiteResigned : GameResult.BlackResigned);
        }

        static void Offer(Client C, Game G, bool Draw)
        {
            Client Partner = C == G.White ? G.Black : G.White;
            if (Draw ? Partner.OffersDraw : Partner.OffersAbort)
            {
                foreach (Client P in new Client[] { C, Partner })
                    Send(P, 1, (short)(Draw ? 16 : 24), Draw ? new byte[0] : BitConverter.GetBytes(G.Id));
                End(G, Draw ? GameResult.DrawnByAgreement : GameResult.AbortedAgreement);
                return;
            }
            if (Draw)
                C.OffersDraw = true;
            else
                C.OffersAbort = true;
            Send(Partner, 1, (short)(Draw ? 20 : 22), BitConverter.GetBytes(G.Id));
        }

        /// <summary>
        /// Tells the watchers the result and makes both players Free again.
        /// </summary>
        static void End(Game G, GameResult Result)
        {
            foreach (Client Watcher in G.Watchers)
                Send(Watcher, 1, 27, Join(BitConverter.GetBytes(G.Id), new byte[] { (byte)Result }));
            foreach (Client P in new Client[] { G.White, G.Black })
            {
                P.Game = null;
                P.Player.PlayerStatus = Status.Free;
                ToAll(11, LongForm(P.Player));
            }
        }

        static void Quit(Client C)
        {
            if (!Online.Remove(C))
                return;
            if (C.Game != null)
                Resign(C, C.Game);
            foreach (Client Other in Online)
                if (Other.Game != null)
                    Other.Game.Watchers.Remove(C);
            Invites.RemoveAll(I => I.From == C || I.To == C);
            ToAll(5, Encoding.Unicode.GetBytes(C.Player.UserName));
        }
    }
}
