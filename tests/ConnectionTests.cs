/*
 * Checks a client connection against a TestServer socket. Module 0 packets from the server reach
 * the Connected and registration/authorization delegates. Module 1 packets reach handlers
 * registered with AddPackageProcessing, and a handler that throws ends in a message box. Register
 * and Authorize send the name and password in the expected layout and with the expected package
 * numbers.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ClientConnection;
using Xunit;

public class ConnectionTests
{
    [Fact]
    public void ServerRepliesReachTheirDelegates()
    {
        string Calls = "";
        using (TestServer S = new TestServer(C =>
        {
            // Each delegate appends its own marker, so the string records both which delegates ran
            // and their order.
            C.Connected = () => Calls += "C";
            C.RegistrationAccepted = () => Calls += "1";
            C.RegistrationDeclined = () => Calls += "2";
            C.AuthorizationAccepted = () => Calls += "3";
            C.AuthorizationDeclined = () => Calls += "4";
            // The handler appends the operation number and the first data byte, so operation 7
            // with data 9 adds "m79".
            C.AddPackageProcessing(Pack => { Calls += "m" + Pack.OperationNumber + Pack.PackageData[0]; return true; }, 1);
        }))
        {
            // Operation 0 of module 0 carries eight bytes, two package numbers, and its arrival
            // fires Connected.
            S.Send(0, 0, new byte[8]);
            Assert.True(TestServer.Until(() => Calls == "C"));
            for (short Operation = 1; Operation <= 4; Operation++)
                S.Send(0, Operation, new byte[0]);
            // Module 0 operations 1 to 4 map one to one to the four reply delegates.
            Assert.True(TestServer.Until(() => Calls == "C1234"), Calls);

            // Two packets in one send are cut apart.
            S.Socket.Send(TestServer.Packet(0, 1, new byte[0]).Concat(TestServer.Packet(1, 7, new byte[] { 9 })).ToArray());
            // Both packets arrive in one send, and each must be cut apart and handled once.
            Assert.True(TestServer.Until(() => Calls == "C12341m79"), Calls);
        }
    }

    [Fact]
    public void AFailedPacketIsReported()
    {
        using (TestServer S = new TestServer(C => C.AddPackageProcessing(Pack => { throw new InvalidOperationException(); }, 1)))
        {
            // The error is shown in a message box (Mono's MessageBoxForm); Stop then ends the thread.
            S.Send(1, 3, new byte[0]);
            Assert.True(TestServer.Until(() => Application.OpenForms.Cast<Form>().Any(F => F.GetType().Name == "MessageBoxForm")));
        }
    }

    [Fact]
    public void RegisterAndAuthorizeSendNameAndPassword()
    {
        bool Connected = false;
        using (TestServer S = new TestServer(C => C.Connected = () => Connected = true))
        {
            // The first number, 5, becomes the client's next package number, so Register goes out
            // as package 5 and Authorize as package 6.
            S.Send(0, 0, BitConverter.GetBytes(5).Concat(BitConverter.GetBytes(9)).ToArray());
            Assert.True(TestServer.Until(() => Connected));
            // Expected layout: the byte count 6 (three UTF-16 characters), "ann", the byte count
            // 4, "pw", then the trailing 1 passed to both calls.
            byte[] Expected = new byte[] { 6 }.Concat(Encoding.Unicode.GetBytes("ann")).Concat(new byte[] { 4 })
                .Concat(Encoding.Unicode.GetBytes("pw")).Concat(new byte[] { 1 }).ToArray();

            S.Connection.Register("ann", "pw", 1);
            Package Pack = S.Receive();
            Assert.Equal(new object[] { 0, 0, 5, 0 }, new object[] { (int)Pack.ModuleNumber, (int)Pack.OperationNumber, Pack.PackageNumber, Pack.Time });
            Assert.Equal(Expected, Pack.PackageData);

            S.Connection.Authorize("ann", "pw", 1);
            Pack = S.Receive();
            Assert.Equal(new object[] { 0, 1, 6 }, new object[] { (int)Pack.ModuleNumber, (int)Pack.OperationNumber, Pack.PackageNumber });
            Assert.Equal(Expected, Pack.PackageData);
        }
    }
}
