/*
 * Enforces chess rules on an 8×8 Board of Figure values indexed [x, y], where white pawns advance
 * toward higher y. TryToMakeMove is the entry point. IsMovePossible checks bounds, turn colour and
 * the piece's movement shape, then briefly places the piece and restores the board to see whether
 * the mover's own king would be attacked; MakeMove then applies the move, and the new position is
 * scanned for check, mate and a side with no moves. CheckCount looks for check only from the moved
 * piece and from a piece uncovered behind its origin square. IsMate tries king steps, captures of
 * the checker and blocks between checker and king, and all helpers share the Board, the king
 * positions, PawnLastPoint and the WhiteMove turn flag.
 */
using System;
using System.Drawing;

namespace ChessInterface
{
	public partial class GameRools
	{
		/// <summary>
		/// White pieces take 1 to 6 and black pieces 8 to 13, with Middle = 7 between them, so
		/// colour is tested by comparison: a value below Middle is white or None, and a value above
		/// Middle is black. Code that relies on &lt; Middle must rule out None separately.
		/// </summary>
		public enum Figure : byte
		{
			None = 0,
			WhiteKing = 1,WhiteQueen,WhiteBishop,WhiteKnight,WhiteTower,WhitePawn,
			Middle = 7,
			BlackKing,BlackQueen,BlackBishop,BlackKnight,BlackTower,BlackPawn
		};

		/// <summary>
		/// Indexed [x, y] with both coordinates in 0..7; white pawns start on y = 1 and move to
		/// higher y, black pawns start on y = 6 and move to lower y.
		/// </summary>
		private Figure [,] Board;

		/// <summary>
		/// Reads one square; x and y must be in 0..7 or the array access throws
		/// IndexOutOfRangeException.
		/// </summary>
		public Figure GetFigure(int x, int y)
		{
			return Board[x, y];
		}

		/// <summary>
		/// Once set, both TryToMakeMove overloads refuse every further move by returning false.
		/// </summary>
		bool GameEnd = false;

		bool WhiteLeftTowerMoved = false;
		bool WhiteRightTowerMoved = false;
		bool BlackLeftTowerMoved = false;
		bool BlackRightTowerMoved = false;

		bool WhiteKingMoved = false;
		bool BlackKingMoved = false;

		/// <summary>
		/// True while white is to move; IsMovePossible uses it to reject a piece of the wrong
		/// colour, and TryToMakeMove passes it as the side examined by the check and mate tests.
		/// </summary>
		bool WhiteMove = true;

		/// <summary>
		/// CanPawnMove treats a diagonal square equal to this point as reachable by a pawn even
		/// when that square is empty.
		/// </summary>
		Point PawnLastPoint;

		/// <summary>
		/// Read wherever a king's square is needed (check, mate and pin tests) instead of searching
		/// the board; no method here changes it.
		/// </summary>
		Point WhiteKingPosition;
		Point BlackKingPosition;

		/// <summary>
		/// TryToMakeMove ends the game when this is below 2 after a move, before any check test
		/// runs.
		/// </summary>
		byte FigureSum;

		byte WhiteBishopAmount;
		byte BlackBishopAmount;

		public delegate Figure NewFigureEvent();

		public NewFigureEvent ChooseFigure;

		/// <summary>
		/// Returns false and changes nothing when the game is over or the move is rejected.
		/// Otherwise the move is made with Figure.None as the last argument of MakeMove, and
		/// Message gains '+' for check or "++" for mate. The return value only says whether the
		/// move was accepted; a finished game shows up as later calls returning false.
		/// </summary>
		public bool TryToMakeMove(int x1, int y1, int x2, int y2, ref Point P1, ref Point P2, ref string Message)
		{
			if (GameEnd == true)
				return false;

			if (IsMovePossible(x1, y1, x2, y2, ref P1, ref P2, ref Message) == false)
				return false;

			// From here on the move has been applied, so every test below reads the new position.
			MakeMove(x1, y1, x2, y2, ref P1, ref Message, Figure.None);

			if (FigureSum < 2)
			{
				GameEnd = true;
				return true;
			}

			Point CheckPoint = new Point(-1);
			// The origin (x1,y1) and destination (x2,y2) are the only places CheckCount looks for
			// attackers, so it returns 0, 1 or 2, and CheckPoint receives the square of the last
			// attacker found.
			int CheckAmount = CheckCount(WhiteMove, ref CheckPoint, new Point(x1, y1), new Point(x2, y2));
			if (CheckAmount > 0)
			{
				// With two attackers no single capture or block answers both, so only a king step
				// is tried; if there is none the position is mate. Returning right after '+' skips
				// the no-moves test below, which the free king step already answers.
				if (CheckAmount > 1)
				{
					if (CanKingMove(WhiteMove) == false)
					{
						Message += "++";
						GameEnd = true;
						return true;
					}
					Message += '+';
					return true;
				}
				else
				{
					// A single check is mate when the king cannot step, the checker cannot be
					// captured and the line between them cannot be blocked.
					if (IsMate(WhiteMove, CheckPoint))
					{
						Message += "++";
						GameEnd = true;
						return true;
					}
					Message += '+';
				}
			}

			// Reached with no check, or with a single check that is not mate; if the side to move
			// has no move the game ends, and no mark is added to Message for this case.
			if (IsAnyMovePossible(WhiteMove) == false)
			{
				GameEnd = true;
			}

			return true;
		}

		/// <summary>
		/// Same sequence as the other overload, except that EndFigure is passed to MakeMove in
		/// place of Figure.None.
		/// </summary>
		public bool TryToMakeMove(int x1, int y1, int x2, int y2, ref Point P1, ref Point P2, ref string Message, Figure EndFigure)
		{
			if (GameEnd == true)
				return false;

			if (IsMovePossible(x1, y1, x2, y2, ref P1, ref P2, ref Message) == false)
				return false;

			MakeMove(x1, y1, x2, y2, ref P1, ref Message, EndFigure);

			if (FigureSum < 2)
			{
				GameEnd = true;
				return true;
			}

			Point CheckPoint = new Point(-1);
			int CheckAmount = CheckCount(WhiteMove, ref CheckPoint, new Point(x1, y1), new Point(x2, y2));
			if (CheckAmount > 0)
			{
				if (CheckAmount > 1)
				{
					if (CanKingMove(WhiteMove) == false)
					{
						Message += "++";
						GameEnd = true;
						return true;
					}
					Message += '+';
					return true;
				}
				else
				{
					if (IsMate(WhiteMove, CheckPoint))
					{
						Message += "++";
						GameEnd = true;
						return true;
					}
					Message += '+';
				}
			}

			if (IsAnyMovePossible(WhiteMove) == false)
			{
				GameEnd = true;
			}
			
			return true;
		}

