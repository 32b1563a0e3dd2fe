/*
 * Drives GameForm boards without a server. Practice moves are made by invoking the board's private
 * mouse handlers through reflection. Partner and watched-game moves arrive through
 * GameList.MoveDone. The board settings come from Settings.xml when a board is built. Results are
 * read from the LVMoves list view, where a row holds a white move and, if made, a black one, and
 * from the private clock fields.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ChessInterface;
using Xunit;
using F = ChessInterface.GameRools.Figure;

public class BoardTests
{
    public class SettingsList
    {
        public GameSettings[] Boards { get; set; }
    }

    static string Row(GameForm GF, int Index)
    {
        ListViewItem Item = ((ListView)GF.Controls.Find("LVMoves", true)[0]).Items[Index];
        // A row with only a white move has two subitems, so the black column is added only when
        // present.
        return Item.SubItems[1].Text + (Item.SubItems.Count > 2 ? " " + Item.SubItems[2].Text : "");
    }

    static int Count(GameForm GF)
    {
        return ((ListView)GF.Controls.Find("LVMoves", true)[0]).Items.Count;
    }

    static int Clock(GameForm GF, string Side)
    {
        // The field name is built from the side, so "White" reads the private int field WhiteTime.
        return (int)typeof(GameForm).GetField(Side + "Time", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GF);
    }

    static void Mouse(GameForm GF, string Handler, int X, int Y)
    {
        // Screen cells are 58 pixels wide, and the event is placed at the cell centre: cell x = 4
        // gives 4 * 58 + 29 = 261. The sender passed is null.
        typeof(GameForm).GetMethod(Handler, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(GF, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, X * 58 + 29, Y * 58 + 29, 0) });
    }

    // A drag from one screen cell to another.
    static void Drag(GameForm GF, int x1, int y1, int x2, int y2)
    {
        Mouse(GF, "Board_MouseDown", x1, y1);
        Mouse(GF, "Board_MouseMove", x2, y2);
        Mouse(GF, "Board_MouseUp", x2, y2);
    }

    [Fact]
    public void PracticeBoardMovesBothSidesAndReverses()
    {
        GameForm GF = new GameForm(null);
        Drag(GF, 4, 6, 4, 4);   // e2-e4, white at the bottom
        Drag(GF, 3, 6, 3, 4);   // white again: refused
        Drag(GF, 4, 1, 4, 3);   // e7-e5
        // Both half-moves share row 0, which shows the refused second white drag left no trace.
        Assert.Equal("e2-e4 e7-e5", Row(GF, 0));

        PictureBox Board = (PictureBox)GF.Controls.Find("Board1", true)[0];
        Image Shown = Board.Image;
        Mouse(GF, "IReverse_MouseUp", 0, 0);
        // Reversing paints the board into a new image rather than redrawing the old one.
        Assert.NotSame(Shown, Board.Image);
        Drag(GF, 1, 0, 2, 2);   // g1-f3, white now at the top
        Assert.Equal("Ng1-f3", Row(GF, 1));
        GF.Dispose();
    }

    [Fact]
    public void PartnersMoveIsPlayedAndIllegalOneIsNot()
    {
        GameForm GF = new GameForm(null);
        GameList Games = new GameList();
        GF.InitForm(7, "ann", "bob", 300, 0, false, false);
        Games.AddNewGame(GF, 7);

        Games.MoveDone(7, 3, 1, 3, 4, (byte)F.WhitePawn, 4, 10, false);     // e2-e5
        // The illegal move adds no row to the list.
        Assert.Equal(0, Count(GF));
        Games.MoveDone(7, 3, 1, 3, 3, (byte)F.WhitePawn, 4, 10, false);     // e2-e4
        Assert.Equal("e2-e4", Row(GF, 0));
        // The time bytes 4 and 10 passed with the move set the white clock to 4 * 60 + 10 = 250
        // seconds.
        Assert.Equal(250, Clock(GF, "White"));
        GF.GameEnded();
    }

    [Fact]
    public void WatchedBoardReplaysMovesAndPromotion()
    {
        GameForm GF = new GameForm(null);
        GameList Games = new GameList();
        GF.InitForm(9, "ann", "bob", 240, 0, true, true);
        Games.AddNewGame(GF, 9);

        // h2-h4 g7-g5 h4xg5 h7-h6 g5xh6 a7-a6 h6-h7 a6-a5 h7xg8, promoted to a knight
        int[,] Moves = { { 0, 1, 0, 3 }, { 1, 6, 1, 4 }, { 0, 3, 1, 4 }, { 0, 6, 0, 5 }, { 1, 4, 0, 5 }, { 7, 6, 7, 5 }, { 0, 5, 0, 6 }, { 7, 5, 7, 4 }, { 0, 6, 1, 7 } };
        for (int i = 0; i < Moves.GetLength(0); i++)
            Games.MoveDone(9, Moves[i, 0], Moves[i, 1], Moves[i, 2], Moves[i, 3], (byte)(i < 8 ? F.None : F.WhiteKnight), 0, 0, true);

        // Nine half-moves fill four full rows plus a fifth row holding only h7xg8N.
        Assert.Equal(5, Count(GF));
        Assert.Equal("h4xg5 h7-h6", Row(GF, 1));
        Assert.Equal("h7xg8N", Row(GF, 4));
        // The 0:0 times passed with the watched moves do not bring the white clock down from its
        // starting 240.
        Assert.True(Clock(GF, "White") > 200);
        GF.GameEnded();
    }

    [Fact]
    public void SavedBoardSettingsApplyToTheNextBoard()
    {
        GameSettings Saved = new GameSettings();
        Saved.Figures = 1;
        Saved.WhiteCells = new SettingsColor(Color.FromArgb(250, 250, 210));
        Saved.BlackCells = new SettingsColor(Color.FromArgb(90, 120, 60));
        Saved.MarkedCell = new SettingsColor(Color.FromArgb(0, 0, 255));
        // Writes to the working directory, where the next GameForm reads Settings.xml when it is
        // constructed.
        XMLUtility.XMLUtility.SaveToXMLFile("Settings.xml", Saved, "GameSettingsColors");
        try
        {
            GameForm GF = new GameForm(null);
            Assert.Equal(1, GF.GameSettingsColors.Figures);
            // FigureStack is static and follows the loaded settings, so the finally block restores
            // 3 for the other tests.
            Assert.Equal(1, GameForm.FigureStack);
            Assert.Equal("250:250:210 90:120:60 0:0:255", GF.GameSettingsColors.WhiteCells + " " + GF.GameSettingsColors.BlackCells + " " + GF.GameSettingsColors.MarkedCell);
            Bitmap Board = (Bitmap)((PictureBox)GF.Controls.Find("Board1", true)[0]).Image;
            // The pixel at (87, 29) is the centre of the second cell of the top row, which takes
            // the dark cell colour.
            Assert.Equal(Color.FromArgb(90, 120, 60).ToArgb(), Board.GetPixel(58 + 29, 29).ToArgb());
        }
        finally
        {
            File.Delete("Settings.xml");
            GameForm.FigureStack = 3;
        }

        // An array of settings is read back element by element.
        SettingsList Saved2 = new SettingsList();
        Saved2.Boards = new GameSettings[] { Saved, new GameSettings() };
        Saved2.Boards[1].Figures = 2;
        XMLUtility.XMLUtility.SaveToXMLFile("List.xml", Saved2, "List");
        SettingsList Read = new SettingsList();
        XMLUtility.XMLUtility.ReadFromXMLFile("List.xml", Read, "List");
        File.Delete("List.xml");
        Assert.Equal("1 90:120:60 2", Read.Boards[0].Figures + " " + Read.Boards[0].BlackCells + " " + Read.Boards[1].Figures);
    }
}
