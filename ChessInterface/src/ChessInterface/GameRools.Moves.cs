using System;
using System.Drawing;

namespace ChessInterface
{
	public partial class GameRools
	{
		/// <summary>
		/// Start position: white on y 0 and 1, black on y 6 and 7; x 0 is file h, so the kings
		/// stand on (3, y) and the queens on (4, y).
		/// </summary>
		public GameRools()
		{
			Figure[] FirstRow = {Figure.WhiteTower, Figure.WhiteKnight, Figure.WhiteBishop, Figure.WhiteKing,
									Figure.WhiteQueen, Figure.WhiteBishop, Figure.WhiteKnight, Figure.WhiteTower};

			Board = new Figure[8, 8];
			FigureSum = 0;
			for (int x = 0; x < 8; x++)
			{
				Board[x, 0] = FirstRow[x];
				Board[x, 1] = Figure.WhitePawn;
				Board[x, 6] = Figure.BlackPawn;
				Board[x, 7] = FirstRow[x] + 7;
				FigureSum += (byte)(2 * (FigureValue(FirstRow[x]) + FigureValue(Figure.WhitePawn)));
			}

			WhiteKingPosition = new Point(3, 0);
			BlackKingPosition = new Point(3, 7);
			PawnLastPoint = new Point(-1);
		}

		/// <summary>
		/// What a figure counts in FigureSum: 2 for a queen, rook or pawn, 1 for a bishop or
		/// knight, 0 for a king or an empty square.
		/// </summary>
		private static byte FigureValue(Figure F)
		{
			switch (F)
			{
				case Figure.WhiteQueen:
				case Figure.BlackQueen:
				case Figure.WhiteTower:
				case Figure.BlackTower:
				case Figure.WhitePawn:
				case Figure.BlackPawn:
					return 2;
				case Figure.WhiteBishop:
				case Figure.BlackBishop:
				case Figure.WhiteKnight:
				case Figure.BlackKnight:
					return 1;
			}
			return 0;
		}

		/// <summary>
		/// One step onto a square the other side does not attack, or castling. For castling P1 and
		/// P2 get the rook's squares and Message "O-O" (towards x 0) or "O-O-O" (towards x 7).
		/// </summary>
		private bool KingMove(int x1, int y1, int x2, int y2, ref Point P1, ref Point P2, ref string Message)
		{
			bool WhiteSide = Board[x1, y1] == Figure.WhiteKing;

			if (Math.Abs(x2 - x1) < 2 && Math.Abs(y2 - y1) < 2)
			{
				if (AnyFigureHitsTheCell(x2, y2, !WhiteSide, true) == true)
					return false;
			}
			else
			{
				if (y1 != y2 || x1 != 3 || y1 != (WhiteSide ? 0 : 7))
					return false;

				if ((WhiteSide ? WhiteKingMoved : BlackKingMoved) == true)
					return false;

				int TowerX, Step;
				bool TowerMoved;
				if (x2 == 1)
				{
					TowerX = 0;
					Step = -1;
					TowerMoved = WhiteSide ? WhiteLeftTowerMoved : BlackLeftTowerMoved;
				}
				else if (x2 == 5)
				{
					TowerX = 7;
					Step = 1;
					TowerMoved = WhiteSide ? WhiteRightTowerMoved : BlackRightTowerMoved;
				}
				else
					return false;

				if (TowerMoved == true || Board[TowerX, y1] != (WhiteSide ? Figure.WhiteTower : Figure.BlackTower))
					return false;

				for (int x = x1 + Step; x != TowerX; x += Step)
					if (Board[x, y1] != Figure.None)
						return false;

				// The king may not be in check, cross an attacked square or land on one.
				for (int x = x1; x != x2 + Step; x += Step)
					if (AnyFigureHitsTheCell(x, y1, !WhiteSide, true) == true)
						return false;

				P1 = new Point(TowerX, y1);
				P2 = new Point(x1 + Step, y1);
				if (TowerX == 0)
					Message = "O-O";
				else
					Message = "O-O-O";
			}

			// The "move back" test in IsMovePossible reads the stored king square.
			if (WhiteSide == true)
				WhiteKingPosition = new Point(x2, y2);
			else
				BlackKingPosition = new Point(x2, y2);
			return true;
		}