		/// <summary>
		/// Works in three stages, each of which can clear the position: a free king step, a capture
		/// of the checker at CheckPoint, and a block on the line between checker and king. Knights
		/// and pawns reach the switch below with no case, so their checks are mate once the first
		/// two stages fail.
		/// </summary>
		private bool IsMate(bool WhiteSide, Point CheckPoint)
		{
			if (CanKingMove(WhiteSide) == true)
				return false;

			// If the checking side defends the checker, the king could not take it, so the second
			// test passes false for CheckKing and only other pieces count; an undefended checker
			// may also be taken by the king.
			if (AnyFigureHitsTheCell(CheckPoint.X, CheckPoint.Y, !WhiteSide, true) == true)
			{
				if (AnyFigureHitsTheCell(CheckPoint.X, CheckPoint.Y, WhiteSide, false) == true)
					return false;
			}
			else
				if (AnyFigureHitsTheCell(CheckPoint.X, CheckPoint.Y, WhiteSide, true) == true)
					return false;

			// (x1,y1) is the checker and (x2,y2) the king under attack; the protect helpers walk
			// the squares strictly between them.
			int x1, y1, x2, y2;

			x1 = CheckPoint.X;
			y1 = CheckPoint.Y;

			if (WhiteSide == true)
			{
				x2 = WhiteKingPosition.X;
				y2 = WhiteKingPosition.Y;
			}
			else
			{
				x2 = BlackKingPosition.X;
				y2 = BlackKingPosition.Y;
			}

			switch (Board[CheckPoint.X, CheckPoint.Y])
			{
				case Figure.WhiteTower:
				case Figure.BlackTower:
					if (CanAnyFigureProtectFromTower(x1, y1, x2, y2, WhiteSide) == true)
						return false;
					break;
				case Figure.WhiteBishop:
				case Figure.BlackBishop:
					if (CanAnyFigureProtectFromBishop(x1, y1, x2, y2, WhiteSide) == true)
						return false;
					break;
				case Figure.WhiteQueen:
				case Figure.BlackQueen:
					if (CanAnyFigureProtectFromQueen(x1, y1, x2, y2, WhiteSide) == true)
						return false;
					break;
			}
			
			return true;
		}
		
		/// <summary>
		/// Walks the diagonal from the checker toward the king, excluding both ends, and asks
		/// whether any piece of WhiteSide can move onto one of those squares. Example: checker
		/// (2,0), king (5,3): first_x = first_y = 1 and the loop runs i = 1..2, testing (3,1) and
		/// (4,2). Adjacent checker and king leave no square and give false.
		/// </summary>
		private bool CanAnyFigureProtectFromBishop(int x1, int y1, int x2, int y2, bool WhiteSide)
		{
			int first_x;
			int first_y;

			if (x1 > x2)
				first_x = -1;
			else
				first_x = 1;

			if (y1 > y2)
				first_y = -1;
			else
				first_y = 1;

			// (x2 - x1) * first_x is the positive distance along x, so the bound holds whichever
			// way the diagonal runs.
			for (int i = 1; i < (x2-x1)*first_x; i++)
			{
				if (AnyFigureMoveToCell(x1 + i * first_x, y1 + i * first_y, WhiteSide) == true)
					return true;
			}
			return false;
		}

		/// <summary>
		/// A queen that shares neither file nor rank with the king must be checking along a
		/// diagonal, so the bishop walk applies; otherwise the straight-line walk does.
		/// </summary>
		private bool CanAnyFigureProtectFromQueen(int x1, int y1, int x2, int y2, bool WhiteSide)
		{
			if (x1 != x2 & y1 != y2)
				return CanAnyFigureProtectFromBishop(x1, y1, x2, y2, WhiteSide);

			return CanAnyFigureProtectFromTower(x1, y1, x2, y2, WhiteSide);
		}

