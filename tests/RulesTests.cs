/*
 * Checks the GameRools chess engine with xUnit by playing games and testing its answers. Squares
 * written as "e2" are turned into the engine's board coordinates. Moves go through TryToMakeMove,
 * and the test compares the notation string it returns or checks that the move was refused.
 * Position builds any starting position by writing the engine's private fields through reflection,
 * so the tests do not have to play up to it.
 */
using System;
using System.Drawing;
using System.Reflection;
using ChessInterface;
using Xunit;
using F = ChessInterface.GameRools.Figure;

public class RulesTests
{
    // Board squares: x 0 is file h, y 0 is rank 1.
    static Point Square(string S)
    {
        // Files count down from h, so "e2" gives x = 7 - 4 = 3 and y = 1, and "h7" gives (0, 6).
        return new Point(7 - (S[0] - 'a'), S[1] - '1');
    }

    static string Move(GameRools R, string From, string To, F EndFigure = F.None)
    {
        // Both highlight points start at -1 and their values are ignored. Returning null for a
        // refused move lets the tests use Assert.Null and Assert.Equal on one helper.
        Point A = Square(From), B = Square(To), P1 = new Point(-1), P2 = new Point(-1);
        string Message = "";
        return R.TryToMakeMove(A.X, A.Y, B.X, B.Y, ref P1, ref P2, ref Message, EndFigure) ? Message : null;
    }

    static GameRools Play(string Moves)
    {
        GameRools R = new GameRools();
        // Each token must be exactly "xx-yy" with single spaces between tokens. A double space
        // makes an empty token, and Substring then throws instead of failing the assertion.
        foreach (string M in Moves.Split(' '))
            Assert.True(Move(R, M.Substring(0, 2), M.Substring(3, 2)) != null, M + " was refused");
        return R;
    }

    static F At(GameRools R, string S)
    {
        Point P = Square(S);
        return R.GetFigure(P.X, P.Y);
    }

    // A position with white to move, given rank 8 first: K Q B N R P white, k q b n r p black.
    static GameRools Position(params string[] Ranks)
    {
        GameRools R = new GameRools();
        F[,] Board = new F[8, 8];
        int Sum = 0;
        for (int Rank = 0; Rank < 8; Rank++)
            for (int File = 0; File < 8; File++)
            {
                // A space gives index 0 and any letter not in the table gives -1, so both leave
                // the square empty. Case is folded here and decided again below.
                int Kind = " KQBNRP".IndexOf(char.ToUpper(Ranks[7 - Rank][File]));
                if (Kind < 1)
                    continue;
                // A white figure's value is its table index, and black adds 7, so "k" becomes
                // (F)8.
                F Figure = (F)(Kind + (char.IsLower(Ranks[7 - Rank][File]) ? 7 : 0));
                // Ranks is read top-down, so rank 1 is Ranks[7]. The file is mirrored to match
                // Square.
                Board[7 - File, Rank] = Figure;
                // King adds 0, bishop and knight add 1, and queen, rook and pawn add 2. For
                // example, a rook and a knight sum to 3.
                Sum += "0021122"[Kind] - '0';
                // The engine tracks king squares apart from Board, so they must agree with the
                // placed kings or check tests use wrong squares.
                if (Kind == 1)
                    Set(R, char.IsLower(Ranks[7 - Rank][File]) ? "BlackKingPosition" : "WhiteKingPosition", new Point(7 - File, Rank));
            }
        // Only these fields change; everything else, including white to move, keeps its value from
        // the new GameRools.
        Set(R, "Board", Board);
        Set(R, "FigureSum", (byte)Sum);
        return R;
    }