		/// <summary>
		/// One step forward onto an empty square, two from the start rank over empty squares, or a
		/// diagonal step onto an enemy piece or onto PawnLastPoint (en passant: P1 gets the square
		/// of the pawn taken).
		/// </summary>
		private bool PawnMove(int x1, int y1, int x2, int y2, ref Point P1, ref string Message)
		{
			bool WhiteSide = Board[x1, y1] == Figure.WhitePawn;
			int Direction = WhiteSide ? 1 : -1;

			if (x1 == x2)
			{
				if (Board[x2, y2] != Figure.None)
					return false;
				if (y2 - y1 == Direction)
					return true;
				return y2 - y1 == 2 * Direction && y1 == (WhiteSide ? 1 : 6) && Board[x1, y1 + Direction] == Figure.None;
			}

			if (Math.Abs(x2 - x1) != 1 || y2 - y1 != Direction)
				return false;

			// IsMovePossible has already refused a square held by an own piece.
			if (Board[x2, y2] != Figure.None)
				return true;

			if (x2 == PawnLastPoint.X && y2 == PawnLastPoint.Y)
			{
				P1 = new Point(x2, y1);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Plays a move that IsMovePossible accepted and writes it into Message, e.g. "e2-e4",
		/// "Ng1-f3", "e5xd6" or "e7-e8Q"; castling keeps the "O-O" or "O-O-O" of KingMove.
		/// </summary>
		private void MakeMove(int x1, int y1, int x2, int y2, ref Point P1, ref string Message, Figure EndFigure)
		{
			string Letters = " KQBNR ";
			Figure Moved = Board[x1, y1];
			Figure Taken = Board[x2, y2];
			bool WhiteSide = Moved < Figure.Middle;
			bool Pawn = Moved == Figure.WhitePawn || Moved == Figure.BlackPawn;
			string Promotion = "";

			Board[x2, y2] = Moved;
			Board[x1, y1] = Figure.None;

			if (Pawn == true && x1 != x2 && Taken == Figure.None)
			{
				Taken = Board[P1.X, P1.Y];
				Board[P1.X, P1.Y] = Figure.None;
			}
			FigureSum -= FigureValue(Taken);

			if (Pawn == true && y2 == (WhiteSide ? 7 : 0))
			{
				Figure Queen = WhiteSide ? Figure.WhiteQueen : Figure.BlackQueen;
				if (EndFigure < Queen || EndFigure > Queen + 3)
					EndFigure = ChooseFigure();
				Board[x2, y2] = EndFigure;
				FigureSum = (byte)(FigureSum - FigureValue(Moved) + FigureValue(EndFigure));
				Promotion = Letters[EndFigure - Queen + 2].ToString();
			}

			if (Pawn == true && Math.Abs(y2 - y1) == 2)
				PawnLastPoint = new Point(x1, (y1 + y2) / 2);
			else
				PawnLastPoint = new Point(-1);

			// A move made from a corner square marks that corner's rook as moved, which later bars
			// castling on that side.
			if (x1 == 0 && y1 == 0)
				WhiteLeftTowerMoved = true;
			if (x1 == 7 && y1 == 0)
				WhiteRightTowerMoved = true;
			if (x1 == 0 && y1 == 7)
				BlackLeftTowerMoved = true;
			if (x1 == 7 && y1 == 7)
				BlackRightTowerMoved = true;

			if (Moved == Figure.WhiteKing)
			{
				WhiteKingMoved = true;
				WhiteKingPosition = new Point(x2, y2);
			}
			if (Moved == Figure.BlackKing)
			{
				BlackKingMoved = true;
				BlackKingPosition = new Point(x2, y2);
			}

			if (Message == "O-O" || Message == "O-O-O")
			{
				// The rook goes from its corner P1 to the square the king crossed.
				Board[(x1 + x2) / 2, y1] = Board[P1.X, P1.Y];
				Board[P1.X, P1.Y] = Figure.None;
			}
			else
			{
				Message = Letters[(int)Moved % 7].ToString().Trim() + SquareName(x1, y1) + (Taken == Figure.None ? "-" : "x") + SquareName(x2, y2) + Promotion;
			}

			WhiteMove = !WhiteMove;
		}

		private static string SquareName(int x, int y)
		{
			return "" + (char)('a' + 7 - x) + (y + 1);
		}
	}
}