		/// <summary>
		/// Uses the file walk when x matches and the rank walk otherwise, testing the squares
		/// strictly between checker and king as blocking squares. Example: checker (0,7), king
		/// (0,2): first_y = -1 and i = 1..4 tests (0,6) down to (0,3).
		/// </summary>
		private bool CanAnyFigureProtectFromTower(int x1, int y1, int x2, int y2, bool WhiteSide)
		{
			if (x1 == x2)
			{
				int first_y;

				if (y1 > y2)
					first_y = -1;
				else
					first_y = 1;

				for (int i = 1; i < (y2 - y1) * first_y; i++)
				{
					if (AnyFigureMoveToCell(x1, y1 + i * first_y, WhiteSide) == true)
						return true;
				}
				return false;
			}
			else
			{
				int first_x;

				if (x1 > x2)
					first_x = -1;
				else
					first_x = 1;

				for (int i = 1; i < (x2 - x1) * first_x; i++)
				{
					if (AnyFigureMoveToCell(x1 + i * first_x, y1, WhiteSide) == true)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Looks at the up to eight neighbours of the king's stored square, skipping off-board
		/// cells, and returns true at the first one that is empty or holds an opposite piece and is
		/// not attacked by the other side. The king stays on its square during the test, but the
		/// hit tests do not treat a king of the other colour as a blocker, so a square behind the
		/// king on an attacker's line still reads as attacked.
		/// </summary>
		private bool CanKingMove(bool WhiteSide)
		{
			int x, y;

			if (WhiteSide == true)
			{
				x = WhiteKingPosition.X;
				y = WhiteKingPosition.Y;
			}
			else
			{
				x = BlackKingPosition.X;
				y = BlackKingPosition.Y;
			}

			for (int i = x - 1; i < x + 2; i++)
				for (int j = y - 1; j < y + 2; j++)
					if (i >= 0 && i <= 7 && j >= 0 && j <= 7)
						if ((Board[i, j] <= Figure.WhitePawn && Board[i, j] >= Figure.WhiteKing) ^ (WhiteSide == true) || Board[i, j] == Figure.None)
							if (AnyFigureHitsTheCell(i, j, !WhiteSide, true) == false)
								return true;
			return false;
		}

		/// <summary>
		/// Answers only whether the pawn at (x,y) has one square to go: straight ahead if empty, or
		/// a diagonal holding an enemy piece or equal to PawnLastPoint. The forward square is read
		/// without a bounds test, so y must leave room for one step in the pawn's direction.
		/// Whether the move leaves its own king attacked is not checked here.
		/// </summary>
		private bool CanPawnMove(int x, int y)
		{
			int next_y;

			if (Board[x, y] == Figure.WhitePawn)
			{
				next_y = y + 1;
				if (Board[x, next_y] == Figure.None)
					return true;

				if (x + 1 < 8)
				{
					// Above Middle means black, an enemy for this white pawn; None is 0 and can
					// never pass this test.
					if (Board[x + 1, next_y] > Figure.Middle)
						return true;

					if (x + 1 == PawnLastPoint.X && next_y == PawnLastPoint.Y)
						return true;
				}

				if (x - 1 >= 0)
				{
					if (Board[x - 1, next_y] > Figure.Middle)
						return true;

					if (x - 1 == PawnLastPoint.X && next_y == PawnLastPoint.Y)
						return true;
				}
			}
			else
			{
				next_y = y - 1;
				if (Board[x, next_y] == Figure.None)
					return true;

				if (x + 1 < 8)
				{
					// Below Middle covers white and None, so None is excluded explicitly.
					if (Board[x + 1, next_y] < Figure.Middle && Board[x + 1, next_y] != Figure.None)
						return true;

					if (x + 1 == PawnLastPoint.X && next_y == PawnLastPoint.Y)
						return true;
				}

				if (x - 1 >= 0)
				{
					if (Board[x - 1, next_y] < Figure.Middle && Board[x - 1, next_y] != Figure.None)
						return true;

					if (x - 1 == PawnLastPoint.X && next_y == PawnLastPoint.Y)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Tries the eight knight offsets in turn and returns true at the first on-board square
		/// that is empty or holds a piece of the other colour. Pins and king safety are not
		/// checked.
		/// </summary>
		private bool CanKnightMove(int x, int y)
		{
			bool WhiteSide;

			if (Board[x, y] < Figure.Middle)
				WhiteSide = true;
			else
				WhiteSide = false;

			if (x + 1 < 8 && y + 2 < 8)
			{
				if (Board[x + 1, y + 2] == Figure.None)
					return true;
				else
					if (Board[x + 1, y + 2] < Figure.Middle ^ WhiteSide == true)
						return true;
			}

			if (x + 2 < 8 && y + 1 < 8)
			{
				if (Board[x + 2, y + 1] == Figure.None)
					return true;
				else
					if (Board[x + 2, y + 1] < Figure.Middle ^ WhiteSide == true)
						return true;
			}

			if (x - 1 >= 0 && y - 2 >= 0)
			{
				if (Board[x - 1, y - 2] == Figure.None)
					return true;
				else
					if (Board[x - 1, y - 2] < Figure.Middle ^ WhiteSide == true)
						return true;
			}

			if (x - 2 >= 0 && y - 1 >= 0)
			{
				if (Board[x - 2, y - 1] == Figure.None)
					return true;
				else
					if (Board[x - 2, y - 1] < Figure.Middle ^ WhiteSide == true)
						return true;
			}

			if (x - 1 >= 0 && y + 2 < 8)
			{
				if (Board[x - 1, y + 2] == Figure.None)
					return true;
				else
					if (Board[x - 1, y + 2] < Figure.Middle ^ WhiteSide == true)
						return true;
			}

			if (x - 2 >= 0 && y + 1 < 8)
			{
				if (Board[x - 2, y + 1] == Figure.None)
					return true;
				else
					if (Board[x - 2, y + 1] < Figure.Middle ^ WhiteSide == true)
						return true;
			}

			if (x + 1 < 8 && y - 2 >= 0)
			{
				if (Board[x + 1, y - 2] == Figure.None)
					return true;
				else
					if (Board[x + 1, y - 2] < Figure.Middle ^ WhiteSide == true)
						return true;
			}

			if (x + 2 < 8 && y - 1 >= 0)
			{
				if (Board[x + 2, y - 1] == Figure.None)
					return true;
				else
					if (Board[x + 2, y - 1] < Figure.Middle ^ WhiteSide == true)
						return true;
			}
			return false;
		}

		/// <summary>
		/// Looks one step along each diagonal. If the first square is empty or hostile the bishop
		/// has a move, since any longer move along that diagonal also passes it. CanTowerMove
		/// applies the same one-step idea, and CanQueenMove combines the two.
		/// </summary>
		private bool CanBishopMove(int x, int y)
		{
			bool WhiteSide;

			if (Board[x, y] < Figure.Middle)
				WhiteSide = true;
			else
				WhiteSide = false;

			if (x + 1 < 8 && y + 1 < 8)
			{
				if (Board[x + 1, y + 1] == Figure.None)
					return true;
				else
					if (WhiteSide ^ Board[x + 1, y + 1] < Figure.Middle == true)
						return true;
			}

			if (x - 1 >= 0 && y + 1 < 8)
			{
				if (Board[x - 1, y + 1] == Figure.None)
					return true;
				else
					if (WhiteSide ^ Board[x - 1, y + 1] < Figure.Middle == true)
						return true;
			}

			if (x + 1 < 8 && y - 1 >= 0)
			{
				if (Board[x + 1, y - 1] == Figure.None)
					return true;
				else
					if (WhiteSide ^ Board[x + 1, y - 1] < Figure.Middle == true)
						return true;
			}

			if (x - 1 >= 0 && y - 1 >= 0)
			{
				if (Board[x - 1, y - 1] == Figure.None)
					return true;
				else
					if (WhiteSide ^ Board[x - 1, y - 1] < Figure.Middle == true)
						return true;
			}
			return false;
		}

		/// <summary>
		/// Same one-step test as CanBishopMove, along the four straight directions.
		/// </summary>
		private bool CanTowerMove(int x, int y)
		{
			bool WhiteSide;

			if (Board[x, y] < Figure.Middle)
				WhiteSide = true;
			else
				WhiteSide = false;

			if (x + 1 < 8)
			{
				if (Board[x + 1, y] == Figure.None)
					return true;
				else
					if (WhiteSide ^ Board[x + 1, y] < Figure.Middle == true)
						return true;
			}

			if (x - 1 >= 0)
			{
				if (Board[x - 1, y] == Figure.None)
					return true;
				else
					if (WhiteSide ^ Board[x - 1, y] < Figure.Middle == true)
						return true;
			}

			if (y - 1 >= 0)
			{
				if (Board[x, y - 1] == Figure.None)
					return true;
				else
					if (WhiteSide ^ Board[x, y - 1] < Figure.Middle == true)
						return true;
			}

			if (y + 1 < 8)
			{
				if (Board[x, y + 1] == Figure.None)
					return true;
				else
					if (WhiteSide ^ Board[x, y + 1] < Figure.Middle == true)
						return true;
			}

			return false;
		}

		private bool CanQueenMove(int x, int y)
		{
			if (CanBishopMove(x, y) == true)
				return true;
			else
				return CanTowerMove(x, y);
		}

		/// <summary>
		/// Returns true as soon as the king can step or any other piece of WhiteSide passes its
		/// quick move test. Kings have no case in the switch because CanKingMove has already
		/// covered them. Each quick test reads only the first square in each direction.
		/// </summary>
		private bool IsAnyMovePossible(bool WhiteSide)
		{
			if (CanKingMove(WhiteSide) == true)
				return true;
			
			for (int i = 0; i < 8; i++)
				for (int j = 0; j < 8; j++)
					if (Board[i, j] != Figure.None)
						if (WhiteSide ^ Board[i, j] > Figure.Middle)
						{
							switch (Board[i, j])
							{
								case Figure.WhiteQueen:
								case Figure.BlackQueen:
									if (CanQueenMove(i, j) == true)
										return true;
									break;
								case Figure.WhiteTower:
								case Figure.BlackTower:
									if (CanTowerMove(i, j) == true)
										return true;
									break;
								case Figure.WhiteKnight:
								case Figure.BlackKnight:
									if (CanKnightMove(i, j) == true)
										return true;
									break;
								case Figure.WhiteBishop:
								case Figure.BlackBishop:
									if (CanBishopMove(i, j) == true)
										return true;
									break;
								case Figure.WhitePawn:
								case Figure.BlackPawn:
									if (CanPawnMove(i, j) == true)
										return true;
									break;
							}
						}
			return false;
		}

		/// <summary>
		/// Scans for a knight of WhiteColor, skipping the square (x1,y1), that could also reach
		/// (x2,y2), and returns its square or (-1,-1). The colour test counts None as white, but
		/// None is never a knight, so empty squares drop out.
		/// </summary>
		private Point OtherKnightCanMoveToPoint(int x1, int y1, int x2, int y2, bool WhiteColor)
		{
			for (int i = 0; i < 8; i++)
				for (int j = 0; j < 8; j++)
				{
					if (i == x1 && j == y1)
						continue;

					if ((Board[i, j] < Figure.Middle) ^ (WhiteColor == true))
						continue;

					if (Board[i, j] == Figure.WhiteKnight || Board[i, j] == Figure.BlackKnight)
					{
						if (KnightMove(i, j, x2, y2) == true)
							return new Point(i, j);
					}
				}
			// new Point(-1) fills both coordinates from one int, giving (-1,-1); callers read
			// "none" from a negative X.
			return new Point(-1);
		}

		/// <summary>
		/// Same scan as OtherKnightCanMoveToPoint, using BishopMove, so pieces standing between the
		/// two squares block.
		/// </summary>
		private Point OtherBishopCanMoveToPoint(int x1, int y1, int x2, int y2, bool WhiteColor)
		{
			for (int i = 0; i < 8; i++)
				for (int j = 0; j < 8; j++)
				{
					if (i == x1 && j == y1)
						continue;

					if ((Board[i, j] < Figure.Middle) ^ (WhiteColor == true))
						continue;

					if (Board[i, j] == Figure.WhiteBishop || Board[i, j] == Figure.BlackBishop)
					{
						if (BishopMove(i, j, x2, y2) == true)
							return new Point(i, j);
					}
				}
			return new Point(-1);
		}

		/// <summary>
		/// Same scan, using TowerMove for the reach test.
		/// </summary>
		private Point OtherTowerCanMoveToPoint(int x1, int y1, int x2, int y2, bool WhiteColor)
		{
			for (int i = 0; i < 8; i++)
				for (int j = 0; j < 8; j++)
				{
					if (i == x1 && j == y1)
						continue;

					if ((Board[i, j] < Figure.Middle) ^ (WhiteColor == true))
						continue;

					if (Board[i, j] == Figure.WhiteTower || Board[i, j] == Figure.BlackTower)
					{
						if (TowerMove(i, j, x2, y2) == true)
							return new Point(i, j);
					}
				}
			return new Point(-1);
		}

		/// <summary>
		/// Same scan, using QueenMove for the reach test.
		/// </summary>
		private Point OtherQueenCanMoveToPoint(int x1, int y1, int x2, int y2, bool WhiteColor)
		{
			for (int i = 0; i < 8; i++)
				for (int j = 0; j < 8; j++)
				{
					if (i == x1 && j == y1)
						continue;

					if ((Board[i, j] < Figure.Middle) ^ (WhiteColor == true))
						continue;

					if (Board[i, j] == Figure.WhiteQueen || Board[i, j] == Figure.BlackQueen)
					{
						if (QueenMove(i, j, x2, y2) == true)
							return new Point(i, j);
					}
				}
			return new Point(-1);
		}
		
		/// <summary>
		/// After a move, only two pieces can newly give check: the moved piece on LastMove, and a
		/// slider uncovered behind the vacated FirstMove square, which FindHitpoint locates. Each
		/// candidate is then tested with the hit rules against the CheckWhite side's king. Example:
		/// white king (4,0), a black knight leaves (4,3) for (5,2) and uncovers a black tower on
		/// (4,6) with the file otherwise empty; both tests pass and the result is 2.
		/// </summary>
		private int CheckCount(bool CheckWhite, ref Point CheckPoint, Point FirstMove, Point LastMove)
		{
			int result = 0;

			int x, y;
			
			if (CheckWhite)
			{
				x = WhiteKingPosition.X;
				y = WhiteKingPosition.Y;
			}
			else
			{
				x = BlackKingPosition.X;
				y = BlackKingPosition.Y;
			}

			Point PointFromWhichToCheck = FindHitpoint(CheckWhite, x, y, FirstMove);
			int Length;
			if (PointFromWhichToCheck.X >= 0)
				Length = 2;
			else
				Length = 1;

			// The array holds one or two squares, so the loop runs at most twice and the result is
			// at most 2; kings have no case, so a king on a candidate square adds nothing.
			Point [] PointsToCheckFrom = new Point[Length];

			PointsToCheckFrom[0] = LastMove;
			if (Length > 1)
				PointsToCheckFrom[1] = PointFromWhichToCheck;

			for (int i = 0; i < PointsToCheckFrom.Length; i++)
			{
				switch (Board[PointsToCheckFrom[i].X,PointsToCheckFrom[i].Y])
				{
					case Figure.WhiteQueen:
					case Figure.BlackQueen:
						if (CanQueenHitTheCell(PointsToCheckFrom[i].X, PointsToCheckFrom[i].Y, x, y) == true)
						{
							result++;
							// When both candidates give check, CheckPoint ends as the uncovered
							// piece, the later entry.
							CheckPoint = PointsToCheckFrom[i];
						}
						break;
					case Figure.WhiteTower:
					case Figure.BlackTower:
						if (CanTowerHitTheCell(PointsToCheckFrom[i].X,PointsToCheckFrom[i].Y, x, y) == true)
						{
							result++;
							CheckPoint = PointsToCheckFrom[i];
						}
						break;
					case Figure.WhiteKnight:
					case Figure.BlackKnight:
						if (CanKnightHitTheCell(PointsToCheckFrom[i].X,PointsToCheckFrom[i].Y, x, y) == true)
						{
							result++;
							CheckPoint = PointsToCheckFrom[i];
						}
						break;
					case Figure.WhiteBishop:
					case Figure.BlackBishop:
						if (CanBishopHitTheCell(PointsToCheckFrom[i].X,PointsToCheckFrom[i].Y, x, y) == true)
						{
							result++;
							CheckPoint = PointsToCheckFrom[i];
						}
						break;
					case Figure.WhitePawn:
					case Figure.BlackPawn:
						if (CanPawnHitTheCell(PointsToCheckFrom[i].X,PointsToCheckFrom[i].Y, x, y) == true)
						{
							result++;
							CheckPoint = PointsToCheckFrom[i];
						}
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Rejects null moves, off-board squares, an empty or wrong-colour source and a target
		/// holding one's own piece, then applies the piece's movement rule. It then places the
		/// piece on the target, asks whether the mover's king at its stored position is attacked,
		/// and restores both squares on each path past that point, so Board is left as it was. P1,
		/// P2 and Message are passed only to KingMove and PawnMove.
		/// </summary>
		private bool IsMovePossible(int x1, int y1, int x2, int y2, ref Point P1, ref Point P2, ref string Message)
		{
			if ((x1 == x2) & (y1 == y2))
				return false;
			
			if (x1 < 0 || x1 > 7 || x2 < 0 || x2 > 7 || y1 < 0 || y1 > 7 || y2 < 0 || y2 > 7)
				return false;

			if (Board[x1, y1] == Figure.None)
				return false;

			if (WhiteMove == true && Board[x1, y1] > Figure.Middle)
				return false;

			if (WhiteMove == false && Board[x1, y1] < Figure.Middle)
				return false;
			
			// White's own pieces lie in 1..6; the range test keeps None (0), which is also below
			// Middle, from being rejected.
			if (WhiteMove == true && (Board[x2, y2] <= Figure.WhitePawn && Board[x2, y2] >= Figure.WhiteKing))
				return false;
			
			// Above Middle is black only, so an empty target passes.
			if (WhiteMove == false && Board[x2, y2] > Figure.Middle)
				return false;
			
			switch (Board[x1, y1])
			{
				case Figure.WhiteKing:
				case Figure.BlackKing:
					if (KingMove(x1, y1, x2, y2, ref P1, ref P2, ref Message) == false)
						return false;
					break;
				case Figure.WhiteQueen:
				case Figure.BlackQueen:
					if (QueenMove(x1, y1, x2, y2) == false)
						return false;
					break;
				case Figure.WhiteTower:
				case Figure.BlackTower:
					if (TowerMove(x1, y1, x2, y2) == false)
						return false;
					break;
				case Figure.WhiteKnight:
				case Figure.BlackKnight:
					if (KnightMove(x1, y1, x2, y2) == false)
						return false;
					break;
				case Figure.WhiteBishop:
				case Figure.BlackBishop:
					if (BishopMove(x1, y1, x2, y2) == false)
						return false;
					break;
				case Figure.WhitePawn:
				case Figure.BlackPawn:
					if (PawnMove(x1, y1, x2, y2, ref P1, ref Message) == false)
						return false;
					break;
			}

			//move back
			if (Board[x2, y2] != Figure.WhiteKing && Board[x2, y2] != Figure.BlackKing)
			{
				Figure lastfigure = Board[x2, y2];
				Board[x2, y2] = Board[x1, y1];
				Board[x1, y1] = Figure.None;

				if (WhiteMove == true)
				{
					// The king is looked up at WhiteKingPosition, which this method does not
					// change, and CheckKing is true, so a square next to the enemy king also
					// counts as attacked.
					if (AnyFigureHitsTheCell(WhiteKingPosition.X, WhiteKingPosition.Y, false, true) == true)
					{
						Board[x1, y1] = Board[x2, y2];
						Board[x2, y2] = lastfigure;
						return false;
					}
				}
				else
				{
					if (AnyFigureHitsTheCell(BlackKingPosition.X, BlackKingPosition.Y, true, true) == true)
					{
						Board[x1, y1] = Board[x2, y2];
						Board[x2, y2] = lastfigure;
						return false;
					}
				}
				Board[x1, y1] = Board[x2, y2];
				Board[x2, y2] = lastfigure;
			}
			return true;
		}

		/// <summary>
		/// Requires |dx| = |dy| and every square strictly between to be empty; the target itself is
		/// not read here. Example: (2,0) to (5,3) tests (3,1) and (4,2). A zero-length move would
		/// pass, so callers rule it out first.
		/// </summary>
		private bool BishopMove(int x1, int y1, int x2, int y2)
		{
			if (Math.Abs(x1 - x2) != Math.Abs(y1 - y2))
				return false;

			int first_x;
			if (x1 > x2)
				first_x = -1;
			else
				first_x = 1;
			
			int first_y;
			if (y1 > y2)
				first_y = -1;
			else
				first_y = 1;

			for (int i = 1; i < Math.Abs(x1 - x2); i++)
				if (Board[x1 + first_x * i, y1 + first_y * i] != Figure.None)
					return false;
			return true;
		}

		/// <summary>
		/// Requires a shared file or rank; the non-short-circuit &amp; only combines two booleans.
		/// The squares strictly between must be empty, e.g. (0,0) to (0,4) tests (0,1) through
		/// (0,3).
		/// </summary>
		private bool TowerMove(int x1, int y1, int x2, int y2)
		{
			if (x1 != x2 & y1 != y2)
				return false;

			if (x1 != x2)
			{
				int first_x;

				if (x1 > x2)
					first_x = -1;
				else
					first_x = 1;
				
				for (int i = 1; i < Math.Abs(x1 - x2); i++)
					if (Board[x1 + first_x * i, y1] != Figure.None)
						return false;
			}
			else
			{
				int first_y;

				if (y1 > y2)
					first_y = -1;
				else
					first_y = 1;

				for (int i = 1; i < Math.Abs(y1 - y2); i++)
					if (Board[x1, y1 + first_y * i] != Figure.None)
						return false;
			}

			return true;
		}

		private bool QueenMove(int x1, int y1, int x2, int y2)
		{
			if (BishopMove(x1, y1, x2, y2) == true)
				return true;
			else
				return TowerMove(x1, y1, x2, y2);
		}

		/// <summary>
		/// |dx|·|dy| equals 2 only for offsets (1,2) or (2,1); (0,2) gives 0 and (2,2) gives 4.
		/// </summary>
		private bool KnightMove(int x1, int y1, int x2, int y2)
		{
			if (Math.Abs(x1 - x2) * Math.Abs(y1 - y2) != 2)
				return false;
			return true;
		}

		/// <summary>
		/// Returns true if any piece of the WhiteFigures colour attacks (x,y) by capture rules,
		/// ignoring whatever stands on (x,y). With CheckKing false, kings are left out; IsMate
		/// passes false when the square is defended and the king may not take there. Pawns count by
		/// their diagonal capture only, and sliders see through a king of the other colour.
		/// </summary>
		private bool AnyFigureHitsTheCell(int x, int y, bool WhiteFigures, bool CheckKing)
		{
			for (int i = 0; i < 8; i++)
				for (int j = 0; j < 8; j++)
				{
					if (i == x && j == y)
						continue;
					
					if (Board[i, j] == Figure.None)
						continue;
					// Skips pieces whose colour differs from WhiteFigures; None was already
					// skipped, because the < Middle test would count it as white.
					if (WhiteFigures ^ Board[i, j] < Figure.Middle)
						continue;

					switch (Board[i, j])
					{
						case Figure.WhiteKing:
						case Figure.BlackKing:
							if (CheckKing == true)
								if (CanKingHitTheCell(i, j, x, y) == true)
									return true;
							break;

						case Figure.WhiteQueen:
						case Figure.BlackQueen:
							if (CanQueenHitTheCell(i, j, x, y) == true)
								return true;
							break;

						case Figure.WhiteTower:
						case Figure.BlackTower:
							if (CanTowerHitTheCell(i, j, x, y) == true)
								return true;
							break;

						case Figure.WhiteKnight:
						case Figure.BlackKnight:
							if (CanKnightHitTheCell(i, j, x, y) == true)
								return true;
							break;

						case Figure.WhiteBishop:
						case Figure.BlackBishop:
							if (CanBishopHitTheCell(i, j, x, y) == true)
								return true;
							break;

						case Figure.WhitePawn:
						case Figure.BlackPawn:
							if (CanPawnHitTheCell(i, j, x, y) == true)
								return true;
							break;
					}
				}
			return false;
		}

		/// <summary>
		/// Looks for a non-king piece of WhiteFigures that can reach the blocking square (x,y):
		/// sliders and knights by their hit rules, pawns by a forward step from CanPawnMoveToCell.
		/// A piece is rejected when AnyHitpoint finds it on a line from its own king with an enemy
		/// slider of the matching kind beyond it, since moving it would uncover the king.
		/// </summary>
		private bool AnyFigureMoveToCell(int x, int y, bool WhiteFigures)
		{
			int king_x;
			int king_y;

			if (WhiteFigures == true)
			{
				king_x = WhiteKingPosition.X;
				king_y = WhiteKingPosition.Y;
			}
			else
			{
				king_x = BlackKingPosition.X;
				king_y = BlackKingPosition.Y;
			}

			for (int i = 0; i < 8; i++)
				for (int j = 0; j < 8; j++)
				{
					if (i == x && j == y)
						continue;
					
					if (Board[i, j] == Figure.None)
						continue;
					if (WhiteFigures ^ Board[i, j] < Figure.Middle)
						continue;

					switch (Board[i, j])
					{
						case Figure.WhiteQueen:
						case Figure.BlackQueen:
							if (CanQueenHitTheCell(i, j, x, y) == true && AnyHitpoint(WhiteFigures, king_x, king_y, new Point(i, j)) == false)
								return true;
							break;

						case Figure.WhiteTower:
						case Figure.BlackTower:
							if (CanTowerHitTheCell(i, j, x, y) == true && AnyHitpoint(WhiteFigures, king_x, king_y, new Point(i, j)) == false)
								return true;
							break;

						case Figure.WhiteKnight:
						case Figure.BlackKnight:
							if (CanKnightHitTheCell(i, j, x, y) == true && AnyHitpoint(WhiteFigures, king_x, king_y, new Point(i, j)) == false)
								return true;
							break;

						case Figure.WhiteBishop:
						case Figure.BlackBishop:
							if (CanBishopHitTheCell(i, j, x, y) == true && AnyHitpoint(WhiteFigures, king_x, king_y, new Point(i, j)) == false)
								return true;
							break;

						case Figure.WhitePawn:
						case Figure.BlackPawn:
							if (CanPawnMoveToCell(i, j, x, y) == true && AnyHitpoint(WhiteFigures, king_x, king_y, new Point(i, j)) == false)
								return true;
							break;
					}
				}
			return false;
		}

		/// <summary>
		/// True for any square within one step in both x and y, including (x1,y1) itself, which
		/// callers skip.
		/// </summary>
		private bool CanKingHitTheCell(int x1, int y1, int x2, int y2)
		{
			if (Math.Abs(x2 - x1) > 1 || Math.Abs(y2 - y1) > 1)
				return false;
			return true;
		}

		/// <summary>
		/// Only the two forward diagonals count: for a white pawn at (3,3) these are (2,4) and
		/// (4,4); a black pawn's diagonals are one row lower.
		/// </summary>
		private bool CanPawnHitTheCell(int x1, int y1, int x2, int y2)
		{
			if (Board[x1, y1] == Figure.WhitePawn)
			{
				if (y2 - y1 == 1 && Math.Abs(x2 - x1) == 1)
					return true;
				return false;
			}
			else
			{
				if (y1 - y2 == 1 && Math.Abs(x2 - x1) == 1)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Like TowerMove, but a king whose colour differs from the tower's does not block.
		/// Example: black tower (0,7), white king (0,4), target (0,3): the king is passed over, so
		/// (0,3) reads as attacked and the king cannot retreat along the file.
		/// </summary>
		private bool CanTowerHitTheCell(int x1, int y1, int x2, int y2)
		{
			if (x1 != x2 & y1 != y2)
				return false;

			if (x1 != x2)
			{
				int first_x;
				
				if (x1 > x2)
					first_x = -1;
				else
					first_x = 1;

				for (int i = 1; i < Math.Abs(x1 - x2); i++)
					if (!((Board[x1 + first_x * i, y1] == Figure.WhiteKing || Board[x1 + first_x * i, y1] == Figure.BlackKing) && ((Board[x1 + first_x * i, y1] < Figure.Middle) != (Board[x1, y1] < Figure.Middle))))
						if (Board[x1 + first_x * i, y1] != Figure.None)
							return false;
			}
			else
			{
				int first_y;

				if (y1 < y2)
					first_y = 1;
				else
					first_y = -1;

				for (int i = 1; i < Math.Abs(y1 - y2); i++)
					if (!((Board[x1, y1 + first_y * i] == Figure.WhiteKing || Board[x1, y1 + first_y * i] == Figure.BlackKing) && ((Board[x1, y1 + first_y * i] < Figure.Middle) != (Board[x1, y1] < Figure.Middle))))
						if (Board[x1, y1 + first_y * i] != Figure.None)
							return false;
			}
			return true;
		}

		private bool CanQueenHitTheCell(int x1, int y1, int x2, int y2)
		{
			if (CanBishopHitTheCell(x1, y1, x2, y2) == true)
				return true;
			else
				return CanTowerHitTheCell(x1, y1, x2, y2);
		}

		private bool CanKnightHitTheCell(int x1, int y1, int x2, int y2)
		{
			if (Math.Abs(x1 - x2) * Math.Abs(y1 - y2) != 2)
				return false;
			return true;
		}

		/// <summary>
		/// Diagonal counterpart of CanTowerHitTheCell, with the same rule that a king of the other
		/// colour does not block.
		/// </summary>
		private bool CanBishopHitTheCell(int x1, int y1, int x2, int y2)
		{
			if (Math.Abs(x1 - x2) != Math.Abs(y1 - y2))
				return false;
			
			int first_x;
			if (x1 > x2)
				first_x = -1;
			else
				first_x = 1;
			
			int first_y;
			if (y1 > y2)
				first_y = -1;
			else
				first_y = 1;

			for (int i = 1; i < Math.Abs(x1 - x2); i++)
				if (!((Board[x1 + first_x * i, y1 + first_y * i] == Figure.WhiteKing || Board[x1 + first_x * i, y1 + first_y * i] == Figure.BlackKing) && ((Board[x1 + first_x * i, y1 + first_y * i] < Figure.Middle) != (Board[x1, y1] < Figure.Middle))))
					if (Board[x1 + first_x * i, y1 + first_y * i] != Figure.None)
						return false;
			return true;
		}

		/// <summary>
		/// Forward moves only, on the same file: one step, or two from the start row (y = 1 for
		/// white, y = 6 for black) when the square passed over is empty. The target's contents are
		/// not read, since this is used for empty blocking squares.
		/// </summary>
		private bool CanPawnMoveToCell(int x1, int y1, int x2, int y2)
		{
			if (x1 != x2)
				return false;

			if (Board[x1, y1] == Figure.WhitePawn)
			{
				if (y2 - y1 == 1)
					return true;

				if (y2 - y1 == 2 && Board[x1, y1 + 1] == Figure.None && y1 == 1)
					return true;

				return false;
			}
			else
			{
				if (y2 - y1 == -1)
					return true;

				if (y2 - y1 == -2 && Board[x1, y1 - 1] == Figure.None && y1 == 6)
					return true;
				return false;
			}
		}

		/// <summary>
		/// If FirstMove lies on a file, rank or diagonal through the king at (x,y), walks from
		/// FirstMove away from the king and returns the first occupied square when that piece's
		/// colour differs from the CheckWhite side, else (-1,-1). Squares between the king and
		/// FirstMove are not read here; CheckCount's hit test covers them. Example: king (4,0),
		/// FirstMove (4,3): k = 1 and the walk reads (4,4), (4,5) and onward.
		/// </summary>
		private Point FindHitpoint(bool CheckWhite, int x, int y, Point FirstMove)
		{
			Point result = new Point(-1);
			if (FirstMove.X == x || FirstMove.Y == y || Math.Abs(FirstMove.X - x) == Math.Abs(FirstMove.Y - y))
			{
				if (FirstMove.X == x)
				{
					int k;
					// k points away from the king: a king below FirstMove gives +1.
					if (y < FirstMove.Y) k = 1; else k = -1;
					int j = FirstMove.Y+k; while (j >= 0 && j < 8)
					{
						if (Board[x, j] != Figure.None)
						{
							// Below Middle is white; the piece qualifies only when its colour
							// differs from CheckWhite's side, and a same-colour piece ends the
							// walk with no result.
							if ((Board[x, j] < Figure.Middle) != CheckWhite)
							{
								result = new Point(x, j);
								break;
							}
							break;
						}

						j += k;
					}
				}
				else
					if (FirstMove.Y == y)
					{
						int k;
						if (x < FirstMove.X) k = 1; else k = -1;
						int j = FirstMove.X+k; while (j >= 0 && j < 8)
						{
							if (Board[j, y] != Figure.None)
							{
								if ((Board[j, y] < Figure.Middle) != CheckWhite)
								{
									result = new Point(j, y);
									break;
								}
								break;
							}

							j += k;
						}
					}
					else
					{
						// k and l step x and y away from the king along the diagonal, and both
						// coordinates must stay in 0..7.
						int k, l;
						if (x < FirstMove.X) k = 1; else k = -1;
						if (y < FirstMove.Y) l = 1; else l = -1;
						int j = FirstMove.X+k;
						int i = FirstMove.Y+l; while (j >= 0 && j < 8 && i >= 0 && i < 8)
						{
							if (Board[j, i] != Figure.None)
							{
								if ((Board[j, i] < Figure.Middle) != CheckWhite)
								{
									result = new Point(j, i);
									break;
								}
								break;
							}

							j += k;
							i += l;
						}
					}
			}
			return result;
		}

		/// <summary>
		/// Same outward walk as FindHitpoint, but returns true only when the first occupied square
		/// beyond holds an opposite-colour piece that moves along that line: tower or queen on a
		/// file or rank, bishop or queen on a diagonal. AnyFigureMoveToCell passes the king's
		/// square as (x,y) and a candidate defender as FirstMove. A same-colour piece first, the
		/// board edge or an unaligned FirstMove gives false.
		/// </summary>
		private bool AnyHitpoint(bool CheckWhite, int x, int y, Point FirstMove)
		{
			if (FirstMove.X == x || FirstMove.Y == y || Math.Abs(FirstMove.X - x) == Math.Abs(FirstMove.Y - y))
			{
				if (FirstMove.X == x)
				{
					int k;
					if (y < FirstMove.Y) k = 1; else k = -1;
					int j = FirstMove.Y+k; while (j >= 0 && j < 8)
					{
						if (Board[x, j] != Figure.None)
						{
							if ((Board[x, j] < Figure.Middle) != CheckWhite)
							{
								if (Board[x, j] == Figure.WhiteTower || Board[x, j] == Figure.BlackTower || Board[x, j] == Figure.WhiteQueen || Board[x, j] == Figure.BlackQueen)
									return true;
								else
									return false;
							}
							break;
						}

						j += k;
					}
				}
				else
					if (FirstMove.Y == y)
					{
						int k;
						if (x < FirstMove.X) k = 1; else k = -1;
						int j = FirstMove.X+k; while (j >= 0 && j < 8)
						{
							if (Board[j, y] != Figure.None)
							{
								if ((Board[j, y] < Figure.Middle) != CheckWhite)
								{
									if (Board[j, y] == Figure.WhiteTower || Board[j, y] == Figure.BlackTower || Board[j, y] == Figure.WhiteQueen || Board[j, y] == Figure.BlackQueen)
										return true;
									else
										return false;
								}
								break;
							}

							j += k;
						}
					}
					else
					{
						int k, l;
						if (x < FirstMove.X) k = 1; else k = -1;
						if (y < FirstMove.Y) l = 1; else l = -1;
						int j = FirstMove.X+k;
						int i = FirstMove.Y+l; while (j >= 0 && j < 8 && i >= 0 && i < 8)
						{
							if (Board[j, i] != Figure.None)
							{
								if ((Board[j, i] < Figure.Middle) != CheckWhite)
								{
									if (Board[j, i] == Figure.WhiteBishop || Board[j, i] == Figure.BlackBishop || Board[j, i] == Figure.WhiteQueen || Board[j, i] == Figure.BlackQueen)
										return true;
									else
										return false;
								}
								break;
							}

							j += k;
							i += l;
						}
					}
			}
			return false;
		}

		/// <summary>
		/// Returns true at the first occupied square whose piece either has a different colour from
		/// WhiteSide by the &lt; Middle test or is not a king, so it returns false only when every
		/// occupied square holds a king of WhiteSide's colour.
		/// </summary>
		private bool AnyFugureExceptKing(bool WhiteSide)
		{
			for (int i = 0; i < 8; i++)
				for (int j = 0; j < 8; j++)
					if (Board[i, j] != Figure.None)
						if ((WhiteSide != (Board[i, j] < Figure.Middle)) || (Board[i, j] != Figure.WhiteKing && Board[i, j] != Figure.BlackKing))
							return true;
			return false;
		}
	}
}
