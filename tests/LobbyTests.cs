/*
 * Tests the lobby window by pushing server packets through a TestServer and polling the lobby's
 * controls and private fields through reflection. The tests cover the player list, sent and
 * received invitation lists, lobby chat, the board opened for an accepted or watched game, and the
 * ChangeChallenge dialog with its shared static button styles.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ChessInterface;
using ClientConnection;
using ClientInterface;
using Xunit;
using GameColor = ClientInterface.GameColor;

/// <summary>
/// The lobby fed with packets as the server sends them, through a connected ClientThread.
/// </summary>
public class LobbyTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it, so every test gets its
    /// own server and MainForm.
    /// </summary>
    TestServer S = new TestServer(C => { });
    MainForm MF;

    public LobbyTests()
    {
        MF = new MainForm(S.Connection, null);
    }

    public void Dispose()
    {
        S.Dispose();
    }

    object Field(string Name)
    {
        return typeof(MainForm).GetField(Name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MF);
    }

    T Find<T>(string Name) where T : Control
    {
        return (T)MF.Controls.Find(Name, true)[0];
    }

    static byte[] Info(string UserName, Status PlayerStatus, int Rating)
    {
        Player P = new Player(UserName);
        P.PlayerStatus = PlayerStatus;
        P.Rating = Rating;
        return P.GetPlayerInfoBuffer();
    }

    static byte[] Invite(string UserName, GameColor Color, byte Minutes, byte Seconds)
    {
        // Same layout as the server's invitation packets: a name, then colour, minutes and seconds
        // bytes.
        return Name(UserName).Concat(new byte[] { (byte)Color, Minutes, Seconds }).ToArray();
    }

    static byte[] Name(string UserName)
    {
        // The length byte counts UTF-16 bytes, two per character, so "bob" gets 6.
        return new byte[] { (byte)(UserName.Length * 2) }.Concat(Encoding.Unicode.GetBytes(UserName)).ToArray();
    }

    static Thread Clock(GameForm Board)
    {
        return (Thread)typeof(GameForm).GetField("TimerThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Board);
    }

    static void Release(Form F, string Handler, int X, int Y)
    {
        // The handler gets a null sender and a left-button event at (X, Y) in the form's own
        // coordinates.
        F.GetType().GetMethod(Handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(F, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, X, Y, 0) });
    }

    static string Row(ListView LV, int Index)
    {
        return string.Join(" ", LV.Items[Index].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(Sub => Sub.Text));
    }

    [Fact]
    public void PlayerListFollowsLoginStatusAndQuit()
    {
        ListView Players = Find<ListView>("LVPlayers");
        S.Send(1, 2, Info("ann", Status.Free, 1200).Concat(new byte[] { 5, 0, 2 }).ToArray());
        S.Send(1, 3, Info("ann", Status.Free, 1200));
        S.Send(1, 3, Info("bob", Status.Free, 1000));
        // bob is sent twice, yet the list ends with only two rows.
        S.Send(1, 3, Info("bob", Status.Free, 1000));
        // Handled on the lobby's thread only, while it handles its messages.
        Thread.Sleep(300);
        Assert.Empty(Players.Items);
        Assert.True(TestServer.Until(() => Players.Items.Count == 2 && Find<Label>("LUserName").Text == "ann : 1200"));

        // A status update rewrites bob's existing row with the new rating and status.
        S.Send(1, 11, Info("bob", Status.Playing, 1010));
        Assert.True(TestServer.Until(() => Row(Players, 1) == "bob 1010 Playing"), Row(Players, 1));

        S.Send(1, 7, Invite("bob", GameColor.White, 5, 0));
        S.Send(1, 6, Invite("bob", GameColor.Black, 5, 0));
        // Operation 5 (quit) removes bob from the player list and from both invitation lists.
        S.Send(1, 5, Encoding.Unicode.GetBytes("bob"));
        Assert.True(TestServer.Until(() => Players.Items.Count == 1));
        Assert.Empty(Find<ListView>("LVSent").Items);
        Assert.Empty(Find<ListView>("LVReceived").Items);
    }

    [Fact]
    public void InvitationsAreListedReplacedAndWithdrawn()
    {
        ListView Sent = Find<ListView>("LVSent"), Received = Find<ListView>("LVReceived");
        S.Send(1, 3, Info("bob", Status.Free, 1000));
        S.Send(1, 3, Info("cy", Status.Free, 900));
        S.Send(1, 7, Invite("bob", GameColor.White, 5, 0));
        S.Send(1, 6, Invite("cy", GameColor.Random, 3, 2));
        Assert.True(TestServer.Until(() => Sent.Items.Count == 1 && Received.Items.Count == 1));
        // The rows show name, rating, colour, minutes and seconds; the rating comes from the
        // player list.
        Assert.Equal("bob 1000 White 5 0", Row(Sent, 0));
        Assert.Equal("cy 900 Random 3 2", Row(Received, 0));

        S.Send(1, 7, Invite("bob", GameColor.Black, 10, 5));
        S.Send(1, 6, Invite("cy", GameColor.White, 1, 0));
        // A second invitation with the same player replaces the row instead of adding one.
        Assert.True(TestServer.Until(() => Row(Received, 0) == "cy 900 White 1 0"));
        Assert.Equal("bob 1000 Black 10 5", Row(Sent, 0));
        Assert.Single(Received.Items);

        // Operation 9 (bob declined ours) and operation 19 (cy withdrew theirs) each clear one
        // list.
        S.Send(1, 9, Encoding.Unicode.GetBytes("bob"));
        S.Send(1, 19, Encoding.Unicode.GetBytes("cy"));
        Assert.True(TestServer.Until(() => Sent.Items.Count == 0 && Received.Items.Count == 0));
    }

    [Fact]
    public void ChatAndServerMessagesReachTheLobbyChat()
    {
        RichTextBox Chat = Find<RichTextBox>("RTBChatMessages");
        S.Send(1, 4, Encoding.Unicode.GetBytes("bob : hello"));
        S.Send(1, 18, Encoding.Unicode.GetBytes("Server : restart at noon"));
        Assert.True(TestServer.Until(() => Chat.Text.Contains("bob : hello") && Chat.Text.Contains("Server : restart at noon")), Chat.Text);
    }

    [Fact]
    public void AcceptedGameOpensItsBoardWhichFollowsChatOffersAndEnd()
    {
        // Reading Handle creates the window, which the board's creation on this thread relies on.
        IntPtr Handle = MF.Handle;  // the lobby runs: its packets are handled on this thread
        S.Send(1, 2, Info("ann", Status.Free, 1200).Concat(new byte[] { 5, 0, 2 }).ToArray());
        S.Send(1, 3, Info("bob", Status.Free, 1000));
        S.Send(1, 7, Invite("bob", GameColor.White, 5, 0));
        S.Send(1, 6, Invite("bob", GameColor.Black, 5, 0));
        Assert.True(TestServer.Until(() => Find<ListView>("LVReceived").Items.Count == 1));

        S.Send(1, 10, Invite("bob", GameColor.White, 5, 0).Concat(new byte[4]).Concat(BitConverter.GetBytes(3)).ToArray());
        GameForm Board = null;
        Assert.True(TestServer.Until(() => (Board = (GameForm)Field("MainGameForm")) != null));
        Assert.Equal("ann : bob", Board.Text);
        // Shown on the lobby's thread: Mono hangs when windows pump messages on two threads.
        Assert.True(TestServer.Until(() => Board.Visible));
        Assert.False(Board.InvokeRequired);
        // Starting the game clears both invitation lists.
        Assert.Empty(Find<ListView>("LVSent").Items);
        Assert.Empty(Find<ListView>("LVReceived").Items);

        RichTextBox Chat = (RichTextBox)Board.Controls.Find("RTBMessages", true)[0];
        byte[] Line = Encoding.Unicode.GetBytes("bob : hi");
        // A game chat line carries its byte length first and the game id last, so it reaches board
        // 3.
        S.Send(1, 1, new byte[] { (byte)Line.Length }.Concat(Line).Concat(BitConverter.GetBytes(3)).ToArray());
        S.Send(1, 20, BitConverter.GetBytes(3));
        // With id 99 no board matches, so no decline line appears in the board chat.
        S.Send(1, 21, BitConverter.GetBytes(99));   // a reply for no board of this lobby
        S.Send(1, 16, new byte[0]);
        Assert.True(TestServer.Until(() => Chat.Text.Contains("bob : hi\r\nDraw Request\r\nGame Drawn")), Chat.Text);

        // Rematch: an invitation to the partner with the colours swapped.
        Release(Board, "IRevenge_MouseUp", 10, 10);
        Package Pack = S.Receive();
        Assert.Equal(3, Pack.OperationNumber);
        // The rematch invitation offers the same 5:0 terms with Black, the opposite of the White
        // sent in the game start.
        Assert.Equal(Invite("bob", GameColor.Black, 5, 0), Pack.PackageData);
        Board.Invoke(new MethodInvoker(Board.Close));
    }

    [Fact]
    public void WatchedGameOpensOnceAndItsClockStopsWithTheBoard()
    {
        // The watch payload holds two names, the game id 4, and the clocks 300 and 290.
        byte[] Watch = Name("ann").Concat(Name("bob")).Concat(BitConverter.GetBytes(4)).Concat(BitConverter.GetBytes(300)).Concat(BitConverter.GetBytes(290)).ToArray();
        S.Send(1, 25, Watch);
        GameForm Board = null;
        Assert.True(TestServer.Until(() => (Board = (GameForm)Field("GF")) != null && Board.Visible));

        // Look again at the same game: the board stays the only one, and the lobby goes on.
        S.Send(1, 25, Watch);
        S.Send(1, 4, Encoding.Unicode.GetBytes("bob : hi"));
        Assert.True(TestServer.Until(() => Find<RichTextBox>("RTBChatMessages").Text.Contains("bob : hi")));
        GameForm Second = (GameForm)Field("GF");
        Assert.NotSame(Board, Second);
        // The second board for the same game is never shown, and its clock thread must end on its
        // own.
        Assert.False(Second.Visible);
        Assert.True(TestServer.Until(() => !Clock(Second).IsAlive));

        Assert.True(Clock(Board).IsAlive);
        Board.Invoke(new MethodInvoker(Board.Close));
        // Closing the shown board stops its clock thread.
        Assert.True(TestServer.Until(() => !Clock(Board).IsAlive));
    }

    [Fact]
    public void ChallengeTermsAreTakenOnlyOnAReleaseOverAccept()
    {
        // The last argument false keeps the button style editor hidden.
        ChangeChallenge CC = new ChangeChallenge(GameColor.Random, 5, 0, false);
        ((RadioButton)CC.Controls.Find("radioButton1", true)[0]).Checked = true;
        // Y = -20 lies above the button, so the release is ignored and neither DialogResult nor
        // Color changes.
        Release(CC, "IAccept_MouseUp", 50, -20);    // dragged off the button
        Assert.Equal(DialogResult.None, CC.DialogResult);
        Assert.Equal(GameColor.Random, CC.Color);
        Release(CC, "IAccept_MouseUp", 50, 10);
        Assert.Equal(DialogResult.OK, CC.DialogResult);
        // Only a release over the button takes the checked radio button, here White.
        Assert.Equal(GameColor.White, CC.Color);
    }

    [Fact]
    public void InviteButtonIsRedrawnFromTheChallengeStyles()
    {
        // The style is static and shared by every lobby, so the finally block puts Red back.
        ChangeChallenge.ButtonUp.LineColor = Color.Lime;
        try
        {
            MF.RemakeAllBitmaps();
            ImageList Images = (ImageList)Field("ILInvite");
            Assert.Equal(4, Images.Images.Count);
            // (57, 0) lies on the top border line and (57, 3) inside the fill, so the rebuilt
            // image shows both the changed line colour and FillColor.
            Assert.Equal(Color.Lime.ToArgb(), ((Bitmap)Images.Images[0]).GetPixel(57, 0).ToArgb());
            Assert.Equal(Color.Red.ToArgb(), ((Bitmap)Images.Images[1]).GetPixel(57, 0).ToArgb());
            Assert.Equal(ChangeChallenge.FillColor.ToArgb(), ((Bitmap)Images.Images[0]).GetPixel(57, 3).ToArgb());
        }
        finally
        {
            ChangeChallenge.ButtonUp.LineColor = Color.Red;
        }
        // With true the button style editor shows below the challenge terms.
        ChangeChallenge Editor = new ChangeChallenge(GameColor.White, 5, 0, true);
        Assert.True(Editor.Height > new ChangeChallenge(GameColor.White, 5, 0, false).Height);
        // A new editor edits the Mouse Over style that it shows checked.
        ((RadioButton)Editor.Controls.Find("RBMouseDown", true)[0]).Checked = true;
        new ChangeChallenge(GameColor.White, 5, 0, true);
        // Constructing an editor resets CurrentButton to ButtonUp, even after another editor had
        // RBMouseDown checked.
        Assert.Same(ChangeChallenge.ButtonUp, ChangeChallenge.CurrentButton);
    }
}
