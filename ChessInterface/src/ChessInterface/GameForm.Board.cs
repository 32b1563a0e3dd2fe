namespace ChessInterface
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using XMLUtility;

	public partial class GameForm
	{
		/// <summary>
		/// Until InitForm makes it a network game the board is the practice board, white at the
		/// bottom and white to move.
		/// </summary>
		public GameForm(Form MainForm)
		{
			InitializeComponent();
			this.MainForm	= MainForm;

			ILFigures[0]	= ILFigures1;
			ILFigures[1]	= ILFigures2;
			ILFigures[2]	= ILFigures3;
			ILFigures[3]	= ILFigures4;

			// 58-pixel cells from (0,0) on the 464 x 464 board images.
			XCell			= 0;
			YCell			= 0;
			XBoardMult		= 58;
			YBoardMult		= 58;
			XBoardAdd		= 4;
			YBoardAdd		= 4;
			FigureSize		= 50;

			Rools				= new GameRools();
			Rools.ChooseFigure	= new GameRools.NewFigureEvent(NewFigure);

			SinglePlay		= true;
			WhiteMove		= true;
			IsReversed		= true;
			IsOpenAvailable	= true;

			// The board images carry the default colours; SetNewStyle recolours them from
			// GameSettingsOld to the saved ones.
			GameSettingsOld				= new GameSettings();
			GameSettingsOld.WhiteCells	= new SettingsColor(Color.FromArgb(240, 217, 181));
			GameSettingsOld.BlackCells	= new SettingsColor(Color.FromArgb(181, 136, 99));
			GameSettingsOld.MarkedCell	= new SettingsColor(Color.Red);
			GameSettingsOld.Figures		= 3;
			GameSettingsColors			= GameSettingsOld.Clone();
			XMLUtility.ReadFromXMLFile("Settings.xml", GameSettingsColors, "GameSettingsColors");
			FigureStack					= GameSettingsColors.Figures;
			SetNewStyle();
		}

		private Point CellAt(MouseEventArgs e)
		{
			return new Point((int)Math.Floor((e.X - XCell) / XBoardMult), (int)Math.Floor((e.Y - YCell) / YBoardMult));
		}

		private static bool OnBoard(Point P)
		{
			return P.X >= 0 && P.X < 8 && P.Y >= 0 && P.Y < 8;
		}

		private void Board_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point				P	= CellAt(e);
			if(Watching || GameEnd || !OnBoard(P))
				return;

			GameRools.Figure	F	= GetFigure(P.X, P.Y);
			if(F == GameRools.Figure.None || (F < GameRools.Figure.Middle) != WhiteMove)
				return;
			// In a network game only your own colour moves, in your turn.
			if(!SinglePlay && WhiteMove != PlayingWhite)
				return;

			if(g == null)
				g	= Board1.CreateGraphics();
			PointTaken	= P;
			LastPoint	= P;
			IsDragged	= true;
			RedrawCellMarked(P.X, P.Y);
		}

		private void Board_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Point				P	= CellAt(e);
			if(!IsDragged || P == LastPoint)
				return;

			RedrawCell(LastPoint.X, LastPoint.Y);
			if(OnBoard(P))
			{
				RedrawCellMarked(P.X, P.Y);
				LastPoint	= P;
			}
			else
				LastPoint	= PointTaken;
		}

		private void Board_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!IsDragged)
				return;
			IsDragged	= false;
			RedrawCell(LastPoint.X, LastPoint.Y);

			Point				P		= CellAt(e);
			Point				P1		= new Point(-1);
			Point				P2		= new Point(-1);
			string				Message	= "";
			if(!TryToMakeMove(PointTaken.X, PointTaken.Y, P.X, P.Y, ref P1, ref P2, ref Message))
				return;

			LastMoveStart	= PointTaken;
			LastMoveEnd		= P;
			Board1.Invalidate();
			SetListViewItem(Message);
			SendMoveToPartner(PointTaken.X, PointTaken.Y, P.X, P.Y);
		}

		/// <summary>
		/// A move from the server (the partner's, or one of a watched game), in board squares.
		/// AdditionalInfo is the figure now on the target square; Minutes:Seconds is the mover's
		/// clock, which replayed moves (WatchingLoaded) do not carry.
		/// </summary>
		public void MoveDone(int x1, int y1, int x2, int y2, byte AdditionalInfo, byte Minutes, byte Seconds, bool WatchingLoaded)
		{
			Point				P1		= new Point(-1);
			Point				P2		= new Point(-1);
			string				Message	= "";
			bool				White	= WhiteMove;
			if(!Rools.TryToMakeMove(x1, y1, x2, y2, ref P1, ref P2, ref Message, (GameRools.Figure)AdditionalInfo))
				return;

			if(IsReversed)
			{
				LastMoveStart	= new Point(7 - x1, 7 - y1);
				LastMoveEnd		= new Point(7 - x2, 7 - y2);
			}
			else
			{
				LastMoveStart	= new Point(x1, y1);
				LastMoveEnd		= new Point(x2, y2);
			}
			Board1.Invalidate();
			SetListViewItem(Message);

			if(!WatchingLoaded)
			{
				if(White)
					WhiteTime	= Minutes*60 + Seconds;
				else
					BlackTime	= Minutes*60 + Seconds;
				TimerImage.Invalidate();
			}
		}

		private void IReverse_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!IReverse.ClientRectangle.Contains(e.Location))
				return;
			IReverse.Image	= ILReverse.Images[1];
			IsReversed		= !IsReversed;

			Image			TempImage		= Board1.Image;
			Board1.Image	= Board2.Image;
			Board2.Image	= TempImage;

			if(LVMoves.Items.Count > 0)
			{
				LastMoveStart	= new Point(7 - LastMoveStart.X, 7 - LastMoveStart.Y);
				LastMoveEnd		= new Point(7 - LastMoveEnd.X, 7 - LastMoveEnd.Y);
			}
			Board1.Invalidate();
			TimerImage.Invalidate();
		}
	}
}
