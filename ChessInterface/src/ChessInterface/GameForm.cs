/*
 * Runs one chess game window. It draws pieces from a rules object over a board image, keeps both
 * clocks, lists moves and shows chat, and it hands user actions to the host through public
 * delegate fields, some of which carry byte buffers. When IsReversed is set, GetFigure,
 * TryToMakeMove and SendMoveToPartner mirror screen cells to rules squares. InitForm must run
 * before the window is used: it stores the game data, builds the rematch buffer and starts a
 * background thread that counts down the side named by WhiteMove, which SetListViewItem flips
 * after each recorded move. GameEnded stops that thread and switches the action buttons off, and
 * the settings button recolors the board images and saves the colors to XML.
 */
namespace ChessInterface
{
	using System;
	using System.Text;
	using System.Drawing;
	using System.Threading;
	using System.ComponentModel;
	using System.Windows.Forms;
	using static System.Math;

	using XMLUtility;

	public partial class GameForm : System.Windows.Forms.Form
	{
		public delegate void	DrawEvent();
		public delegate void	AbortEvent();
		public delegate void	ResignEvent();
		public delegate void	SendMoveEvent(byte[] buffer);
		public delegate void	RematchEvent(byte[] buffer);
		public delegate void	SendGameChatMessage(byte[] buffer);

		/// <summary>
		/// These are plain fields, not events, and each is called with no null check, so the host
		/// must assign every one that a button, the chat box or SendMoveToPartner can fire.
		/// </summary>
		public	DrawEvent			Draw;
		public	AbortEvent			Abort;
		public	ResignEvent			Resign;
		public	SendMoveEvent		SendMove;
		public	RematchEvent		Rematch;
		public	SendGameChatMessage	SendMessage;

