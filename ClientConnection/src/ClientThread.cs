/*
 * Connects a TCP client to a server on its own thread and exchanges length-prefixed packets with
 * it. Run connects, polls the socket, splits received bytes with Package.GetPackagesFromBuffer,
 * and either hands each packet to the handler registered for its module or, for module 0, raises
 * one of the public delegates. Register, Authorize and SendPackage frame their payloads through
 * Pack, which stamps each packet with the next client packet number; the server supplies the
 * starting number in its PackageNumbers reply. Stop sends a quit packet, aborts the thread and
 * closes the socket.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Net;

namespace ClientConnection
{
    public class ClientThread
    {
        public enum ClientProtocol : short
        {
            RegistrationRequest,
            AuthorizationRequest,
            QuitRequest
        }
        public enum ServerProtocol : short
        {
            PackageNumbers,
            RegistrationAccepted,
            RegistrationDeclined,
            AuthorizationAccepted,
            AuthorizationDeclined,
            ClientQuit
        }
        //Поля

        private int ClientPackageNumber, ServerPackageNumber, Port;
        private string IPAdress;
        private Socket ClientSocket;
        private Thread ClientT;

        //Коллекция делегатов для обработки сервером
        private PackageProcessing[] ProcessPackage = new PackageProcessing[10];
        //Делегаты

        public delegate void ConnectAsGuestEvent();
        public ConnectAsGuestEvent ConnectedAsGuest;

        public delegate void ConnectEvent();
        public ConnectEvent Connected;

        public delegate void AcceptRegistration();
        public AcceptRegistration RegistrationAccepted;

        public delegate void DeclineRegistration();
        public DeclineRegistration RegistrationDeclined;

        public delegate void AcceptAuthorization();
        public AcceptAuthorization AuthorizationAccepted;

        public delegate void DeclineAuthorization();
        public DeclineAuthorization AuthorizationDeclined;

        public delegate bool PackageProcessing(Package Pack);

        /////////////////////////////////////////////////
        public ClientThread(int Port, string IPAdress)
        {
            this.Port = Port;           //Присваиваем порт
            this.IPAdress = IPAdress;   //Присваиваем IP
            // ClientSocket is only assigned inside Run, so sending is meaningful once Connected
            // has fired.
            ClientT = new Thread(Run);  //Создаем новый поток и запускаем его
            ClientT.Start();
        }
        /// <summary>
        /// Body of client thread
        /// </summary>
        public void Run()
        {
            try   //Соединяемся с сервером
            {
                ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                ClientSocket.Connect(new IPEndPoint(IPAddress.Parse(IPAdress), Port));
            }
            catch (Exception)
            {
                MessageBox.Show("Cannot connect to: " + IPAdress + "-" + Port.ToString());
                Application.Exit();
                return;
            }
            //Обрабатываем
            while (true)
            {
                try
                {
                    // Polls in 10 ms steps until bytes arrive, then reads everything currently
                    // buffered in one call; GetPackagesFromBuffer returns only the complete
                    // packets in that block.
                    while (ClientSocket.Available < 1)  //Если нет сообщений спим
                        Thread.Sleep(10);

                    byte[] Data = new byte[ClientSocket.Available];
                    ClientSocket.Receive(Data); //Сообщения пришли обработаем
                    Package[] Packs = Package.GetPackagesFromBuffer(Data);

                    foreach (Package Pack in Packs)
                    {
                        if (Pack.ModuleNumber > 0)
                            ProcessPackage[Pack.ModuleNumber](Pack);
                        else
                        {
                            // The delegates are called without a null check, so each must be
                            // assigned before the server sends that reply; an unassigned one
                            // throws and ends the client through the general catch below.
                            switch ((ServerProtocol)Pack.OperationNumber)
                            {
                                case ServerProtocol.PackageNumbers:
                                    // The counters are set before Connected is raised, so packets
                                    // sent from that handler already continue from the server's
                                    // number.
                                    PackageNumbersRequest(Pack.PackageData);
                                    Connected();
                                    break;
                                case ServerProtocol.RegistrationAccepted:       //Регистрация прошла успешно
                                    RegistrationAccepted();
                                    break;
                                case ServerProtocol.RegistrationDeclined:       //Регистрация не прошла
                                    RegistrationDeclined();
                                    break;
                                case ServerProtocol.AuthorizationAccepted:      //Вход выполнен
                                    AuthorizationAccepted();
                                    break;
                                case ServerProtocol.AuthorizationDeclined:      //Вход не выполнен по каким-либо причинам
                                    AuthorizationDeclined();
                                    break;
                            }
                        }
                    }
                }
                catch (ThreadAbortException)   //Stop
                {
                    break;
                }
                catch (Exception)
                {
                    Thread.Sleep(100);
                    MessageBox.Show("Server Connection Error!!!");
                    Application.Exit();
                    break;
                }
            }
        }
        //Регистрация обработчика пакетов модуля
        public void AddPackageProcessing(PackageProcessing Processing, byte ModuleNum)
        {
            // A later registration for the same module replaces the earlier handler.
            ProcessPackage[ModuleNum] = Processing;
        }
        /// <summary>
        /// Остановка клиента
        /// </summary>
        public void Stop()
        {
            try
            {
                // Quit is a module-0 packet with an empty payload, 13 bytes on the wire; a failed
                // send is ignored so shutdown still proceeds.
                ClientSocket.Send(Pack(new byte[0], 0, (short)ClientProtocol.QuitRequest));
            }
            catch(Exception)
            { }
            // The thread is aborted before the socket closes; closing first would make the polling
            // loop fail on the closed socket and show the connection error.
            ClientT.Abort();
            ClientSocket.Close();
        }
        //Получить значения номеров пакетов
        private void PackageNumbersRequest(byte[] buffer)
        {
            unsafe
            {
                // Reads two native-order ints: payload bytes 0–3 become the client counter used by
                // Pack, bytes 4–7 the server counter, so the payload must hold at least 8 bytes.
                fixed (byte* ptr = &buffer[0])
                {
                    ClientPackageNumber = *(int*)ptr;
                    ServerPackageNumber = *(int*)(ptr + 4);
                }
            }
        }
        /// <summary>
        /// Отправить запрос регистрации
        /// </summary>
        /// <param name="UserName">Имя Пользователя</param>
        /// <param name="Password">Пароль</param>
        public void Register(string UserName, string Password, byte ModuleNum)
        {
            int _UserNameByteCount = Encoding.Unicode.GetByteCount(UserName);
            int _PasswordByteCount = Encoding.Unicode.GetByteCount(Password);
            // Payload layout: length byte, UTF-16 user name, length byte, UTF-16 password, module
            // number. For "ab" and "xyz" the counts are 4 and 6, giving 13 bytes: [0]=4, name at
            // 1–4, [5]=6, password at 6–11, [12]=module.
            byte[] buffer = new byte[_UserNameByteCount + _PasswordByteCount + 3];              //Store Data
            buffer[0] = (byte)_UserNameByteCount;
            buffer[_UserNameByteCount + 1] = (byte)_PasswordByteCount;
            Encoding.Unicode.GetBytes(UserName, 0, UserName.Length, buffer, 1);
            Encoding.Unicode.GetBytes(Password, 0, Password.Length, buffer, _UserNameByteCount + 2);
            buffer[buffer.Length - 1] = ModuleNum;
            // The request always goes out as module 0; the target module travels only inside the
            // payload.
            ClientSocket.Send(Pack(buffer, 0, (short)ClientProtocol.RegistrationRequest));
        }
        /// <summary>
        /// Prepends the 13-byte header in native byte order: total length at 0, packet number at 2,
        /// zero at 6, module at 10, operation at 11, payload from 13; a 5-byte payload yields an
        /// 18-byte packet. Each call consumes one ClientPackageNumber.
        /// </summary>
        public unsafe byte[] Pack(byte[] buffer, byte ModuleNumber, short OperationNumber)
        {
            byte[] ServerData = new byte[buffer.Length + Package.AdditionalPackageLength];
            fixed (byte* ptr = &ServerData[0])
            {
                *(short*)(ptr) = (short)ServerData.Length;
                *(int*)(ptr + 2) = ClientPackageNumber++;
                *(int*)(ptr + 6) = 0;
                *(ptr + 10) = ModuleNumber;
                *(short*)(ptr + 11) = OperationNumber;
            }
            Array.Copy(buffer, 0, ServerData, 13, buffer.Length);
            return ServerData;
        }
        /// <summary>
        ///Отправка запроса авторизации наа сервер
        /// </summary>
        /// <param name="UserName">Имя пользователя</param>
        /// <param name="Password">Пароль</param>
        public void Authorize(string UserName, string Password, byte ModuleNum)
        {
            int _UserNameByteCount = Encoding.Unicode.GetByteCount(UserName);
            int _PasswordByteCount = Encoding.Unicode.GetByteCount(Password);
            byte[] buffer = new byte[_UserNameByteCount + _PasswordByteCount + 3];              //Store Data
            buffer[0] = (byte)_UserNameByteCount;
            buffer[_UserNameByteCount + 1] = (byte)_PasswordByteCount;
            Encoding.Unicode.GetBytes(UserName, 0, UserName.Length, buffer, 1);
            Encoding.Unicode.GetBytes(Password, 0, Password.Length, buffer, _UserNameByteCount + 2);
            buffer[buffer.Length - 1] = ModuleNum;
            // Same payload layout as Register; only the operation number differs.
            ClientSocket.Send(Pack(buffer, 0, (short)ClientProtocol.AuthorizationRequest));
        }
        public void SendPackage(byte[] buffer, byte Module, short OperationNumber)
        {
            // Unlike Register and Authorize, a send failure here shows a message and exits instead
            // of reaching the caller.
            try
            {
                ClientSocket.Send(Pack(buffer, Module, OperationNumber));
            }
            catch(Exception)
            {
                MessageBox.Show("Server Connection Error!!!");
                Application.Exit();
            }
        }
    }
}