    static void Set(GameRools R, string Field, object Value)
    {
        // GetField returns null for a misspelled or renamed field, so this line then throws
        // NullReferenceException.
        typeof(GameRools).GetField(Field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(R, Value);
    }

    [Fact]
    public void OpeningPositionAndFirstMoves()
    {
        GameRools R = new GameRools();
        Assert.Equal(F.WhiteKing, At(R, "e1"));
        Assert.Equal(F.WhiteQueen, At(R, "d1"));
        Assert.Equal(F.WhiteTower, At(R, "h1"));
        Assert.Equal(F.BlackKing, At(R, "e8"));
        Assert.Equal(F.BlackKnight, At(R, "g8"));
        Assert.Equal(F.BlackPawn, At(R, "a7"));
        Assert.Equal(F.None, At(R, "e4"));

        Assert.Equal("e2-e4", Move(R, "e2", "e4"));
        Assert.Equal("Ng8-f6", Move(R, "g8", "f6"));
        Assert.Equal("Bf1-c4", Move(R, "f1", "c4"));
        Assert.Equal("Nf6xe4", Move(R, "f6", "e4"));
        Assert.Equal(F.None, At(R, "e2"));
        Assert.Equal(F.BlackKnight, At(R, "e4"));
    }

    [Fact]
    public void IllegalMovesAreRefused()
    {
        GameRools R = new GameRools();
        Assert.Null(Move(R, "e7", "e5"));   // black does not move first
        Assert.Null(Move(R, "f1", "c4"));   // the e2 pawn blocks the bishop
        Assert.Null(Move(R, "a1", "a2"));   // own piece on the target
        Assert.Null(Move(R, "e2", "e5"));
        Assert.Null(Move(R, "g1", "g3"));

        // The last move a2-a3 only hands the turn back to black.
        R = Play("e2-e4 e7-e5 g1-f3 b8-c6 f1-b5 d7-d6 a2-a3");
        Assert.Null(Move(R, "c6", "d4"));   // pinned to the king by Bb5

        R = Play("e2-e4 f7-f5 d1-h5");
        Assert.Null(Move(R, "e8", "f7"));   // into the queen's diagonal
        Assert.Null(Move(R, "a7", "a6"));   // leaves the king in check
        Assert.Equal("g7-g6", Move(R, "g7", "g6"));
    }

    [Fact]
    public void Castling()
    {
        GameRools R = Play("e2-e4 e7-e5 g1-f3 b8-c6 f1-c4 f8-c5");
        Assert.Equal("O-O", Move(R, "e1", "g1"));
        Assert.Equal(F.WhiteKing, At(R, "g1"));
        Assert.Equal(F.WhiteTower, At(R, "f1"));
        Assert.Equal(F.None, At(R, "h1"));
        Assert.Equal("Ng8-f6", Move(R, "g8", "f6"));
        // The castled king on g1 cannot take a two-square step back.
        Assert.Null(Move(R, "g1", "e1"));

        R = Play("d2-d4 d7-d5 b1-c3 b8-c6 c1-f4 c8-f5 d1-d2 d8-d7");
        Assert.Equal("O-O-O", Move(R, "e1", "c1"));
        Assert.Equal(F.WhiteTower, At(R, "d1"));
        Assert.Equal("O-O-O", Move(R, "e8", "c8"));
        Assert.Equal(F.BlackKing, At(R, "c8"));
        Assert.Equal(F.BlackTower, At(R, "d8"));

        // f1 is attacked by the bishop on a6.
        R = Play("e2-e4 b7-b6 g1-f3 c8-a6 g2-g3 b8-c6 f1-g2 g8-f6");
        Assert.Null(Move(R, "e1", "g1"));

        R = Play("e2-e4 e7-e5 g1-f3 b8-c6 f1-c4 f8-c5 e1-e2 a7-a6 e2-e1 a6-a5");
        // The king went e1-e2-e1, so castling is refused even though the board looks ready.
        Assert.Null(Move(R, "e1", "g1"));

        // A refused move of the rook does not cost the castling.
        R = Position("k   r   ", "        ", "        ", "        ", "        ", "  N     ", "        ", "    K  R");
        Assert.Null(Move(R, "h1", "h2"));   // the king stays in check
        Assert.Equal("Nc3-e2", Move(R, "c3", "e2"));
        Assert.Equal("Ka8-b8", Move(R, "a8", "b8"));
        Assert.Equal("O-O", Move(R, "e1", "g1"));
    }

    [Fact]
    public void EnPassantOnlyRightAfterTheTwoStep()
    {
        GameRools R = Play("e2-e4 a7-a6 e4-e5 d7-d5");
        Assert.Equal("e5xd6", Move(R, "e5", "d6"));
        Assert.Equal(F.None, At(R, "d5"));
        Assert.Equal(F.WhitePawn, At(R, "d6"));

        R = Play("e2-e4 a7-a6 e4-e5 d7-d5 g1-f3 a6-a5");
        // After one further pair of moves the d5 pawn can no longer be taken en passant.
        Assert.Null(Move(R, "e5", "d6"));
    }

    [Fact]
    public void PromotionToEndFigureOrChosenFigure()
    {
        const string Moves = "h2-h4 g7-g5 h4-g5 h7-h6 g5-h6 a7-a6 h6-h7 a6-a5";
        GameRools R = Play(Moves);
        Assert.Equal("h7xg8Q", Move(R, "h7", "g8", F.WhiteQueen));
        Assert.Equal(F.WhiteQueen, At(R, "g8"));

        R = Play(Moves);
        R.ChooseFigure = () => F.WhiteKnight;
        Point P1 = new Point(-1), P2 = new Point(-1);
        string Message = "";
        // This is h7 (0,6) to g8 (1,7) with no end figure, so the piece comes from ChooseFigure.
        Assert.True(R.TryToMakeMove(0, 6, 1, 7, ref P1, ref P2, ref Message));
        Assert.Equal("h7xg8N", Message);
        Assert.Equal(F.WhiteKnight, At(R, "g8"));
    }

    [Fact]
    public void CheckAndMate()
    {
        GameRools R = Play("e2-e4 f7-f6");
        Assert.Equal("Qd1-h5+", Move(R, "d1", "h5"));

        R = Play("f2-f3 e7-e5 g2-g4");
        // "++" marks mate, and after it even a plain pawn move is refused.
        Assert.Equal("Qd8-h4++", Move(R, "d8", "h4"));
        Assert.Null(Move(R, "a2", "a3"));
    }

    [Fact]
    public void StalemateAndBareKingsEndTheGame()
    {
        GameRools R = Position("       k", "     K  ", "        ", "      Q ", "        ", "        ", "        ", "        ");
        Assert.Equal("Qg5-g6", Move(R, "g5", "g6"));
        // The black king on h8 has no legal move and is not in check, so the game is over.
        Assert.Null(Move(R, "h8", "g8"));

        // King and rook against king plays on; king and knight against king ends.
        R = Position("    k   ", "        ", "        ", "        ", "        ", "        ", "   n    ", "   K   R");
        // The sum starts at 1 + 2 = 3. Taking the knight leaves the rook, and black may still
        // move.
        Assert.Equal("Kd1xd2", Move(R, "d1", "d2"));
        Assert.Equal("Ke8-e7", Move(R, "e8", "e7"));

        R = Position("    k   ", "        ", "        ", "        ", "        ", "        ", "   n    ", " N K    ");
        // The knights sum to 2, and after the capture only a knight is left, so black's reply is
        // refused.
        Assert.Equal("Kd1xd2", Move(R, "d1", "d2"));
        Assert.Null(Move(R, "e8", "e7"));
    }
}