		private string				PlayerName;
		/// <summary>
		/// Appended after every chat or status line in the message box.
		/// </summary>
		public  static	string		NextLine	= "\r\n";
				int					GameID;
				bool				Watching;
		public	bool				IsOpenAvailable = false;
				bool				PlayingWhite;
		public	string				Partner;
				int					WhiteTime;
				int					BlackTime;
				bool				SinglePlay;
				bool				IsReversed;
				GameRools			Rools;
				Point				PointTaken, LastPoint;
				bool				IsDragged;
				/// <summary>
				/// Side to move: SetListViewItem flips it after each recorded move, and the timer
				/// thread and NewFigure read it.
				/// </summary>
				bool				WhiteMove;
		public	bool				GameEnd;
				/// <summary>
				/// Pixel layout: XBoardAdd/YBoardAdd place a figure inside its cell, XCell/YCell
				/// place a cell's fill and outline, and XBoardMult/YBoardMult are the cell width
				/// and height, so a cell's left edge is x*XBoardMult + XCell.
				/// </summary>
				int					XBoardAdd;
				int					YBoardAdd;
				int					XCell;
				int					YCell;
				int					FigureSize;
		private float				XBoardMult;
		private float				YBoardMult;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ListView LVMoves;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.PictureBox Board1;
		private System.Windows.Forms.TextBox TBMessage;
		private System.Windows.Forms.RichTextBox RTBMessages;
		/// <summary>
		/// The RedrawCell methods draw on this directly, outside any paint event, and every use
		/// sits inside lock(Board1).
		/// </summary>
		private System.Drawing.Graphics g;
		private System.Drawing.Brush WhiteBrush;
		private System.Drawing.Brush BlackBrush;
		private System.Windows.Forms.PictureBox pictureBox7;
		private System.Windows.Forms.PictureBox IAbort;
		private System.Windows.Forms.PictureBox IResign;
		private System.Windows.Forms.PictureBox IDraw;
		private System.Windows.Forms.PictureBox IRevenge;
		private System.Windows.Forms.PictureBox IReverse;
		private System.Windows.Forms.ImageList ILAbort;
		private System.Windows.Forms.ImageList ILResign;
		private System.Windows.Forms.ImageList ILDraw;
		private System.Windows.Forms.ImageList ILRevenge;
		private System.Windows.Forms.ImageList ILReverse;
		private System.Windows.Forms.PictureBox Board2;
		private System.Windows.Forms.PictureBox TimerImage;
		private System.Threading.Thread TimerThread;
				byte[] RematchBuffer;
		/// <summary>
		/// Screen cells of the last move, which Board_Paint outlines in the MarkedCell color.
		/// </summary>
		private System.Drawing.Point LastMoveStart;
		private System.Windows.Forms.ImageList ILFigures1;
		private System.Windows.Forms.ImageList ILFigures2;
		private System.Windows.Forms.ImageList ILFigures3;
		private System.Windows.Forms.ImageList ILFigures4;
		private System.Drawing.Point LastMoveEnd;
		/// <summary>
		/// Index into ILFigures for the piece set in use; it is static, so a change made in one
		/// game window applies to all of them.
		/// </summary>
		public static int				FigureStack = 3;
		/// <summary>
		/// Piece sets; a figure's enum value is its image index in the chosen set.
		/// </summary>
		public static ImageList[]		ILFigures = new ImageList[4];
		private System.Windows.Forms.PictureBox ISettings;
		private System.Windows.Forms.ImageList ILSettings;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// True while this window is active; it gates the focus shuffle in RTBMessages_TextChanged.
		/// </summary>
		private bool IsActivated;
		private System.Windows.Forms.Form MainForm;
		public  GameSettings GameSettingsColors;
		/// <summary>
		/// Snapshot taken before the settings dialog opens; SetNewStyle looks for its colors in the
		/// board images to replace them.
		/// </summary>
		public  GameSettings GameSettingsOld;
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out a fixed-size window: the 464 by 464 board at top left, buttons and clock to its
		/// right, moves at the far right and chat below. Board2 lies hidden under Board1 and holds
		/// the second background that InitForm swaps in.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GameForm));
			this.TBMessage = new System.Windows.Forms.TextBox();
			this.RTBMessages = new System.Windows.Forms.RichTextBox();
			this.LVMoves = new System.Windows.Forms.ListView();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.IAbort = new System.Windows.Forms.PictureBox();
			this.IResign = new System.Windows.Forms.PictureBox();
			this.IDraw = new System.Windows.Forms.PictureBox();
			this.IRevenge = new System.Windows.Forms.PictureBox();
			this.IReverse = new System.Windows.Forms.PictureBox();
			this.Board1 = new System.Windows.Forms.PictureBox();
			this.ILFigures1 = new System.Windows.Forms.ImageList(this.components);
			this.pictureBox7 = new System.Windows.Forms.PictureBox();
			this.ILAbort = new System.Windows.Forms.ImageList(this.components);
			this.ILResign = new System.Windows.Forms.ImageList(this.components);
			this.ILDraw = new System.Windows.Forms.ImageList(this.components);
			this.ILRevenge = new System.Windows.Forms.ImageList(this.components);
			this.ILReverse = new System.Windows.Forms.ImageList(this.components);
			this.Board2 = new System.Windows.Forms.PictureBox();
			this.TimerImage = new System.Windows.Forms.PictureBox();
			this.ILFigures2 = new System.Windows.Forms.ImageList(this.components);
			this.ILFigures3 = new System.Windows.Forms.ImageList(this.components);
			this.ILFigures4 = new System.Windows.Forms.ImageList(this.components);
			this.ISettings = new System.Windows.Forms.PictureBox();
			this.ILSettings = new System.Windows.Forms.ImageList(this.components);
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// TBMessage
			// 
			this.TBMessage.BackColor = System.Drawing.Color.Black;
			this.TBMessage.ForeColor = System.Drawing.Color.White;
			this.TBMessage.Location = new System.Drawing.Point(464, 512);
			this.TBMessage.Name = "TBMessage";
			this.TBMessage.Size = new System.Drawing.Size(328, 26);
			this.TBMessage.TabIndex = 1;
			this.TBMessage.Text = "";
			this.TBMessage.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TBMessage_KeyDown);
			// 
			// RTBMessages
			// 
			this.RTBMessages.BackColor = System.Drawing.Color.Black;
			this.RTBMessages.ForeColor = System.Drawing.Color.White;
			this.RTBMessages.Location = new System.Drawing.Point(464, 384);
			this.RTBMessages.Name = "RTBMessages";
			this.RTBMessages.ReadOnly = true;
			this.RTBMessages.Size = new System.Drawing.Size(328, 120);
			this.RTBMessages.TabIndex = 2;
			this.RTBMessages.Text = "";
			this.RTBMessages.TextChanged += new System.EventHandler(this.RTBMessages_TextChanged);
			// 
			// LVMoves
			// 
			this.LVMoves.BackColor = System.Drawing.Color.Black;
			this.LVMoves.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.columnHeader3,
																					   this.columnHeader1,
																					   this.columnHeader2});
			this.LVMoves.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.LVMoves.ForeColor = System.Drawing.Color.White;
			this.LVMoves.FullRowSelect = true;
			this.LVMoves.GridLines = true;
			this.LVMoves.Location = new System.Drawing.Point(592, 8);
			this.LVMoves.MultiSelect = false;
			this.LVMoves.Name = "LVMoves";
			this.LVMoves.Size = new System.Drawing.Size(200, 368);
			this.LVMoves.TabIndex = 4;
			this.LVMoves.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "№";
			this.columnHeader3.Width = 30;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "White";
			this.columnHeader1.Width = 80;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Black";
			this.columnHeader2.Width = 80;
			// 
			// IAbort
			// 
			this.IAbort.BackColor = System.Drawing.Color.Transparent;
			this.IAbort.Cursor = System.Windows.Forms.Cursors.Hand;
			this.IAbort.Enabled = false;
			this.IAbort.Image = ((System.Drawing.Image)(resources.GetObject("IAbort.Image")));
			this.IAbort.Location = new System.Drawing.Point(464, 208);
			this.IAbort.Name = "IAbort";
			this.IAbort.Size = new System.Drawing.Size(120, 32);
			this.IAbort.TabIndex = 5;
			this.IAbort.TabStop = false;
			this.IAbort.MouseEnter += new System.EventHandler(this.IAbort_MouseEnter);
			this.IAbort.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IAbort_MouseUp);
			this.IAbort.MouseLeave += new System.EventHandler(this.IAbort_MouseLeave);
			this.IAbort.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IAbort_MouseDown);
			// 
			// IResign
			// 
			this.IResign.BackColor = System.Drawing.Color.Transparent;
			this.IResign.Cursor = System.Windows.Forms.Cursors.Hand;
			this.IResign.Enabled = false;
			this.IResign.Image = ((System.Drawing.Image)(resources.GetObject("IResign.Image")));
			this.IResign.Location = new System.Drawing.Point(464, 272);
			this.IResign.Name = "IResign";
			this.IResign.Size = new System.Drawing.Size(120, 32);
			this.IResign.TabIndex = 6;
			this.IResign.TabStop = false;
			this.IResign.MouseEnter += new System.EventHandler(this.IResign_MouseEnter);
			this.IResign.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IResign_MouseUp);
			this.IResign.MouseLeave += new System.EventHandler(this.IResign_MouseLeave);
			this.IResign.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IResign_MouseDown);
			// 
			// IDraw
			// 
			this.IDraw.BackColor = System.Drawing.Color.Transparent;
			this.IDraw.Cursor = System.Windows.Forms.Cursors.Hand;
			this.IDraw.Enabled = false;
			this.IDraw.Image = ((System.Drawing.Image)(resources.GetObject("IDraw.Image")));
			this.IDraw.Location = new System.Drawing.Point(464, 240);
			this.IDraw.Name = "IDraw";
			this.IDraw.Size = new System.Drawing.Size(120, 32);
			this.IDraw.TabIndex = 7;
			this.IDraw.TabStop = false;
			this.IDraw.MouseEnter += new System.EventHandler(this.IDraw_MouseEnter);
			this.IDraw.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IDraw_MouseUp);
			this.IDraw.MouseLeave += new System.EventHandler(this.IDraw_MouseLeave);
			this.IDraw.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IDraw_MouseDown);
			// 
			// IRevenge
			// 
			this.IRevenge.BackColor = System.Drawing.Color.Transparent;
			this.IRevenge.Cursor = System.Windows.Forms.Cursors.Hand;
			this.IRevenge.Enabled = false;
			this.IRevenge.Image = ((System.Drawing.Image)(resources.GetObject("IRevenge.Image")));
			this.IRevenge.Location = new System.Drawing.Point(464, 304);
			this.IRevenge.Name = "IRevenge";
			this.IRevenge.Size = new System.Drawing.Size(120, 32);
			this.IRevenge.TabIndex = 8;
			this.IRevenge.TabStop = false;
			this.IRevenge.MouseEnter += new System.EventHandler(this.IRevenge_MouseEnter);
			this.IRevenge.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IRevenge_MouseUp);
			this.IRevenge.MouseLeave += new System.EventHandler(this.IRevenge_MouseLeave);
			this.IRevenge.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IRevenge_MouseDown);
			// 
			// IReverse
			// 
			this.IReverse.BackColor = System.Drawing.Color.Transparent;
			this.IReverse.Cursor = System.Windows.Forms.Cursors.Hand;
			this.IReverse.Image = ((System.Drawing.Image)(resources.GetObject("IReverse.Image")));
			this.IReverse.Location = new System.Drawing.Point(464, 8);
			this.IReverse.Name = "IReverse";
			this.IReverse.Size = new System.Drawing.Size(120, 32);
			this.IReverse.TabIndex = 9;
			this.IReverse.TabStop = false;
			this.IReverse.MouseEnter += new System.EventHandler(this.IReverse_MouseEnter);
			this.IReverse.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IReverse_MouseUp);
			this.IReverse.MouseLeave += new System.EventHandler(this.IReverse_MouseLeave);
			this.IReverse.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IReverse_MouseDown);
			// 
			// Board1
			// 
			this.Board1.Image = ((System.Drawing.Image)(resources.GetObject("Board1.Image")));
			this.Board1.Location = new System.Drawing.Point(0, 0);
			this.Board1.Name = "Board1";
			this.Board1.Size = new System.Drawing.Size(464, 464);
			this.Board1.TabIndex = 11;
			this.Board1.TabStop = false;
			this.Board1.Paint += new System.Windows.Forms.PaintEventHandler(this.Board_Paint);
			this.Board1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Board_MouseUp);
			this.Board1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Board_MouseMove);
			this.Board1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Board_MouseDown);
			// 
			// ILFigures1
			// 
			this.ILFigures1.ImageSize = new System.Drawing.Size(200, 200);
			this.ILFigures1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILFigures1.ImageStream")));
			this.ILFigures1.TransparentColor = System.Drawing.Color.White;
			// 
			// pictureBox7
			// 
			this.pictureBox7.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBox7.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox7.Image")));
			this.pictureBox7.Location = new System.Drawing.Point(88, 480);
			this.pictureBox7.Name = "pictureBox7";
			this.pictureBox7.Size = new System.Drawing.Size(120, 40);
			this.pictureBox7.TabIndex = 12;
			this.pictureBox7.TabStop = false;
			this.pictureBox7.Click += new System.EventHandler(this.pictureBox7_Click);
			// 
			// ILAbort
			// 
			this.ILAbort.ImageSize = new System.Drawing.Size(115, 27);
			this.ILAbort.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILAbort.ImageStream")));
			this.ILAbort.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ILResign
			// 
			this.ILResign.ImageSize = new System.Drawing.Size(115, 27);
			this.ILResign.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILResign.ImageStream")));
			this.ILResign.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ILDraw
			// 
			this.ILDraw.ImageSize = new System.Drawing.Size(115, 27);
			this.ILDraw.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILDraw.ImageStream")));
			this.ILDraw.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ILRevenge
			// 
			this.ILRevenge.ImageSize = new System.Drawing.Size(115, 27);
			this.ILRevenge.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILRevenge.ImageStream")));
			this.ILRevenge.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ILReverse
			// 
			this.ILReverse.ImageSize = new System.Drawing.Size(115, 27);
			this.ILReverse.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILReverse.ImageStream")));
			this.ILReverse.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// Board2
			// 
			this.Board2.Image = ((System.Drawing.Image)(resources.GetObject("Board2.Image")));
			this.Board2.Location = new System.Drawing.Point(0, 0);
			this.Board2.Name = "Board2";
			this.Board2.Size = new System.Drawing.Size(464, 464);
			this.Board2.TabIndex = 13;
			this.Board2.TabStop = false;
			this.Board2.Visible = false;
			// 
			// TimerImage
			// 
			this.TimerImage.BackColor = System.Drawing.Color.Transparent;
			this.TimerImage.Location = new System.Drawing.Point(464, 96);
			this.TimerImage.Name = "TimerImage";
			this.TimerImage.Size = new System.Drawing.Size(128, 104);
			this.TimerImage.TabIndex = 14;
			this.TimerImage.TabStop = false;
			this.TimerImage.Paint += new System.Windows.Forms.PaintEventHandler(this.TimerImage_Paint);
			// 
			// ILFigures2
			// 
			this.ILFigures2.ImageSize = new System.Drawing.Size(200, 200);
			this.ILFigures2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILFigures2.ImageStream")));
			this.ILFigures2.TransparentColor = System.Drawing.Color.White;
			// 
			// ILFigures3
			// 
			this.ILFigures3.ImageSize = new System.Drawing.Size(200, 200);
			this.ILFigures3.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILFigures3.ImageStream")));
			this.ILFigures3.TransparentColor = System.Drawing.Color.White;
			// 
			// ILFigures4
			// 
			this.ILFigures4.ImageSize = new System.Drawing.Size(200, 200);
			this.ILFigures4.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILFigures4.ImageStream")));
			this.ILFigures4.TransparentColor = System.Drawing.Color.White;
			// 
			// ISettings
			// 
			this.ISettings.BackColor = System.Drawing.Color.Transparent;
			this.ISettings.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ISettings.Image = ((System.Drawing.Image)(resources.GetObject("ISettings.Image")));
			this.ISettings.Location = new System.Drawing.Point(464, 48);
			this.ISettings.Name = "ISettings";
			this.ISettings.Size = new System.Drawing.Size(120, 32);
			this.ISettings.TabIndex = 16;
			this.ISettings.TabStop = false;
			this.ISettings.MouseEnter += new System.EventHandler(this.ISettings_MouseEnter);
			this.ISettings.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ISettings_MouseUp);
			this.ISettings.MouseLeave += new System.EventHandler(this.ISettings_MouseLeave);
			this.ISettings.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ISettings_MouseDown);
			// 
			// ILSettings
			// 
			this.ILSettings.ImageSize = new System.Drawing.Size(115, 27);
			this.ILSettings.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILSettings.ImageStream")));
			this.ILSettings.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(248, 480);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(120, 40);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 17;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click_1);
			// 
			// GameForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(792, 541);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.ISettings);
			this.Controls.Add(this.TimerImage);
			this.Controls.Add(this.Board2);
			this.Controls.Add(this.pictureBox7);
			this.Controls.Add(this.Board1);
			this.Controls.Add(this.IReverse);
			this.Controls.Add(this.IRevenge);
			this.Controls.Add(this.IDraw);
			this.Controls.Add(this.IResign);
			this.Controls.Add(this.IAbort);
			this.Controls.Add(this.LVMoves);
			this.Controls.Add(this.RTBMessages);
			this.Controls.Add(this.TBMessage);
			this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "GameForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "User1 : User2";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.GameForm_Closing);
			this.Closed += new System.EventHandler(this.GameForm_Closed);
			this.Activated += new System.EventHandler(this.GameForm_Activated);
			this.Deactivate += new System.EventHandler(this.GameForm_Deactivate);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The buttons share one image order: index 0 normal, 1 hover, 2 pressed, 3 shown once the
		/// button is switched off.
		/// </summary>
		private void IReverse_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			IReverse.Image = ILReverse.Images[2];
		}

		private void ISettings_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            ISettings.Image = ILSettings.Images[2];
		}

		private void ISettings_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Releasing the mouse outside the button cancels the click; the other buttons check
			// the same way.
			if(!ISettings.ClientRectangle.Contains(e.Location))
				return;
			// The copy lets a cancelled dialog restore the old values, and it gives SetNewStyle
			// the colors to replace.
			GameSettingsOld		= GameSettingsColors.Clone();
            ISettings.Image		= ILSettings.Images[1];
            ChooseFigureForm	F = new ChooseFigureForm(GameSettingsColors);
			if(F.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				GameSettingsColors	= F.GameSettingsColors;
				// The chosen set number becomes the static index that every board drawing uses.
				FigureStack	= GameSettingsColors.Figures;
				SetNewStyle();
				Board1.Invalidate();
				// The relative path resolves against the working directory.
				XMLUtility.SaveToXMLFile("Settings.xml", GameSettingsColors, "GameSettingsColors");
			}
			else
			{
				GameSettingsColors = GameSettingsOld;
			}
			
		}

		private void ISettings_MouseEnter(object sender, System.EventArgs e)
		{
			ISettings.Image	= ILSettings.Images[1];
		}

		private void ISettings_MouseLeave(object sender, System.EventArgs e)
		{
			ISettings.Image	= ILSettings.Images[0];
		}

		private void IReverse_MouseEnter(object sender, System.EventArgs e)
		{
			IReverse.Image = ILReverse.Images[1];
		}

		private void IReverse_MouseLeave(object sender, System.EventArgs e)
		{
			IReverse.Image = ILReverse.Images[0];
		}

		private void IAbort_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!IAbort.Enabled)
				return;
			IAbort.Image = ILAbort.Images[2];
		}

		private void IAbort_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!IAbort.Enabled || !IAbort.ClientRectangle.Contains(e.Location))
				return;
			IAbort.Image = ILAbort.Images[3];
			// The button stays off after one request until EnableAbort turns it on again.
			IAbort.Enabled = false;
			Abort();
			AddBlueMessage("Abort Request Sent");
		}

		private void IAbort_MouseEnter(object sender, System.EventArgs e)
		{
			if(!IAbort.Enabled)
				return;
			IAbort.Image = ILAbort.Images[1];
		}

		private void IAbort_MouseLeave(object sender, System.EventArgs e)
		{
			if(!IAbort.Enabled)
				return;
			IAbort.Image = ILAbort.Images[0];
		}

		private void IResign_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!IResign.Enabled)
				return;
			IResign.Image = ILResign.Images[2];
		}

		private void IResign_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!IResign.Enabled || !IResign.ClientRectangle.Contains(e.Location))
				return;
			IResign.Image = ILResign.Images[1];
			// After the game has ended, a click only restores the hover image.
			if(!GameEnd)
				if(MessageBox.Show("Do you want to resign?", "???", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					AddBlueMessage("You Resigned");
					// GameEnded runs before Resign, so the clock is stopped and the buttons are
					// off before the host is told.
					GameEnded();
					Resign();
				}
		}

		private void IResign_MouseEnter(object sender, System.EventArgs e)
		{
			if(!IResign.Enabled)
				return;
			IResign.Image = ILResign.Images[1];
		}

		private void IResign_MouseLeave(object sender, System.EventArgs e)
		{
			if(!IResign.Enabled)
				return;
			IResign.Image = ILResign.Images[0];
		}

		private void IDraw_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!IDraw.Enabled)
				return;
			IDraw.Image = ILDraw.Images[2];
		}

		private void IDraw_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!IDraw.Enabled || !IDraw.ClientRectangle.Contains(e.Location))
				return;
			IDraw.Image = ILDraw.Images[3];
			// The button stays off until EnableDraw turns it on again.
			IDraw.Enabled = false;
			AddBlueMessage("Draw Request Sent");
			Draw();
		}

		private void IDraw_MouseEnter(object sender, System.EventArgs e)
		{
			if(!IDraw.Enabled)
				return;
			IDraw.Image = ILDraw.Images[1];
		}

		private void IDraw_MouseLeave(object sender, System.EventArgs e)
		{
			if(!IDraw.Enabled)
				return;
			IDraw.Image = ILDraw.Images[0];
		}

		private void IRevenge_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!IRevenge.Enabled)
				return;
			IRevenge.Image = ILRevenge.Images[2];
		}

		private void IRevenge_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!IRevenge.Enabled || !IRevenge.ClientRectangle.Contains(e.Location))
				return;
			IRevenge.Image = ILRevenge.Images[1];
			// GameEnded enables this button only outside watching and single play, and those are
			// the cases where InitForm built the buffer.
			Rematch(RematchBuffer);
			AddBlueMessage("Rematch Message Sent");
			IRevenge.Enabled = false;
			IRevenge.Image = ILRevenge.Images[3];
		}

		private void IRevenge_MouseEnter(object sender, System.EventArgs e)
		{
			if(!IRevenge.Enabled)
				return;
			IRevenge.Image = ILRevenge.Images[1];
		}

		private void IRevenge_MouseLeave(object sender, System.EventArgs e)
		{
			if(!IRevenge.Enabled)
				return;
			IRevenge.Image = ILRevenge.Images[0];
		}

		/// <summary>
		/// Integer division truncates toward zero, so the sign is added apart from the digits. For
		/// example, -65 gives -1 and -5 and shows "-1:05", and -30 gives 0 and -30 and shows
		/// "-0:30" without losing the sign; 125 shows "2:05".
		/// </summary>
		private void TimerImage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			lock (TimerImage)
			{
				Graphics		G				= e.Graphics;
				Rectangle		RWhite			= new Rectangle(35, 5, 100, 50);
				Rectangle		RBlack			= new Rectangle(35, 50, 100, 100);
				System.Drawing.Font			F				= new System.Drawing.Font("Times New Roman", 18);
				string			WM				= "" + Abs(WhiteTime/60) + ":";
				string			BM				= "" + Abs(BlackTime/60) + ":";

				if(Abs(WhiteTime%60) < 10)
				{
					WM	+= "0";
				}
				if(WhiteTime < 0)
				{
					WM = "-" + WM;
				}
				WM	+= Abs(WhiteTime%60);

				if(Abs(BlackTime%60) < 10)
				{
					BM	+= "0";
				}
				if(BlackTime < 0)
				{
					BM = "-" + BM;
				}
				BM	+= Abs(BlackTime%60);

				Brush		B				= new SolidBrush(Color.FromArgb(255, 255, 153));

				// Reversal swaps the two clocks between the top and lower rectangles, as it
				// mirrors the board.
				if(!IsReversed)
				{
					G.DrawString(WM, F, B, RWhite, StringFormat.GenericTypographic);
					G.DrawString(BM, F, B, RBlack, StringFormat.GenericTypographic);
				}
				else
				{
					G.DrawString(BM, F, B, RWhite, StringFormat.GenericTypographic);
					G.DrawString(WM, F, B, RBlack, StringFormat.GenericTypographic);
				}
				F.Dispose();
				B.Dispose();
			}
		}

		/// <summary>
		/// The board image already shows the cells, so only the figures are drawn, one per screen
		/// cell; GetFigure maps each cell, so a reversed board reads the same rules state.
		/// </summary>
		private void Board_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			lock(Board1)
			{
				Graphics		G	= e.Graphics;

				for(int x = 0; x < 8; x++)
				{
					for(int y = 0; y < 8; y++)
					{
						GameRools.Figure F = GetFigure(x, y);
						
						if(F != GameRools.Figure.None)
						{
							// Values beyond the chosen set's image count are skipped instead of
							// drawn.
							if(F >= 0 && (int)F < ILFigures[FigureStack].Images.Count)
							{
								G.DrawImage(ILFigures[FigureStack].Images[(int)F], x*XBoardMult + XBoardAdd, (int)(y*YBoardMult) + YBoardAdd, FigureSize, FigureSize);
							}
						}
					}
				}

				// The last move is marked once the move list holds one.
				if(LVMoves.Items.Count > 0)
				{
					Pen			P	= new Pen(new SolidBrush(GameSettingsColors.MarkedCell.C), 1);
					// Width and height one pixel short keep the one-pixel outline inside the cell.
					G.DrawRectangle(P, (int)(LastMoveStart.X*XBoardMult) + XCell, (int)(LastMoveStart.Y*YBoardMult) + YCell, XBoardMult-1, YBoardMult-1);
					G.DrawRectangle(P, (int)(LastMoveEnd.X*XBoardMult) + XCell, (int)(LastMoveEnd.Y*YBoardMult) + YCell, XBoardMult-1, YBoardMult-1);
				}
			}
		}

		/// <summary>
		/// Only a running networked game asks first: yes resigns and lets the window close, and no
		/// cancels the close. Watching, single play or a finished game closes at once.
		/// </summary>
		private void GameForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(!SinglePlay && !Watching)
			{
				if(!GameEnd)
				{
					if(MessageBox.Show("Do you want to resign?", "???", MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						e.Cancel = false;
						GameEnded();
						Resign();
					}
					else
					{
						e.Cancel = true;
					}
				}
				else
				{
					e.Cancel = false;
				}
			}
			else
			{
				e.Cancel = false;
			}
		}

		private unsafe void TBMessage_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(SinglePlay)
				return;

			// Enter sends; any other key goes on to the text box.
			if(e.KeyValue == (int)Keys.Enter)
			{
				if(TBMessage.Text.Length < 1)
				{
					TBMessage.Focus();
					return;
				}

				// With the name prefix added, the text's UTF-16 byte count goes into a single
				// byte, so the whole string has to stay within 127 characters.
				if(TBMessage.Text.Length > 63)
				{
					MessageBox.Show("Too long message, max is 63 chars");
					return;
				}

				string			S		= PlayerName + " : " + TBMessage.Text;
				// Layout: byte 0 holds the byte count L, bytes 1..L hold the text, and the next
				// four bytes hold GameID in machine byte order. A 10-character string gives 25
				// bytes, with the ID at bytes 21 to 24.
				byte[]			Buffer	= new byte[S.Length*2 + 5];
				
				Buffer[0] = (byte)(S.Length*2);
				Encoding.Unicode.GetBytes(S, 0, S.Length, Buffer, 1);

				// The ID is written through a pointer at offset Buffer[0] + 1, just past the text.
				fixed(byte* B = &Buffer[Buffer[0] + 1])
				{
					*(int*)B = GameID;
				}

				SendMessage(Buffer);

				// The box is cleared only after a send; empty or too-long input stays as typed.
				TBMessage.Text = "";

				e.Handled = true;
			}
			else
			{
				e.Handled = false;
			}
			TBMessage.Focus();
		}

		/// <summary>
		/// Maps a screen cell to a rules square, mirroring both axes when reversed: (0,0) becomes
		/// (7,7), and (2,5) becomes (5,2).
		/// </summary>
		private GameRools.Figure GetFigure(int x, int y)
		{
			if(IsReversed)
				return Rools.GetFigure(7 - x, 7 - y);
			return Rools.GetFigure(x, y);
		}

		/// <summary>
		/// Both squares are mirrored as in GetFigure; P1, P2 and Message pass straight through by
		/// reference.
		/// </summary>
		private bool TryToMakeMove(int x1, int y1, int x2, int y2, ref Point P1, ref Point P2, ref string Message)
		{
			if(IsReversed)
				return Rools.TryToMakeMove(7 - x1, 7 - y1, 7 - x2, 7 - y2, ref P1, ref P2, ref Message);
			return Rools.TryToMakeMove(x1, y1, x2, y2, ref P1, ref P2, ref Message);
		}

		/// <summary>
		/// Paints one screen cell at once: fill first, then the rules figure on top. Cells whose x
		/// and y have equal parity, such as (0,0) and (3,5), get the light brush, and the others
		/// get the dark one.
		/// </summary>
		private void RedrawCell(int x, int y)
		{
			lock(Board1)
			{
				if(x%2 == y%2)
				{
					g.FillRectangle(WhiteBrush, (int)(x*XBoardMult) + XCell, (int)(y*YBoardMult) + YCell, XBoardMult, YBoardMult);
				}
				else 
				{
					g.FillRectangle(BlackBrush, (int)(x*XBoardMult) + XCell, (int)(y*YBoardMult) + YCell, XBoardMult, YBoardMult);
				}

				GameRools.Figure F = GetFigure(x, y);
	
				if(F != GameRools.Figure.None)
				{
					if(F >= 0 && (int)F < ILFigures[FigureStack].Images.Count)
					{
						g.DrawImage(ILFigures[FigureStack].Images[(int)F], (int)(x*XBoardMult) + XBoardAdd, (int)(y*YBoardMult) + YBoardAdd, FigureSize, FigureSize);
					}
				}
			}
		}

		/// <summary>
		/// Draws only an outline with no fill, so it must come after RedrawCell on that cell, which
		/// would paint over it.
		/// </summary>
		private void RedrawCellMarked(int x, int y)
		{
			lock(Board1)
			{
				Pen			P	= new Pen(new SolidBrush(GameSettingsColors.MarkedCell.C), 1);
				g.DrawRectangle(P, (int)(x*XBoardMult) + XCell, (int)(y*YBoardMult) + YCell, XBoardMult-1, YBoardMult-1);
			}
		}

		/// <summary>
		/// Same as RedrawCell, but it draws the caller's figure instead of reading the rules, so
		/// what is shown need not match the rules state.
		/// </summary>
		private void RedrawCell(int x, int y, GameRools.Figure F)
		{
			lock(Board1)
			{
				if(x%2 == y%2)
				{
					g.FillRectangle(WhiteBrush, (int)(x*XBoardMult) + XCell, (int)(y*YBoardMult) + YCell, XBoardMult, YBoardMult);
				}
				else 
				{
					g.FillRectangle(BlackBrush, (int)(x*XBoardMult) + XCell, (int)(y*YBoardMult) + YCell, XBoardMult, YBoardMult);
				}
	
				if(F != GameRools.Figure.None)
				{
					if(F >= 0 && (int)F < ILFigures[FigureStack].Images.Count)
					{
						g.DrawImage(ILFigures[FigureStack].Images[(int)F], (int)(x*XBoardMult) + XBoardAdd, (int)(y*YBoardMult) + YBoardAdd, FigureSize, FigureSize);
					}
				}
			}
		}

		/// <summary>
		/// A White entry opens a new numbered row, then selects it and scrolls to it; a Black entry
		/// fills the second column of the last row. White makes row 1, Black's reply fills it, and
		/// the next White move makes row 2. A Black entry needs a row to exist already.
		/// </summary>
		private void SetListViewItem(string Text)
		{
			if(WhiteMove)
			{
				ListViewItem	I	= new ListViewItem((LVMoves.Items.Count + 1).ToString());
				I.SubItems.Add(Text);
				LVMoves.Items.Add(I);
				LVMoves.SelectedItems.Clear();
				LVMoves.Items[LVMoves.Items.Count - 1].Selected = true;
				LVMoves.Items[LVMoves.Items.Count - 1].EnsureVisible();
			}
			else
			{
				ListViewItem	I	= LVMoves.Items[LVMoves.Items.Count - 1];
				I.SubItems.Add(Text);
			}
			WhiteMove =	!WhiteMove;
		}

		/// <summary>
		/// The form is disabled while the dialog runs. WhiteMove is read here, so call this before
		/// SetListViewItem flips it for the move. Black figures are the White values plus 7, so a
		/// choice of 2 returns 9 for Black.
		/// </summary>
		public GameRools.Figure NewFigure()
		{
			this.Enabled	= false;
			ChooseFigure	A = new ChooseFigure();
			A.ShowDialog(this);
			this.Enabled	= true;
			if(WhiteMove)
				return A.Figure;
			else
				return A.Figure + 7;
		}
		
		/// <summary>
		/// Sends rules coordinates: with N = 7, Abs(N - x) is 7 - x, so screen 1 becomes 6; with N
		/// = 0 it is x itself. Byte 4 is whatever figure stands on the target at call time, so
		/// after the move is applied it carries the moved or promoted figure.
		/// </summary>
		public void SendMoveToPartner(int x1, int y1, int x2, int y2)
		{
			byte[]		Buffer	= new byte[5];
			int			N;

			if(IsReversed)
				N		= 7;
			else 
				N		= 0;

			Buffer[0] = (byte)Abs(N - x1);
			Buffer[1] = (byte)Abs(N - y1);
			Buffer[2] = (byte)Abs(N - x2);
			Buffer[3] = (byte)Abs(N - y2);
			Buffer[4] = (byte)GetFigure(x2, y2);
			// The buffer is built in every mode but sent only in networked play.
			if(!SinglePlay && !Watching)
				SendMove(Buffer);
		}

		/// <summary>
		/// Sets the title, clocks, buttons and rematch data, then starts the clock thread that
		/// GameEnded and closing later stop.
		/// </summary>
		public void InitForm(int GameID, string WhitePlayer, string BlackPlayer, int WhiteTime, int AddTime, bool Watching, bool PlayingWhite)
		{
			this.PlayerName	= WhitePlayer;
			this.Partner	= BlackPlayer;
		
			// The title lists this player's side first; playing Black swaps the two board
			// backgrounds.
			if(PlayingWhite)
				this.Text	= WhitePlayer + " : " + BlackPlayer;
			else
			{
				this.Text	= BlackPlayer + " : " + WhitePlayer;
				Image			TempImage		= Board1.Image;
				Board1.Image	= Board2.Image;
				Board2.Image	= TempImage;
				Board1.Invalidate();
			}

			this.GameID			= GameID;
			this.Watching		= Watching;
			this.PlayingWhite	= PlayingWhite;
			this.WhiteTime		= WhiteTime;
			// Both clocks start from the same time.
			this.BlackTime		= WhiteTime;
			SinglePlay			= false;
			this.IsReversed		= PlayingWhite;

			if(!Watching)
			{
				this.IAbort.Enabled		= true;
				this.IDraw.Enabled		= true;
				this.IResign.Enabled	= true;
		
				IAbort.Image	= ILAbort.Images[0];
				IDraw.Image		= ILDraw.Images[0];
				IResign.Image	= ILResign.Images[0];

				// Rematch layout: byte 0 is the UTF-16 byte count L of the opponent's name, bytes
				// 1..L hold the name, then come a color byte (1 when playing White), the start
				// minutes and the added time. A three-character name gives L = 6 and a 10-byte
				// buffer, and 300 seconds puts 5 in byte 8.
				RematchBuffer		= new byte[BlackPlayer.Length*2 + 4];
				RematchBuffer[0]	= (byte)(BlackPlayer.Length*2);
				
				Encoding.Unicode.GetBytes(BlackPlayer, 0, BlackPlayer.Length, RematchBuffer, 1);
				if(PlayingWhite)
				{
					RematchBuffer[RematchBuffer[0] + 1] = 1;
				}
				else
				{
					RematchBuffer[RematchBuffer[0] + 1] = 0;
				}
				RematchBuffer[RematchBuffer[0] + 2] = (byte)(WhiteTime / 60);
				RematchBuffer[RematchBuffer[0] + 3] = (byte)AddTime;
			}
			
			TimerThread = new Thread(new ThreadStart(TimerStart));
			TimerThread.Start();
		}

		private void TimerStart()
		{
			try
			{
				// Ticks the side to move once a second until GameEnded or closing the board aborts
				// the thread. The ThreadAbortException and any error from Invalidate end up in the
				// empty catch.
				while(true)
				{
					Thread.Sleep(1000);
					// WhiteMove also decides which side gets the next move-list entry, so the
					// clock follows the same turn flag. The decrement is atomic, so a time that the
					// server sets meanwhile is not overwritten.
					if(WhiteMove)
						Interlocked.Decrement(ref WhiteTime);
					else
						Interlocked.Decrement(ref BlackTime);
					TimerImage.Invalidate();
				}
			}
			catch(Exception)
			{}
		}

		public void EnableDraw()
		{
			IDraw.Enabled	= true;
			IDraw.Image		= ILDraw.Images[0];
		}

		public void EnableAbort()
		{
			IAbort.Enabled	= true;
			IAbort.Image	= ILAbort.Images[0];
		}

		public void UpdateWhiteTime(int WhiteTime)
		{
			this.WhiteTime = WhiteTime;
		}

		public void UpdateBlackTime(int BlackTime)
		{
			this.BlackTime = BlackTime;
		}

		/// <summary>
		/// Sets only this player's clock: 4 minutes 30 seconds gives 270. It repaints at once,
		/// whereas UpdateWhiteTime and UpdateBlackTime show up at the next tick.
		/// </summary>
		public void UpdateTime(int Min, int Sec)
		{
			if(PlayingWhite)
			{
				this.WhiteTime = Min*60 + Sec;
			}
			else
			{
				this.BlackTime = Min*60 + Sec;
			}
			TimerImage.Invalidate();
		}

		// The board shows on the lobby's thread, whatever thread asks: Mono's X11 driver hangs
		// when windows pump messages on two threads, and its ShowDialog would disable the lobby.
		public void ShowDialog(object o)
		{
			MainForm.BeginInvoke(new MethodInvoker(Show));
		}

		/// <summary>
		/// new hides Form.ShowDialog only for calls made through a GameForm reference; through a
		/// Form reference the modal base method still runs. BeginInvoke returns before the form is
		/// shown.
		/// </summary>
		new public void ShowDialog()
		{
			MainForm.BeginInvoke(new MethodInvoker(Show));
		}

		/// <summary>
		/// Needs the TimerThread that InitForm starts. It stops the clock, shows each game button's
		/// off image and, in networked play, enables rematch; the overload below also adds a red
		/// message.
		/// </summary>
		public void GameEnded()
		{
			TimerThread.Abort();
			GameEnd			= true;
			IAbort.Enabled	= false;
			IDraw.Enabled	= false;
			IResign.Enabled	= false;

			IAbort.Image	= ILAbort.Images[3];
			IDraw.Image		= ILDraw.Images[3];
			IResign.Image	= ILResign.Images[3];

			if(!Watching && !SinglePlay)
			{
				IRevenge.Enabled = true;
				IRevenge.Image = ILRevenge.Images[0];
			}
		}

		public void GameEnded(string Message)
		{
			TimerThread.Abort();
			GameEnd			= true;
			AddRedMessage(Message);
			IAbort.Enabled	= false;
			IDraw.Enabled	= false;
			IResign.Enabled	= false;

			IAbort.Image	= ILAbort.Images[3];
			IDraw.Image		= ILDraw.Images[3];
			IResign.Image	= ILResign.Images[3];

			if(!Watching && !SinglePlay)
			{
				IRevenge.Enabled = true;
				IRevenge.Image = ILRevenge.Images[0];
			}
		}

		public void AddMessage(string Message)
		{
			RTBMessages.AppendText(Message);
			RTBMessages.AppendText(NextLine);
		}

		/// <summary>
		/// The old text length marks where the message starts, so only the message is colored, not
		/// the line break: with 20 characters already present and a 9-character message, characters
		/// 20 to 28 turn red.
		/// </summary>
		public void AddRedMessage(string Message)
		{
			int		Length		= RTBMessages.Text.Length;
			RTBMessages.AppendText(Message);
			RTBMessages.AppendText(NextLine);
			RTBMessages.Select(Length, Message.Length);
			RTBMessages.SelectionColor	 = Color.Red;
		}

		public void AddBlueMessage(string Message)
		{
			int		Length		= RTBMessages.Text.Length;
			RTBMessages.AppendText(Message);
			RTBMessages.AppendText(NextLine);
			RTBMessages.Select(Length, Message.Length);
			RTBMessages.SelectionColor = Color.Blue;
		}

		private void GameForm_Closed(object sender, System.EventArgs e)
		{
			// A closed board's clock stops, whether or not its game has ended.
			if(TimerThread != null)
				TimerThread.Abort();
		}

		/// <summary>
		/// While the window is active, focus moves to the message box and back to whichever
		/// top-level control held it; a focused nested control is not found, so focus then stays on
		/// the message box.
		/// </summary>
		private void RTBMessages_TextChanged(object sender, System.EventArgs e)
		{
			if(!IsActivated)
				return;

			Control			C				= null;
			for(int i=0; i<this.Controls.Count; i++)
			{
				if(this.Controls[i].Focused)
				{
					C						= this.Controls[i];
					break;
				}
			}

			RTBMessages.Focus();

			if(C != null)
			{
				C.Focus();
			}
		}

		/// <summary>
		/// Starts an external browser process on a fixed web address.
		/// </summary>
		private void pictureBox1_Click_1(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process	P	= new System.Diagnostics.Process();
			P.StartInfo	= new System.Diagnostics.ProcessStartInfo("iexplore.exe", "www.chess-portal.example");
			P.Start();
		}

		private void pictureBox7_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process	P	= new System.Diagnostics.Process();
			P.StartInfo	= new System.Diagnostics.ProcessStartInfo("iexplore.exe", "www.game-sponsor.example");
			P.Start();
		}

		/// <summary>
		/// Marks the window active, then runs the same focus shuffle as RTBMessages_TextChanged.
		/// </summary>
		private void GameForm_Activated(object sender, System.EventArgs e)
		{
			IsActivated	= true;
			Control			C				= null;
			for(int i=0; i<this.Controls.Count; i++)
			{
				if(this.Controls[i].Focused)
				{
					C						= this.Controls[i];
					break;
				}
			}
			
			RTBMessages.Focus();

			if(C != null)
			{
				C.Focus();
			}
		}

		private void GameForm_Deactivate(object sender, System.EventArgs e)
		{
			IsActivated	= false;
		}

		/// <summary>
		/// Recolors both backgrounds, replacing the old light cell color and then the old dark one,
		/// and rebuilds the cell brushes to match. A failure shows a message, and the steps after
		/// the failing one do not run.
		/// </summary>
		private void SetNewStyle()
		{
			try
			{
				Bitmap		I;
				I	= NewImage(Board1.Image, GameSettingsOld.WhiteCells.C, GameSettingsColors.WhiteCells.C);
				I	= NewImage(I, GameSettingsOld.BlackCells.C, GameSettingsColors.BlackCells.C);
				Board1.Image	= I;

				I	= NewImage(Board2.Image, GameSettingsOld.WhiteCells.C, GameSettingsColors.WhiteCells.C);
				I	= NewImage(I, GameSettingsOld.BlackCells.C, GameSettingsColors.BlackCells.C);
				Board2.Image	= I;

				WhiteBrush			= new SolidBrush(GameSettingsColors.WhiteCells.C);
				BlackBrush			= new SolidBrush(GameSettingsColors.BlackCells.C);
			}
			catch(Exception)
			{
				MessageBox.Show("Program thrown an exception, operation couln't complete");
			}
		}

		public static Bitmap NewImage(Image I, Color Old, Color New)
		{
			int				X, Y;
			Color			C;
			Bitmap			Bm				= new Bitmap(I);

			for(X = 0; X < I.Width; X++)
				for(Y = 0; Y < I.Height; Y++)
				{
					C			= Bm.GetPixel(X, Y);
					if(C.R == Old.R && C.G == Old.G && C.B == Old.B)
						Bm.SetPixel(X, Y, New);
				}
			return Bm;
		}
	}
}
