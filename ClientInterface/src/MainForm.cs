/*
 * Runs the lobby window of a chess client. Packets from the server connection are routed by
 * operation number to handlers, which update the player list, the received and sent invite lists,
 * the chat log or the open game boards. Clicks on picture-box buttons become packets sent back
 * through the same connection. The constructor creates the window handle before registering
 * PackageProcessing under module 1, so packets arriving on another thread can be marshalled onto
 * this form's thread with Invoke. Players keeps player records by name and Games maps game ids to
 * board forms; GF and MainGameForm hold the newest board and the board of the user's own game, and
 * packet and button handlers share all of them. Boards for started or watched games are created by
 * StartGame through Invoke and then shown from a new thread.
 */
using System;
using System.Windows.Forms;
using ClientConnection; 
using System.Drawing; 
using System.Text; 
using ChessInterface; 
using System.Threading;
using System.Resources; 
using System.ComponentModel;

//project that reads and sends info about a player and a game to server
namespace ClientInterface
{
	/// <summary>
	/// Summary description for MainForm.
	/// </summary> 
	public partial class MainForm : Form
	{
		#region Fields

		/// <summary>
		/// Module number passed when registering the packet handler and in every SendPackage call
		/// in this class, so packets in both directions are tagged with the same module.
		/// </summary>
		public const byte ModuleNum = 1; //type of operations with client

		/// <summary>
		/// Starts with an empty name until GetUserInfo fills it. Its name, colour, minutes and
		/// seconds go into invites, chat lines and the settings dialog.
		/// </summary>
		private Player CurrentPlayer = new Player(""); //object to hold info about this player
		/// <summary>
		/// Records are added on SendPlayerInfo and UpdateStatus packets and looked up by name for
		/// invites and info dialogs; ClientQuit leaves them in place.
		/// </summary>
		private PlayerTree Players = new PlayerTree(); //red-black tree to hold info about players
		/// <summary>
		/// Maps game ids to board forms: moves, clocks, chat, notices and end messages for an id
		/// are passed through it, and each board's Closed handler removes its own entry.
		/// </summary>
		private ChessInterface.GameList Games = new GameList(); //array to hold links to chess game form

		/// <summary>
		/// Reassigned on every pass of RemakeAllBitmaps, once for each button state image.
		/// </summary>
		private Bitmap SaveBitmap; //bitmap to save picture 

		private Label LUserName; //label to show UserName

		private ColumnHeader CUserName; // column header in the players list
		private ColumnHeader CRating; // column header in the players list
		private ColumnHeader CStatus; // column header in the players list

		private System.Windows.Forms.TabControl tabControl1; 
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ListView LVPlayers; 
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.ColumnHeader columnHeader6;
		private System.Windows.Forms.ColumnHeader columnHeader7;
		private System.Windows.Forms.ColumnHeader columnHeader8;
		private System.Windows.Forms.ColumnHeader columnHeader9;
		private System.Windows.Forms.ColumnHeader columnHeader10;
		private System.Windows.Forms.ListView LVSent;
		private System.Windows.Forms.ColumnHeader columnHeader11;
		private System.Windows.Forms.ColumnHeader columnHeader12;
		private System.Windows.Forms.ColumnHeader columnHeader13;
		private System.Windows.Forms.ColumnHeader columnHeader14;
		private System.Windows.Forms.ColumnHeader columnHeader15;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Connection handed over by the login form; every outgoing packet goes through it and
		/// incoming ones arrive in PackageProcessing.
		/// </summary>
		private ClientConnection.ClientThread Connection; 

		private System.Windows.Forms.ListView LVReceived; 

		private System.Windows.Forms.RichTextBox RTBChatMessages;

		public delegate void WindowEvent(object[] O); //delegate type for window accepting calls

		/// <summary>
		/// The mouse handlers show index 0 on leave, 1 on enter and on a completed click, and 2
		/// while the button is held down.
		/// </summary>
		private System.Windows.Forms.ImageList ILInvite; //image list with bitmap for buttons
		private System.Windows.Forms.ImageList ILLook;
		private System.Windows.Forms.ImageList ILInfo;
		private System.Windows.Forms.ImageList ILSettings;
		private System.Windows.Forms.ImageList ILAccept;
		private System.Windows.Forms.ImageList ILDecline;
		private System.Windows.Forms.ImageList ILChange;

		/// <summary>
		/// Picture boxes act as buttons: MouseDown, MouseEnter and MouseLeave only swap images, and
		/// MouseUp inside the box performs the action.
		/// </summary>
		private System.Windows.Forms.PictureBox IInvite; //picturebox buttons
		private System.Windows.Forms.PictureBox ILook;
		private System.Windows.Forms.PictureBox IInfo;
		private System.Windows.Forms.PictureBox ISettings;
		private System.Windows.Forms.PictureBox IReceivedChange;
		private System.Windows.Forms.PictureBox IReceivedInfo;
		private System.Windows.Forms.PictureBox IReceivedDecline;
		private System.Windows.Forms.PictureBox IAccept;
		private System.Windows.Forms.PictureBox ISentChange;
		private System.Windows.Forms.PictureBox ISentDecline;

		private System.Windows.Forms.RichTextBox RTBMessage;

		/// <summary>
		/// The login form's thread shows this window through ShowDialog(object), and Dispose closes
		/// the login form.
		/// </summary>
		private LoginForm FirstForm; 

		/// <summary>
		/// Set by Activated and cleared by Deactivate; while false, RTBChatMessages_TextChanged
		/// returns at once without moving focus.
		/// </summary>
		private bool IsActivated = false;//flag to handle Activate Event

		/// <summary>
		/// Overwritten by StartGame, by the Accept and Change buttons and by the draw and abort
		/// decline handlers, so it only refers to a given board right after the assignment that set
		/// it.
		/// </summary>
		private ChessInterface.GameForm GF; //chess board

		private System.Windows.Forms.ImageList ILSend; //imagelist with send buttons
		private System.Windows.Forms.PictureBox ISend; //picturebox button

		/// <summary>
		/// Set only in GameStarted. Resign, win, loss, draw and abort results are sent to this
		/// board without any id lookup, and the Look button uses its Partner to refuse watching the
		/// current opponent.
		/// </summary>
		private ChessInterface.GameForm MainGameForm; //form with game, to send event about messages about current game

		/// <summary>
		/// Holds the most recent thread started to show a board; each new board replaces the
		/// reference.
		/// </summary>
		private System.Threading.Thread FormThread;
		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Takes an open connection and the login form. It does not show the window;
		/// ShowDialog(object) does that later on the login form's thread.
		/// </summary>
		public MainForm(ClientConnection.ClientThread Connection, LoginForm FirstForm)
		{
			this.FirstForm = FirstForm;
			this.Connection = Connection;
			InitializeComponent();
			// The window handle is made here, on the login form's thread, so that every packet is
			// handed to that thread, and the handler is registered once the controls exist.
			this.CreateHandle();
			Connection.AddPackageProcessing(new ClientConnection.ClientThread.PackageProcessing(this.PackageProcessing), ModuleNum);
		}
        #endregion 

		#region Connection's methods

		/// <summary>
		/// Parameterless delegate used with Invoke to run StartGame on the form's thread.
		/// </summary>
		public delegate void NewGameStarted(); //delegate type for newgame invoked needs

		//processing server message
		public bool PackageProcessing(ClientConnection.Package Pack)
		{
			// Packets are handled on the thread of the lobby's window: Mono's lists and text boxes
			// break when the network thread changes them while they paint.
			if (this.IsHandleCreated && this.InvokeRequired)
			{
				// Invoke blocks until the handler has run on the form's thread and hands back its
				// bool, so the connection's thread gets the same result as a direct call. Before
				// the handle exists, packets are handled on the calling thread.
				return (bool)this.Invoke(new ClientConnection.ClientThread.PackageProcessing(this.PackageProcessing), Pack);
			}
			// The operation number is cast to ServerInterfaceProtocol. A number matching no case
			// does nothing and still returns true. Some handlers get the whole package, others
			// only its data bytes.
			switch ((ServerInterfaceProtocol)Pack.OperationNumber)
			{
				case ServerInterfaceProtocol.SendPlayerInfo:
				{
					this.GetPlayerInfo(Pack);
					break;
				} 
				case ServerInterfaceProtocol.ClientQuit:
				{
					this.ClientQuit(Pack);
					break;
				}   
				case ServerInterfaceProtocol.ChatMessage:
				{
					this.ReceivedMessage(Pack);
					break;
				}  
				case ServerInterfaceProtocol.Invite:
				{    
					this.InviteReceived(Pack.PackageData); 
					break;}
				case ServerInterfaceProtocol.ConfirmInvite:
				{ 
					this.InviteConfirmed(Pack.PackageData); 
					break;} 
				case ServerInterfaceProtocol.DeclineChallenge:
				{
					this.DeclineReceived(Pack.PackageData); 
					break;}
				case ServerInterfaceProtocol.GameStart:
				{
					this.GameStarted(Pack.PackageData); 
					break;} 
				case ServerInterfaceProtocol.UpdateStatus:
				{
					this.UpdateStatus(Pack); 
					break;} 
				case ServerInterfaceProtocol.MoveDone:
				{
					this.MoveDone(Pack); 
					break;}
				case ServerInterfaceProtocol.PartnerResigned:
				{
					this.PartnerResigned(); 
					break;}
				case ServerInterfaceProtocol.YouWonGame:
				{
					this.YouWonGame(); 
					break;} 
				case ServerInterfaceProtocol.YouLostGame:
				{
					this.YouLostGame(); 
					break;} 
				case ServerInterfaceProtocol.GameDrawn:
				{
					this.GameDrawn(); 
					break;} 
				case ServerInterfaceProtocol.TimeUpdate:
				{
					this.UpdateTime(Pack); 
					break;}
				case ServerInterfaceProtocol.InfoAboutUser:
				{ 
					this.GetUserInfo(Pack.PackageData); 
					break;} 
				case ServerInterfaceProtocol.GameChatMessage:
				{
					this.GameChatMessage(Pack); 
					break;}
				case ServerInterfaceProtocol.ServerMessage:
				{
					this.RecieveServerMessage(Pack); 
					break;}
				case ServerInterfaceProtocol.DeclinePartnerSend:
				{
					this.DeclinePartnerSend(Pack.PackageData); 
					break;}
				case ServerInterfaceProtocol.MessageToDraw:
				{
					this.MessageToDraw(Pack.PackageData); 
					break;}
				case ServerInterfaceProtocol.DeclineMessageToDraw:
				{
					this.DeclineMessageToDraw(Pack.PackageData); 
					break;}
				case ServerInterfaceProtocol.MessageToAbort:
				{
					this.MessageToAbort(Pack.PackageData); 
					break;} 
				case ServerInterfaceProtocol.DeclineMessageToAbort:
				{
					this.DeclineMessageToAbort(Pack.PackageData); 
					break;}
				case ServerInterfaceProtocol.GameAborted:
				{
					this.GameAborted(Pack.PackageData); 
					break;}
				case ServerInterfaceProtocol.GameWatchStarted:
				{
                    this.GameWatchStarted(Pack.PackageData);
					break;
				} 
				case ServerInterfaceProtocol.GetGameMoves:
				{
                    this.GetGameMoves(Pack.PackageData);
					break;}
				case ServerInterfaceProtocol.WatchedGameEnded:
				{
                    this.WatchedGameEnded(Pack.PackageData);
					break;}
			}	
			return true; //code 1 & 4 - for all
		}

		//watched game ended, showing its result
		private void WatchedGameEnded(byte[] buffer)
		{
			// Layout: bytes 0 to 3 hold the game id and byte 4 a GameResult code.
			int GameId = BitConverter.ToInt32(buffer, 0); //game id

			// If the code matches none of the cases, the text stays empty and GameEnd is still
			// called with it.
			string buffermessage = ""; //message about game's end
			switch ((GameResult)buffer[4])
			{
				case GameResult.AbortedAgreement:
				{
					buffermessage = "Aborted By Agreement";
					break;
				}
				case GameResult.DrawnByAgreement:
				{
					buffermessage = "Drawn By Agreement";
					break;
				}
				case GameResult.Drawn:
				{
					buffermessage = "Game Drawn";
					break;
				}
				case GameResult.WhiteWon:
				{
					buffermessage = "White Won!";
					break;
				}
				case GameResult.BlackWon:
				{
					buffermessage = "Black Won!";
					break;
				}
				case GameResult.WhiteResigned:
				{
					buffermessage = "White Resigned!";
					break;
				}
				case GameResult.BlackResigned:
				{
					buffermessage = "Black Resigned!";
					break;
				}
			}	
			this.Games.GameEnd(GameId, buffermessage);
		}

		//receiving the moves already done in a watched game
		private void GetGameMoves(byte[] buffer)
		{
			// The id sits in the last four bytes and everything before it is five-byte move
			// records. For example, a 14-byte buffer holds moves at offsets 0 and 5 and the id at
			// 10; the loop stops when index reaches 10.
			int GameId = BitConverter.ToInt32(buffer, buffer.Length - 4); //game id
			int index = 0;
			while (index < buffer.Length - 4)
			{
				byte startX = buffer[index++]; //move start X
				byte startY = buffer[index++]; //move start Y
				byte dirX = buffer[index++]; //move direction X
				byte dirY = buffer[index++]; //move direction Y
				byte count = buffer[index++];  //move count
                // Replayed moves carry no promotion or en passant byte, so zeros are passed. The
                // final true sets them apart from live moves, for which MoveDone passes false.
                this.Games.MoveDone(GameId, startX, startY, dirX, dirY, count, 0, 0, true);
			}
		}


		//starting to watch a game of other players
		private void GameWatchStarted(byte[] buffer)
		{
			// Layout: byte 0 is the first name's length in bytes, then that UTF-16 name, then the
			// second length and name, then the game id and two clock ints. Names of 3 and 4
			// characters give lengths 6 and 8, the second length at index 7, the second name at 8
			// to 15, and the ints at 16, 20 and 24.
			int FirstNameLength = buffer[0]; //First Player's length
			int SecondNameLength = buffer[FirstNameLength + 1]; //Second Player's length
			string FirstPlayerName = Encoding.Unicode.GetString(buffer, 1, FirstNameLength); //First Player's name
			string SecondPlayerName = Encoding.Unicode.GetString(buffer, FirstNameLength + 2, SecondNameLength); //Second Player's name
			int IntOffset = FirstNameLength + SecondNameLength + 2; //offset of the game id and times
			int GameId = BitConverter.ToInt32(buffer, IntOffset); //game id
			int First_Time = BitConverter.ToInt32(buffer, IntOffset + 4); //first time
			int Second_Time = BitConverter.ToInt32(buffer, IntOffset + 8); //second time
			// StartGame runs on the form's thread through Invoke and stores the new board in GF
			// before the lines below use it.
			this.Invoke(new NewGameStarted(this.StartGame)); //starting new board (new thread)
			// Unlike GameStarted, both names come from the packet, the sixth argument is true and
			// the time is fixed at 240 and 0; the real clocks are set from the packet right after.
			this.GF.InitForm(GameId, FirstPlayerName, SecondPlayerName, 240, 0, true, true);//(1 - I have white 0 - I have black)
			// Only the chat event is subscribed for a watched board; move, resign, draw, abort and
			// rematch events are left unwired here.
			this.GF.SendMessage += new ChessInterface.GameForm.SendGameChatMessage(this.SendMessage); //registering event 
			this.Games.AddNewGame(this.GF, GameId); //registering this game         
			// The anonymous method captures this call's GameId, so each board removes only its own
			// entry when it closes.
			this.GF.Closed += delegate { this.Games.RemoveGame(GameId); }; //a closed board leaves the list
			// The first clock from the packet goes to white and the second to black.
			this.GF.UpdateWhiteTime(First_Time);
			this.GF.UpdateBlackTime(Second_Time);
			// Only a board that can open is shown. A game already on a board keeps that board, and
			// the new one only stops its clock.
			if (this.GF.IsOpenAvailable)
			{
				this.FormThread = new System.Threading.Thread(new ThreadStart(this.GF.ShowDialog)); 
				this.FormThread.Start(); //starting new thread with new board
			}
			else
				this.GF.GameEnded();
		}

		//game is aborted by agreement
		private void GameAborted(byte[] buffer)
		{
			// The id is decoded, but the text is shown on MainGameForm, the user's own board, and
			// not on a board looked up by id.
			int GameId = BitConverter.ToInt32(buffer, 0); //game id
			this.MainGameForm.GameEnded("Game Aborted by Agreement"); //game is aborted
		}

		//opponent declines a draw
		private void DeclineMessageToDraw(byte[] buffer)
		{
			int GameId = BitConverter.ToInt32(buffer, 0); //game id
			// GF is replaced by the board registered for this id; the null check covers an id with
			// no board. The notice below is sent by id either way.
			this.GF = this.Games.GetForm(GameId); //link to the form
			if (this.GF != null)
			{
				//g - not null
				this.GF.EnableDraw(); //set available 2 buttons - Draw
			}
			this.Games.RecieveRedMessage(GameId, "Draw Decline"); //display type of message in the form
		}

		//patner sends a message about draw
		private void MessageToDraw(byte[] buffer)
		{
			int GameId = BitConverter.ToInt32(buffer, 0); //game id
			// Only shows a notice on the board for this id; nothing is sent back from here.
			this.Games.RecieveRedMessage(GameId, "Draw Request"); //display type of message in the form
		}
		//opponent declines an abortion
		private void DeclineMessageToAbort(byte[] buffer)
		{
			int GameId = BitConverter.ToInt32(buffer, 0); //game id
			this.GF = this.Games.GetForm(GameId); //link to the form
			if (this.GF != null)
			{
				//g - not null
				this.GF.EnableAbort(); //set available 2 buttons - Abort
			}
			this.Games.RecieveRedMessage(GameId, "Abort Decline"); //display type of message in the form
		}

		//patner sends a message about abortion
		private void MessageToAbort(byte[] buffer)
		{
			int GameId = BitConverter.ToInt32(buffer, 0); //game id
			this.Games.RecieveRedMessage(GameId, "Abort Request"); //display type of message in the form
		}

		//decline partner's invite
		private void DeclinePartnerSend(byte[] buffer)
		{
			// The whole data is the name, with no length byte, unlike invite packets. Only the
			// first matching row of the received list is removed.
			string UserName = Encoding.Unicode.GetString(buffer); //player, who declines invite
			for (int count = 0; count < this.LVReceived.Items.Count; ++count)
			{
				if (this.LVReceived.Items[count].Text.Equals(UserName))
				{
					//remove this item
					this.LVReceived.Items.RemoveAt(count);
					break;
				}
			}
		}

		//processing operation with code 3 - getting player's info
		public void GetPlayerInfo(ClientConnection.Package Pack)
		{
			// The record reaches the tree before the duplicate check below, so a repeated packet
			// still goes to AddClient even when no new row is added.
			Player RPlayer = Player.GetPlayerInfo(Pack.PackageData);
			//adding player into BST         
			Players.AddClient(RPlayer);
			//adding player into ListView
			ListViewItem LVI = new ListViewItem(RPlayer.UserName);
			LVI.SubItems.Add(RPlayer.Rating.ToString());
			LVI.SubItems.Add(RPlayer.PlayerStatus.ToString());
			// The row is built first and dropped if a row with that name already exists, so each
			// name appears once. An existing row keeps its rating and status; UpdateStatus changes
			// those.
			if (this.LVPlayers != null && this.LVPlayers.Items.Count > 0)
			{
				for (int i = 0; i < LVPlayers.Items.Count; i++)
				{
					//checking, the same player was added
					if (this.LVPlayers.Items[i].Text.Equals(RPlayer.UserName))
					{
						return;
					}
				}
			}
			this.LVPlayers.Items.Add(LVI);
		}  

		//processing operation with code 5 - quit of player
		public void ClientQuit(ClientConnection.Package Pack)
		{
			// The same lock on this guards DeclineReceived, UpdateStatus and the invite buttons,
			// so these list edits do not overlap with them.
			lock(this)
			{                
				// Data is just the player's UTF-16 name. The first matching row in each of the
				// three lists is removed.
				string QuitUser = Encoding.Unicode.GetString(Pack.PackageData);
				//removing player's item from LV

				for (int i = 0; i < LVPlayers.Items.Count; i++)
				{                    
					if (this.LVPlayers.Items[i].Text.Equals(QuitUser))
					{                       
						this.LVPlayers.Items.RemoveAt(i);
						break;
					}
				}
				for (int i = 0; i < LVSent.Items.Count; i++)
				{             
					if (this.LVSent.Items[i].Text.Equals(QuitUser))
					{
						this.LVSent.Items.RemoveAt(i);
						break;
					}
				}
				for (int i = 0; i < LVReceived.Items.Count; i++)
				{                 
					if (this.LVReceived.Items[i].Text.Equals(QuitUser))
					{
						this.LVReceived.Items.RemoveAt(i);
						break;
					}
				}
				//no need finding in BST, the next new logging will do it later
			}
		}

		//processing operation with code 4 - receiving message
		public void ReceivedMessage(ClientConnection.Package Pack)
		{
			// The text is appended as received, followed by LoginForm.NextLine, so each packet
			// ends one line in the log and fires its TextChanged handler.
			string Msg = Encoding.Unicode.GetString(Pack.PackageData);
			//adding msg into RichTextBox         
			this.RTBChatMessages.AppendText(Msg);
			this.RTBChatMessages.AppendText(LoginForm.NextLine);
		}

		//processing operation with code 7 - user confirms invite
		public void InviteConfirmed(byte[] buffer)
		{
			// Confirmations and incoming invites share one layout, so only the target list
			// differs: Sent for confirmations, Received for incoming invites.
			this.AddInvite(this.LVSent, buffer);
		}

		//processing operation with code 6 - invite received
		public void InviteReceived(byte[] buffer)
		{
			this.AddInvite(this.LVReceived, buffer);
		}

		//row of an invite in the Sent or Received list
		private void AddInvite(ListView LVInvites, byte[] buffer)
		{
			// Layout: byte 0 is the name length in bytes, followed by the UTF-16 name and then the
			// colour, minutes and seconds bytes. A 5-character name gives length 10, the name at 1
			// to 10, colour at 11, minutes at 12 and seconds at 13.
			string UserName = Encoding.Unicode.GetString(buffer, 1, buffer[0]); //name of the other player
			Player NewPlayer = this.Players.FindClient(UserName); //the other player of the invite
			ListViewItem LVI = new ListViewItem(UserName);
			// The player must already be in the tree; FindClient returning null would fail
			// here.
			LVI.SubItems.Add(NewPlayer.Rating.ToString());
			// The columns follow the header order UserName, Rating, Color, Time, Add. Time. The
			// Change buttons match SubItems 2 against GameColor names and parse SubItems 3 and 4
			// with Byte.Parse, so these texts must keep this form.
			LVI.SubItems.Add(((GameColor)buffer[buffer[0] + 1]).ToString());
			LVI.SubItems.Add(buffer[buffer[0] + 2].ToString());
			LVI.SubItems.Add(buffer[buffer[0] + 3].ToString());
			// An existing row for the same player is replaced, so each list keeps one row per
			// player.
			for (int count = 0; count < LVInvites.Items.Count; ++count)
			{
				if (LVInvites.Items[count].Text.Equals(UserName))
				{
					//update LVItem
					LVInvites.Items[count] = LVI;
					return;
				}
			}
			LVInvites.Items.Add(LVI);
		}

		//processing operation with code 9 - invite declined
		public void DeclineReceived(byte[] buffer)
		{
			// Data is the bare UTF-16 name. Only the Sent row is removed, which lets the Invite
			// button send to that player again, since it refuses names already in that list.
			lock(this)
			{
				string UserName = Encoding.Unicode.GetString(buffer); //name of invited player
				for (int count = 0; count < LVSent.Items.Count; ++count)
				{
					if (this.LVSent.Items[count].Text.Equals(UserName))
					{
						//remove this item
						this.LVSent.Items.RemoveAt(count);
						break;
					} 
				}
			}
		}

		//processing operation with code 10 - Game is started
		public void GameStarted(byte[] buffer)
		{
			// Starts like an invite packet: length byte, name, colour, minutes, seconds. The id is
			// then read at length plus 8, so the four bytes after the seconds byte are skipped. A
			// length of 10 puts seconds at 13 and the id at 18 to 21.
			string UserName = Encoding.Unicode.GetString(buffer, 1, buffer[0]); //name of invited player
			byte BColor = buffer[buffer[0] + 1]; //inviting player's color
			byte Minutes = buffer[buffer[0] + 2];
			byte Seconds = buffer[buffer[0] + 3];
			int Id = BitConverter.ToInt32(buffer, buffer[0] + 8); //game id
			// Starting a game clears every pending invite in both lists.
			this.LVSent.Items.Clear();
			this.LVReceived.Items.Clear();
			this.Invoke(new NewGameStarted(this.StartGame)); //starting new board (new thread)
			// A colour byte of 0 sets the last InitForm argument to true and any other value sets
			// it to false. Minutes are turned into seconds, so 5 minutes with 3 extra seconds
			// gives 300 and 3.
			if (BColor == 0)
			{
				//host has white
				this.GF.InitForm(Id, this.CurrentPlayer.UserName, UserName, Minutes * 60, Seconds, false, true);//(1 - I have white 0 - I have black)
			}
			else
			{
				this.GF.InitForm(Id, this.CurrentPlayer.UserName, UserName, Minutes * 60, Seconds, false, false);//(1 - I have white 0 - I have black)
			}
			// Each board event is routed to a sender method below that tags the packet with
			// ModuleNum. Resign, draw and abort send empty bodies without a game id.
			this.GF.SendMove += new ChessInterface.GameForm.SendMoveEvent(this.SendMove); //registering event 
			this.GF.Resign += new ChessInterface.GameForm.ResignEvent(this.Resign); //registering event
			this.GF.SendMessage += new ChessInterface.GameForm.SendGameChatMessage(this.SendMessage); //registering event 
			this.GF.Draw += new ChessInterface.GameForm.DrawEvent(this.SendMessageToDraw); //registering event 
			this.GF.Abort += new ChessInterface.GameForm.AbortEvent(this.SendMessageToAbort); //registering event
			this.GF.Rematch += new ChessInterface.GameForm.RematchEvent(this.SendRematchMessage); //registering event
			this.Games.AddNewGame(this.GF, Id); //registering this game
			this.GF.Closed += delegate { this.Games.RemoveGame(Id); }; //a closed board leaves the list
			// Only this path sets MainGameForm, so result packets are shown on the most recently
			// started own game and never on a watched board.
			this.MainGameForm = this.GF;
			// The new thread only hands the board to the lobby's thread, which shows it.
			this.FormThread = new System.Threading.Thread(new ThreadStart(this.GF.ShowDialog)); 
			this.FormThread.Start(); //starting new thread with new board
		}

		//starting new board, used form GameStarted()
		public void StartGame()
		{
			// Runs on the form's thread through the Invoke calls. It only replaces GF; older
			// boards stay registered in Games.
			this.GF = new ChessInterface.GameForm(this);
		}

		//processing operation with code 11 - status of client is changed
		public void UpdateStatus(ClientConnection.Package Pack)
		{
			// The same record layout as SendPlayerInfo. The tree gets the new record before the
			// list row is touched.
			lock(this)
			{ 
				Player Pl = Player.GetPlayerInfo(Pack.PackageData); //updating player's info
				//adding player into BST         
				this.Players.AddClient(Pl);
				// When the record is this user's own, the same bytes also refresh CurrentPlayer
				// and the name label.
				if (Pl.UserName == this.CurrentPlayer.UserName)
				{
					//it's ME - need update settings
					GetUserInfo(Pack.PackageData);
				} 
				// Only an existing row is changed, and a player without a row is not added here.
				// SubItems 1 and 2 are rating and status, matching the column order.
				foreach (ListViewItem LVI in this.LVPlayers.Items)
				{
					//finding needed ListViewItem
					if (LVI.Text.Equals(Pl.UserName))
					{
						LVI.SubItems[2].Text = Pl.PlayerStatus.ToString();
						LVI.SubItems[1].Text = Pl.Rating.ToString();
						break;
					} 
				}
			}
		}

		//processing operation with code 12 - move is done in game
		public void MoveDone(ClientConnection.Package Pack)
		{
			// Layout: bytes 0 to 3 hold the game id; bytes 4 to 8 hold start X, start Y, direction
			// X, direction Y and count; byte 9 holds the promotion piece and byte 10 the en
			// passant square.
			int Id = BitConverter.ToInt32(Pack.PackageData, 0); //game id
			byte startX = Pack.PackageData[4]; //move start X
			byte startY = Pack.PackageData[5]; //move start Y
			byte dirX = Pack.PackageData[6]; //move direction X
			byte dirY = Pack.PackageData[7]; //move direction Y
			byte count = Pack.PackageData[8];  //move count
			byte promotion = Pack.PackageData[9]; //promotion piece
			byte enpassant = Pack.PackageData[10]; //crossed square from the move
			// false marks a live move; GetGameMoves passes true for replayed ones.
			this.Games.MoveDone(Id, startX, startY, dirX, dirY, count, promotion, enpassant, false);                 
		}

		//processing operation with code 13 - player's partner resigned
		public void PartnerResigned()
		{
			// The four result handlers take no data and always report to MainGameForm.
			this.MainGameForm.GameEnded("Partner Resigned"); //game ended, ... won/lost 
		}

		//processing operation with code 15 - player won the game
		public void YouWonGame()
		{
			this.MainGameForm.GameEnded("You Won the Game"); //game ended, player won
		}

		//processing operation with code 14 - player lost the game
		public void YouLostGame()
		{
			this.MainGameForm.GameEnded("You Lost the Game"); //game ended, player lost
		}

		//processing operation with code 16 - game is drawn
		public void GameDrawn()
		{
			this.MainGameForm.GameEnded("Game Drawn"); //game ended, game drawn
		}

		//processing operation with code 17 - game time is updated
		public void UpdateTime(ClientConnection.Package Pack)
		{
			// Each clock arrives as a single byte, so it ranges from 0 to 255, unlike the
			// four-byte clocks in a watch packet.
			int GameId = BitConverter.ToInt32(Pack.PackageData, 0); //game id
			byte WTime = Pack.PackageData[4]; //white time
			byte BTime = Pack.PackageData[5]; //black time
			this.Games.UpdateTime(GameId, WTime, BTime);
		}
        
		#endregion

		//Reading info about this UserName
		public void GetUserInfo(byte[] buffer)
		{
			// Fills CurrentPlayer from the raw record and shows it as the name, " : " and the
			// rating; a rating of 1500 gives a label ending in " : 1500".
			this.CurrentPlayer.GetCurrentPlayerInfo(buffer);
			this.LUserName.Text = this.CurrentPlayer.UserName + " : " + this.CurrentPlayer.Rating.ToString();
		}

		//processing operation with code 1 - recieving chat message, that was sent by other player
		public void GameChatMessage(ClientConnection.Package Pack)
		{
			// Layout: byte 0 is the text length in bytes, followed by the UTF-16 text and then the
			// game id. A length of 20 puts the text at 1 to 20 and the id at 21 to 24.
			int NameLength = Pack.PackageData[0];
			int Id = BitConverter.ToInt32(Pack.PackageData, NameLength + 1); //game id
			this.Games.RecieveMessage(Id, Encoding.Unicode.GetString(Pack.PackageData, 1, NameLength));
		}
        
		//Server Message
		public void RecieveServerMessage(ClientConnection.Package Pack)
		{
			// Server messages use the chat packet layout and go into the same log.
			this.ReceivedMessage(Pack);
		}

		//ShowDialog Stream Function
		public void ShowDialog(Object o)
		{
			// Shown on the login form's thread: Mono's X11 driver hangs when windows pump messages
			// on two threads, and its ShowDialog would disable the login form.
			this.FirstForm.Invoke(new MethodInvoker(this.Show)); //showing form
		}

		//Recalculation of images for ResizeEvent
		public void RemakeAllBitmaps()
		{
			// Rebuilds only the Invite images: four 115 by 27 bitmaps, one per state, added in
			// loop order so each image index equals the loop counter.
			this.ILInvite.Images.Clear(); //clearing list
			for (int i = 0; i < 4; i++)
			{
				//i = 0 - button up
				//i = 1 - button down
				//i = 2 - button off
				//i = 3 - button disabled
				ChangeChallenge.ButtonImageSettings LocSettings = new ChangeChallenge.ButtonImageSettings(); //held picture's settings
				// The states differ only in line and text colour taken from ChangeChallenge's
				// shared settings. Fill colour, line width and font are common to all four.
				if (i == 0)
					LocSettings = ChangeChallenge.ButtonUp; //up
				if (i == 1)
					LocSettings = ChangeChallenge.ButtonDown; //down
				if (i == 2)
					LocSettings = ChangeChallenge.ButtonOff; //off
				if (i == 3)
					LocSettings = ChangeChallenge.ButtonDisabled; //disable
				using (Graphics FormGraphics = this.CreateGraphics())
					this.SaveBitmap = new Bitmap(115, 27, FormGraphics); //new image for buttons
				Graphics BitmapGraphics = Graphics.FromImage(this.SaveBitmap); //new graphic for this image
				// One pixel less than the bitmap keeps the right and bottom strokes inside it: 115
				// by 27 becomes 114 by 26.
				Size BitmapSize = new Size(SaveBitmap.Width - 1, SaveBitmap.Height - 1); //for better picture
				SolidBrush NewBrush = new SolidBrush(ChangeChallenge.FillColor); //brush for the fill, then for the text
				BitmapGraphics.FillRectangle(NewBrush, 0, 0, SaveBitmap.Width, SaveBitmap.Height); //filling without lines
				Pen NewPen = new Pen(LocSettings.LineColor, ChangeChallenge.LineWidth); //pen, that will draw controls
				// Two half-circle arcs of diameter 26, at x 0 and at x 88, are joined by the top
				// and bottom lines running from x 13 to x 101. Together they form a rounded
				// outline.
				BitmapGraphics.DrawArc(NewPen, 0, 0, BitmapSize.Height, BitmapSize.Height, 90, 180); //left arc
				BitmapGraphics.DrawArc(NewPen, BitmapSize.Width - BitmapSize.Height, 0, BitmapSize.Height, BitmapSize.Height, -90, 180);//right arc
				BitmapGraphics.DrawLine(NewPen, BitmapSize.Height / 2, 0, BitmapSize.Width - BitmapSize.Height / 2, 0);//upper line
				BitmapGraphics.DrawLine(NewPen, BitmapSize.Height / 2, BitmapSize.Height, BitmapSize.Width - BitmapSize.Height / 2, BitmapSize.Height);//downer line
				SizeF Size = BitmapGraphics.MeasureString("Invite", ChangeChallenge.TextFont); //for measuring string's panel size (width = len, height = len + height)
				// Centres the text. Integer division runs first: with a width of 115 and text 40
				// wide, X is 116 / 2 - 20 = 38.
				int X = (int)((SaveBitmap.Width + 1) / 2 - Size.Width / 2); //x coordinate of widget
				int Y = (int)((SaveBitmap.Height + 1) / 2 - Size.Height / 2); //y coordinate of widget
				NewBrush.Color = LocSettings.TextColor;
				BitmapGraphics.DrawString("Invite", ChangeChallenge.TextFont, NewBrush, X, Y);//text
				this.ILInvite.Images.Add(this.SaveBitmap); //adding resized image to the imagelist
				// Brush, pen and bitmap graphics are disposed on every pass.
				NewBrush.Dispose();
				NewPen.Dispose();
				BitmapGraphics.Dispose();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
			// These run after the base cleanup, so closing the lobby also closes every board and
			// the login form. MainForm_Closed calls this with true.
			this.Games.CloseAll(); //closing all child games windows
			this.FirstForm.Close(); //closing first login form and disconnect
		}

		/// <summary>
		/// Board chat bytes are forwarded unchanged; the board builds them.
		/// </summary>
		public void SendMessage(byte[] buffer)
		{
			Connection.SendPackage(buffer, ModuleNum, (short)ClientInterfaceProtocol.GameChatMessage);//sending game message

		}
		/// <summary>
		/// Move bytes come from the board unchanged.
		/// </summary>
		public void SendMove(byte[] buffer)
		{
			Connection.SendPackage(buffer, ModuleNum, (short)ClientInterfaceProtocol.MoveDone); //sending, that player makes a move
		}
		public void Resign()
		{
			// Resigning sends an empty body.
			Connection.SendPackage(new byte[0], ModuleNum, (short)ClientInterfaceProtocol.Resign); //sending, that player resigns
		}
		public void SendMessageToDraw() //sending message to Draw
		{
			byte[] buffer = new byte[0];
			Connection.SendPackage(buffer, ModuleNum, (short)ClientInterfaceProtocol.MessageToDraw);
		}
		public void SendMessageToAbort() //sending message to Abort
		{
			byte[] buffer = new byte[0];
			Connection.SendPackage(buffer, ModuleNum, (short)ClientInterfaceProtocol.MessageToAbort);
		}
		/// <summary>
		/// A rematch uses the same Invite operation as the Invite button, with bytes built by the
		/// board.
		/// </summary>
		public void SendRematchMessage(byte[] buffer) //sending message to Rematch
		{
			Connection.SendPackage(buffer, ModuleNum, (short)ClientInterfaceProtocol.Invite);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{ 
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm)); //resource manager with info stored in this mainform's xml resource
			this.LUserName = new System.Windows.Forms.Label();
			this.LVPlayers = new System.Windows.Forms.ListView();
			this.CUserName = new System.Windows.Forms.ColumnHeader();
			this.CRating = new System.Windows.Forms.ColumnHeader();
			this.CStatus = new System.Windows.Forms.ColumnHeader();
			this.ILInvite = new System.Windows.Forms.ImageList(this.components);
			this.IInvite = new System.Windows.Forms.PictureBox();
			this.ILook = new System.Windows.Forms.PictureBox();
			this.IInfo = new System.Windows.Forms.PictureBox();
			this.ISettings = new System.Windows.Forms.PictureBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.IReceivedChange = new System.Windows.Forms.PictureBox();
			this.IReceivedInfo = new System.Windows.Forms.PictureBox();
			this.IReceivedDecline = new System.Windows.Forms.PictureBox();
			this.IAccept = new System.Windows.Forms.PictureBox();
			this.LVReceived = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.ISentChange = new System.Windows.Forms.PictureBox();
			this.ISentDecline = new System.Windows.Forms.PictureBox();
			this.LVSent = new System.Windows.Forms.ListView();
			this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader12 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader15 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader13 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader14 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
			this.RTBChatMessages = new System.Windows.Forms.RichTextBox();
			this.RTBMessage = new System.Windows.Forms.RichTextBox();
			this.ILLook = new System.Windows.Forms.ImageList(this.components);
			this.ILInfo = new System.Windows.Forms.ImageList(this.components);
			this.ILSettings = new System.Windows.Forms.ImageList(this.components);
			this.ILAccept = new System.Windows.Forms.ImageList(this.components);
			this.ILDecline = new System.Windows.Forms.ImageList(this.components);
			this.ILChange = new System.Windows.Forms.ImageList(this.components);
			this.ISend = new System.Windows.Forms.PictureBox();
			this.ILSend = new System.Windows.Forms.ImageList(this.components);
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// LUserName
			// 
			this.LUserName.BackColor = System.Drawing.Color.Transparent;
			this.LUserName.ForeColor = System.Drawing.Color.Red;
			this.LUserName.Location = new System.Drawing.Point(16, 8);
			this.LUserName.Name = "LUserName";
			this.LUserName.Size = new System.Drawing.Size(259, 23);
			this.LUserName.TabIndex = 0;
			this.LUserName.Text = "UserName";
			this.LUserName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// LVPlayers
			// 
			this.LVPlayers.BackColor = System.Drawing.Color.Black;
			this.LVPlayers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.CUserName,
																						this.CRating,
																						this.CStatus});
			this.LVPlayers.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.LVPlayers.ForeColor = System.Drawing.Color.White;
			this.LVPlayers.FullRowSelect = true;
			this.LVPlayers.GridLines = true;
			this.LVPlayers.Location = new System.Drawing.Point(8, 32);
			this.LVPlayers.MultiSelect = false;
			this.LVPlayers.Name = "LVPlayers";
			this.LVPlayers.Size = new System.Drawing.Size(272, 432);
			this.LVPlayers.TabIndex = 2;
			this.LVPlayers.View = System.Windows.Forms.View.Details;
			// 
			// CUserName
			// 
			this.CUserName.Text = "UserName";
			this.CUserName.Width = 120;
			// 
			// CRating
			// 
			this.CRating.Text = "Rating";
			this.CRating.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.CRating.Width = 70;
			// 
			// CStatus
			// 
			this.CStatus.Text = "Status";
			this.CStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.CStatus.Width = 70;
			// 
			// ILInvite
			// 
			this.ILInvite.ImageSize = new System.Drawing.Size(115, 27);
			this.ILInvite.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILInvite.ImageStream")));
			this.ILInvite.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// IInvite
			// 
			this.IInvite.BackColor = System.Drawing.Color.Transparent;
			this.IInvite.Cursor = System.Windows.Forms.Cursors.Hand;
			this.IInvite.Image = ((System.Drawing.Image)(resources.GetObject("IInvite.Image")));
			this.IInvite.Location = new System.Drawing.Point(16, 472);
			this.IInvite.Name = "IInvite";
			this.IInvite.Size = new System.Drawing.Size(120, 32);
			this.IInvite.TabIndex = 3;
			this.IInvite.TabStop = false;
			this.IInvite.MouseEnter += new System.EventHandler(this.IInvite_MouseEnter);
			this.IInvite.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IInvite_MouseUp);
			this.IInvite.MouseLeave += new System.EventHandler(this.IInvite_MouseLeave);
			this.IInvite.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IInvite_MouseDown);
			// 
			// ILook
			// 
			this.ILook.BackColor = System.Drawing.Color.Transparent;
			this.ILook.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ILook.Image = ((System.Drawing.Image)(resources.GetObject("ILook.Image")));
			this.ILook.Location = new System.Drawing.Point(152, 472);
			this.ILook.Name = "ILook";
			this.ILook.Size = new System.Drawing.Size(120, 32);
			this.ILook.TabIndex = 4;
			this.ILook.TabStop = false;
			this.ILook.MouseEnter += new System.EventHandler(this.ILook_MouseEnter);
			this.ILook.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ILook_MouseUp);
			this.ILook.MouseLeave += new System.EventHandler(this.ILook_MouseLeave);
			this.ILook.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ILook_MouseDown);
			// 
			// IInfo
			// 
			this.IInfo.BackColor = System.Drawing.Color.Transparent;
			this.IInfo.Cursor = System.Windows.Forms.Cursors.Hand;
			this.IInfo.Image = ((System.Drawing.Image)(resources.GetObject("IInfo.Image")));
			this.IInfo.Location = new System.Drawing.Point(16, 504);
			this.IInfo.Name = "IInfo";
			this.IInfo.Size = new System.Drawing.Size(120, 32);
			this.IInfo.TabIndex = 5;
			this.IInfo.TabStop = false;
			this.IInfo.MouseEnter += new System.EventHandler(this.IInfo_MouseEnter);
			this.IInfo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IInfo_MouseUp);
			this.IInfo.MouseLeave += new System.EventHandler(this.IInfo_MouseLeave);
			this.IInfo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IInfo_MouseDown);
			// 
			// ISettings
			// 
			this.ISettings.BackColor = System.Drawing.Color.Transparent;
			this.ISettings.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ISettings.Image = ((System.Drawing.Image)(resources.GetObject("ISettings.Image")));
			this.ISettings.Location = new System.Drawing.Point(152, 504);
			this.ISettings.Name = "ISettings";
			this.ISettings.Size = new System.Drawing.Size(120, 32);
			this.ISettings.TabIndex = 6;
			this.ISettings.TabStop = false;
			this.ISettings.MouseEnter += new System.EventHandler(this.ISettings_MouseEnter);
			this.ISettings.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ISettings_MouseUp);
			this.ISettings.MouseLeave += new System.EventHandler(this.ISettings_MouseLeave);
			this.ISettings.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ISettings_MouseDown);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Location = new System.Drawing.Point(288, 16);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(504, 280);
			this.tabControl1.TabIndex = 7;
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.Color.Black;
			this.tabPage1.Controls.Add(this.IReceivedChange);
			this.tabPage1.Controls.Add(this.IReceivedInfo);
			this.tabPage1.Controls.Add(this.IReceivedDecline);
			this.tabPage1.Controls.Add(this.IAccept);
			this.tabPage1.Controls.Add(this.LVReceived);
			this.tabPage1.Location = new System.Drawing.Point(4, 28);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(496, 248);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Received";
			// 
			// IReceivedChange
			// 
			this.IReceivedChange.BackColor = System.Drawing.Color.Transparent;
			this.IReceivedChange.Cursor = System.Windows.Forms.Cursors.Hand;
			this.IReceivedChange.Image = ((System.Drawing.Image)(resources.GetObject("IReceivedChange.Image")));
			this.IReceivedChange.Location = new System.Drawing.Point(251, 216);
			this.IReceivedChange.Name = "IReceivedChange";
			this.IReceivedChange.Size = new System.Drawing.Size(120, 32);
			this.IReceivedChange.TabIndex = 7;
			this.IReceivedChange.TabStop = false;
			this.IReceivedChange.MouseEnter += new System.EventHandler(this.IReceivedChange_MouseEnter);
			this.IReceivedChange.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IReceivedChange_MouseUp);
			this.IReceivedChange.MouseLeave += new System.EventHandler(this.IReceivedChange_MouseLeave);
			this.IReceivedChange.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IReceivedChange_MouseDown);
			// 
			// IReceivedInfo
			// 
			this.IReceivedInfo.BackColor = System.Drawing.Color.Transparent;
			this.IReceivedInfo.Cursor = System.Windows.Forms.Cursors.Hand;
			this.IReceivedInfo.Image = ((System.Drawing.Image)(resources.GetObject("IReceivedInfo.Image")));
			this.IReceivedInfo.Location = new System.Drawing.Point(373, 216);
			this.IReceivedInfo.Name = "IReceivedInfo";
			this.IReceivedInfo.Size = new System.Drawing.Size(120, 32);
			this.IReceivedInfo.TabIndex = 6;
			this.IReceivedInfo.TabStop = false;
			this.IReceivedInfo.MouseEnter += new System.EventHandler(this.IReceivedInfo_MouseEnter);
			this.IReceivedInfo.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IReceivedInfo_MouseUp);
			this.IReceivedInfo.MouseLeave += new System.EventHandler(this.IReceivedInfo_MouseLeave);
			this.IReceivedInfo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IReceivedInfo_MouseDown);
			// 
			// IReceivedDecline
			// 
			this.IReceivedDecline.BackColor = System.Drawing.Color.Transparent;
			this.IReceivedDecline.Cursor = System.Windows.Forms.Cursors.Hand;
			this.IReceivedDecline.Image = ((System.Drawing.Image)(resources.GetObject("IReceivedDecline.Image")));
			this.IReceivedDecline.Location = new System.Drawing.Point(131, 216);
			this.IReceivedDecline.Name = "IReceivedDecline";
			this.IReceivedDecline.Size = new System.Drawing.Size(120, 32);
			this.IReceivedDecline.TabIndex = 5;
			this.IReceivedDecline.TabStop = false;
			this.IReceivedDecline.MouseEnter += new System.EventHandler(this.IReceivedDecline_MouseEnter);
			this.IReceivedDecline.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IReceivedDecline_MouseUp);
			this.IReceivedDecline.MouseLeave += new System.EventHandler(this.IReceivedDecline_MouseLeave);
			this.IReceivedDecline.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IReceivedDecline_MouseDown);
			// 
			// IAccept
			// 
			this.IAccept.BackColor = System.Drawing.Color.Transparent;
			this.IAccept.Cursor = System.Windows.Forms.Cursors.Hand;
			this.IAccept.Image = ((System.Drawing.Image)(resources.GetObject("IAccept.Image")));
			this.IAccept.Location = new System.Drawing.Point(9, 216);
			this.IAccept.Name = "IAccept";
			this.IAccept.Size = new System.Drawing.Size(121, 32);
			this.IAccept.TabIndex = 4;
			this.IAccept.TabStop = false;
			this.IAccept.MouseEnter += new System.EventHandler(this.IAccept_MouseEnter);
			this.IAccept.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IAccept_MouseUp);
			this.IAccept.MouseLeave += new System.EventHandler(this.IAccept_MouseLeave);
			this.IAccept.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IAccept_MouseDown);
			// 
			// LVReceived
			// 
			this.LVReceived.BackColor = System.Drawing.Color.Black;
			this.LVReceived.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.columnHeader1,
																						 this.columnHeader2,
																						 this.columnHeader5,
																						 this.columnHeader3,
																						 this.columnHeader4});
			this.LVReceived.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.LVReceived.ForeColor = System.Drawing.Color.White;
			this.LVReceived.FullRowSelect = true;
			this.LVReceived.GridLines = true;
			this.LVReceived.Location = new System.Drawing.Point(8, 8);
			this.LVReceived.MultiSelect = false;
			this.LVReceived.Name = "LVReceived";
			this.LVReceived.Size = new System.Drawing.Size(480, 200);
			this.LVReceived.TabIndex = 3;
			this.LVReceived.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "UserName";
			this.columnHeader1.Width = 120;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Rating";
			this.columnHeader2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader2.Width = 70;
			// 
			// columnHeader5
			// 
			this.columnHeader5.Text = "Color";
			this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader5.Width = 90;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Time";
			this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader3.Width = 90;
			// 
			// columnHeader4
			// 
			this.columnHeader4.Text = "Add. Time";
			this.columnHeader4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader4.Width = 90;
			// 
			// tabPage2
			// 
			this.tabPage2.BackColor = System.Drawing.Color.Black;
			this.tabPage2.Controls.Add(this.ISentChange);
			this.tabPage2.Controls.Add(this.ISentDecline);
			this.tabPage2.Controls.Add(this.LVSent);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(496, 254);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Sent";
			// 
			// ISentChange
			// 
			this.ISentChange.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ISentChange.Image = ((System.Drawing.Image)(resources.GetObject("ISentChange.Image")));
			this.ISentChange.Location = new System.Drawing.Point(248, 216);
			this.ISentChange.Name = "ISentChange";
			this.ISentChange.Size = new System.Drawing.Size(120, 32);
			this.ISentChange.TabIndex = 13;
			this.ISentChange.TabStop = false;
			this.ISentChange.MouseEnter += new System.EventHandler(this.ISentChange_MouseEnter);
			this.ISentChange.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ISentChange_MouseUp);
			this.ISentChange.MouseLeave += new System.EventHandler(this.ISentChange_MouseLeave);
			this.ISentChange.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ISentChange_MouseDown);
			// 
			// ISentDecline
			// 
			this.ISentDecline.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ISentDecline.Image = ((System.Drawing.Image)(resources.GetObject("ISentDecline.Image")));
			this.ISentDecline.Location = new System.Drawing.Point(128, 216);
			this.ISentDecline.Name = "ISentDecline";
			this.ISentDecline.Size = new System.Drawing.Size(120, 32);
			this.ISentDecline.TabIndex = 11;
			this.ISentDecline.TabStop = false;
			this.ISentDecline.MouseEnter += new System.EventHandler(this.ISentDecline_MouseEnter);
			this.ISentDecline.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ISentDecline_MouseUp);
			this.ISentDecline.MouseLeave += new System.EventHandler(this.ISentDecline_MouseLeave);
			this.ISentDecline.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ISentDecline_MouseDown);
			// 
			// LVSent
			// 
			this.LVSent.BackColor = System.Drawing.Color.Black;
			this.LVSent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					 this.columnHeader11,
																					 this.columnHeader12,
																					 this.columnHeader15,
																					 this.columnHeader13,
																					 this.columnHeader14});
			this.LVSent.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.LVSent.ForeColor = System.Drawing.Color.White;
			this.LVSent.FullRowSelect = true;
			this.LVSent.GridLines = true;
			this.LVSent.Location = new System.Drawing.Point(8, 8);
			this.LVSent.MultiSelect = false;
			this.LVSent.Name = "LVSent";
			this.LVSent.Size = new System.Drawing.Size(480, 200);
			this.LVSent.TabIndex = 9;
			this.LVSent.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader11
			// 
			this.columnHeader11.Text = "UserName";
			this.columnHeader11.Width = 120;
			// 
			// columnHeader12
			// 
			this.columnHeader12.Text = "Rating";
			this.columnHeader12.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader12.Width = 70;
			// 
			// columnHeader15
			// 
			this.columnHeader15.Text = "Color";
			this.columnHeader15.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader15.Width = 90;
			// 
			// columnHeader13
			// 
			this.columnHeader13.Text = "Time";
			this.columnHeader13.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader13.Width = 90;
			// 
			// columnHeader14
			// 
			this.columnHeader14.Text = "Add. Time";
			this.columnHeader14.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader14.Width = 90;
			// 
			// columnHeader6
			// 
			this.columnHeader6.Text = "UserName";
			this.columnHeader6.Width = 120;
			// 
			// columnHeader7
			// 
			this.columnHeader7.Text = "Rating";
			this.columnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader7.Width = 70;
			// 
			// columnHeader8
			// 
			this.columnHeader8.Text = "Time";
			this.columnHeader8.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.columnHeader8.Width = 90;
			// 
			// columnHeader9
			// 
			this.columnHeader9.Text = "Add. Time";
			this.columnHeader9.Width = 90;
			// 
			// columnHeader10
			// 
			this.columnHeader10.Text = "Color";
			this.columnHeader10.Width = 90;
			// 
			// RTBChatMessages
			// 
			this.RTBChatMessages.BackColor = System.Drawing.Color.Black;
			this.RTBChatMessages.ForeColor = System.Drawing.Color.White;
			this.RTBChatMessages.Location = new System.Drawing.Point(288, 304);
			this.RTBChatMessages.Name = "RTBChatMessages";
			this.RTBChatMessages.ReadOnly = true;
			this.RTBChatMessages.Size = new System.Drawing.Size(504, 176);
			this.RTBChatMessages.TabIndex = 8;
			this.RTBChatMessages.Text = "";
			this.RTBChatMessages.TextChanged += new System.EventHandler(this.RTBChatMessages_TextChanged);
			// 
			// RTBMessage
			// 
			this.RTBMessage.BackColor = System.Drawing.Color.Black;
			this.RTBMessage.ForeColor = System.Drawing.Color.White;
			this.RTBMessage.Location = new System.Drawing.Point(288, 488);
			this.RTBMessage.Name = "RTBMessage";
			this.RTBMessage.Size = new System.Drawing.Size(376, 48);
			this.RTBMessage.TabIndex = 9;
			this.RTBMessage.Text = "";
			this.RTBMessage.KeyDown += new System.Windows.Forms.KeyEventHandler(this.RTBMessage_KeyDown);
			// 
			// ILLook
			// 
			this.ILLook.ImageSize = new System.Drawing.Size(115, 27);
			this.ILLook.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILLook.ImageStream")));
			this.ILLook.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ILInfo
			// 
			this.ILInfo.ImageSize = new System.Drawing.Size(115, 27);
			this.ILInfo.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILInfo.ImageStream")));
			this.ILInfo.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ILSettings
			// 
			this.ILSettings.ImageSize = new System.Drawing.Size(115, 27);
			this.ILSettings.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILSettings.ImageStream")));
			this.ILSettings.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ILAccept
			// 
			this.ILAccept.ImageSize = new System.Drawing.Size(115, 27);
			this.ILAccept.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILAccept.ImageStream")));
			this.ILAccept.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ILDecline
			// 
			this.ILDecline.ImageSize = new System.Drawing.Size(115, 27);
			this.ILDecline.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILDecline.ImageStream")));
			this.ILDecline.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ILChange
			// 
			this.ILChange.ImageSize = new System.Drawing.Size(115, 27);
			this.ILChange.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILChange.ImageStream")));
			this.ILChange.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// ISend
			// 
			this.ISend.BackColor = System.Drawing.Color.Transparent;
			this.ISend.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ISend.Image = ((System.Drawing.Image)(resources.GetObject("ISend.Image")));
			this.ISend.Location = new System.Drawing.Point(672, 496);
			this.ISend.Name = "ISend";
			this.ISend.Size = new System.Drawing.Size(120, 32);
			this.ISend.TabIndex = 10;
			this.ISend.TabStop = false;
			this.ISend.MouseEnter += new System.EventHandler(this.ISend_MouseEnter);
			this.ISend.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ISend_MouseUp);
			this.ISend.MouseLeave += new System.EventHandler(this.ISend_MouseLeave);
			this.ISend.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ISend_MouseDown);
			// 
			// ILSend
			// 
			this.ILSend.ImageSize = new System.Drawing.Size(115, 27);
			this.ILSend.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILSend.ImageStream")));
			this.ILSend.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(792, 541);
			this.Controls.Add(this.ISend);
			this.Controls.Add(this.RTBMessage);
			this.Controls.Add(this.RTBChatMessages);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.ISettings);
			this.Controls.Add(this.IInfo);
			this.Controls.Add(this.ILook);
			this.Controls.Add(this.IInvite);
			this.Controls.Add(this.LVPlayers);
			this.Controls.Add(this.LUserName);
			this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.ForeColor = System.Drawing.Color.White;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MainForm";
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			this.Activated += new System.EventHandler(this.MainForm_Activated);
			this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		#region Events

		//switching focus from chat log control
		private void RTBChatMessages_TextChanged(object sender, System.EventArgs e)
		{
			// Finds the top-level control that has focus, focuses the log, then gives focus back.
			// Controls inside the tab pages are not searched, so their focus is not restored.
			if (!this.IsActivated)
			{
				return;
			}
			Control C = null; //current control
			foreach (Control C1 in this.Controls)
			{
				if (C1.Focused)
				{
					C = C1;
					break;
				}
			}
			this.RTBChatMessages.Focus();
			if (C != null)
			{
				C.Focus();
			}
		} 

		//disposing the form when it is closed
		private void MainForm_Closed(object sender, System.EventArgs e)
		{
			// Closing leads to Dispose(true), which also closes every board and the login form.
			this.Dispose(true);
		}

		private void IInvite_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.IInvite.Image = this.ILInvite.Images[2];
		}

		private void IInvite_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A release outside the box cancels the action; only the pressed image remains.
			if (!this.IInvite.ClientRectangle.Contains(e.Location))
			{
				return;
			}
			this.IInvite.Image = this.ILInvite.Images[1];
			lock(this)
			{
				this.LVPlayers.Focus();
				if (this.LVPlayers.SelectedItems.Count < 1)
				{
					return;
				}
				string UserName = this.LVPlayers.SelectedItems[0].Text;
				// Choosing yourself sends no invite; it only opens an empty board.
				if (UserName.Equals(CurrentPlayer.UserName))
				{
					ChessInterface.GameForm Gf = new ChessInterface.GameForm(this);
					this.FormThread = new System.Threading.Thread(new ThreadStart(Gf.ShowDialog));
					this.FormThread.Start();
					return;
				}
				// No second invite is sent to a name that already has a Sent row. That row only
				// appears when the server confirms, through InviteConfirmed.
				for (int count = 0; count < this.LVSent.Items.Count; ++count)
				{
					if (this.LVSent.Items[count].SubItems[0].Text.Equals(UserName))
					{
						return;
					}
				}
				// Same layout the server sends back: length byte, UTF-16 name, colour, minutes,
				// seconds. A 5-character name gives a 14-byte buffer. The length byte holds at
				// most 254, which is 127 characters.
				byte[] Buffer = new byte[UserName.Length * 2 + 4];
				Buffer[0] = (byte)(UserName.Length * 2);
				Encoding.Unicode.GetBytes(UserName, 0, UserName.Length, Buffer, 1);
				Buffer[Buffer[0] + 1] = (byte)CurrentPlayer.PlayerColor;
				Buffer[Buffer[0] + 2] = this.CurrentPlayer.Minutes;
				Buffer[Buffer[0] + 3] = this.CurrentPlayer.Seconds;
				Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.Invite);//AddUser command
			}
		}

		private void IInvite_MouseEnter(object sender, System.EventArgs e)
		{
			this.IInvite.Image = this.ILInvite.Images[1]; 
		}

		private void IInvite_MouseLeave(object sender, System.EventArgs e)
		{
			this.IInvite.Image = this.ILInvite.Images[0]; 
		}

		private void IInfo_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.IInfo.Image = this.ILInfo.Images[2];
		}

		private void IInfo_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.IInfo.ClientRectangle.Contains(e.Location))
			{
				return;
			}
			this.IInfo.Image = this.ILInfo.Images[1];
			if (this.LVPlayers.SelectedItems.Count < 1)
			{
				return;
			}
			// The dialog is built from the tree record; a name without a record opens nothing.
			Player Blankplayer = this.Players.FindClient(LVPlayers.SelectedItems[0].Text);
			if (Blankplayer == null)
			{
				return;
			}
			Settings SForm = new Settings(Blankplayer); //info form
			SForm.ShowDialog(this); //show info form
		}

		private void ISend_MouseEnter(object sender, System.EventArgs e)
		{
			this.ISend.Image = this.ILSend.Images[1];
		}

		private void ISend_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.ISend.Image = this.ILSend.Images[2];
		}

		private void ISend_MouseLeave(object sender, System.EventArgs e)
		{
			this.ISend.Image = this.ILSend.Images[0];
		}

		private void ISend_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.ISend.ClientRectangle.Contains(e.Location))
			{
				return;
			}
			this.ISend.Image = this.ILSend.Images[1];
			// Checks run in order. An empty box does nothing. Fewer characters than lines means
			// the box holds only line breaks: a single newline has length 1 and two lines, so it
			// is cleared. Over 160 characters or over 3 lines shows a message and keeps the text.
			if (this.RTBMessage.Text.Length < 1)
			{
				return;
			}
			if (this.RTBMessage.Text.Length < this.RTBMessage.Lines.Length)
			{
				//7 chars in 8 lines
				this.RTBMessage.Text = "";
				return;
			}
			if (this.RTBMessage.Text.Length > 160)
			{
				MessageBox.Show("Too long message, max is 160 chars");
				return;
			}
			if (this.RTBMessage.Lines.Length > 3)
			{
				MessageBox.Show("Too many lines, max is 3 lines");
				return;
			}
			// The sender's name is added here, giving "name : text". ReceivedMessage shows
			// incoming text without adding any name.
			string Message = CurrentPlayer.UserName + " : " + this.RTBMessage.Text;
			byte[] Buffer = Encoding.Unicode.GetBytes(Message);
			Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.ChatMessage);//message command
			this.RTBMessage.Text = "";
			this.RTBMessage.Focus();
		}

		private void IInfo_MouseEnter(object sender, System.EventArgs e)
		{
			this.IInfo.Image = this.ILInfo.Images[1];
		}

		private void IInfo_MouseLeave(object sender, System.EventArgs e)
		{
			this.IInfo.Image = this.ILInfo.Images[0];
		}

		private void ILook_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.ILook.Image = this.ILLook.Images[2];
		}

		private void ILook_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.ILook.ClientRectangle.Contains(e.Location))
			{
				return;
			}
			this.ILook.Image = this.ILLook.Images[1];
			this.LVPlayers.Focus();
			if (this.LVPlayers.SelectedItems.Count < 1)
			{
				return;
			}
			string UserName = this.LVPlayers.SelectedItems[0].Text;//selected player name
			// Watching is refused for the partner of the user's own unfinished game and for the
			// user's own name.
			if (this.MainGameForm != null && !this.MainGameForm.GameEnd && this.MainGameForm.Partner.Equals(UserName))
			{
				//this my partner now!
				return;
			} 
			if (UserName.Equals(this.CurrentPlayer.UserName))
			{
				//this is me - no watching myself
				return;
			}
			// The watch request is just the UTF-16 name, with no length byte; 3 characters make 6
			// bytes.
			byte[] Buffer = new byte[UserName.Length * 2];
			Encoding.Unicode.GetBytes(UserName, 0, UserName.Length, Buffer, 0);
			Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.GameWatch);
		}

		private void ILook_MouseEnter(object sender, System.EventArgs e)
		{
			this.ILook.Image = this.ILLook.Images[1];
		}

		private void ILook_MouseLeave(object sender, System.EventArgs e)
		{
			this.ILook.Image = this.ILLook.Images[0];
		}

		private void ISettings_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.ISettings.Image = this.ILSettings.Images[2];
		}

		private void ISettings_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.ISettings.ClientRectangle.Contains(e.Location))
			{
				return;
			}
			this.ISettings.Image = this.ILSettings.Images[1];
			// Stored minutes of 0 or above 100 are replaced by Random, 2 and 12 as the dialog's
			// starting values.
			ChangeChallenge CC;
			//invite data (time is 1:64)
			if (this.CurrentPlayer.Minutes < 1 || this.CurrentPlayer.Minutes > 100)
			{
				//SERVER DOESN"T SUPPORT
				CC = new ChangeChallenge(GameColor.Random, 2, 12, false); //dialog with invitation settings	
			}
			else
			{
				CC = new ChangeChallenge(CurrentPlayer.PlayerColor, this.CurrentPlayer.Minutes, this.CurrentPlayer.Seconds, false); //dialog with invitation settings
			}
			// Only OK stores the new choice in CurrentPlayer and sends three bytes: colour,
			// minutes, seconds.
			if (DialogResult.OK == CC.ShowDialog(this))
			{
				this.CurrentPlayer.PlayerColor = CC.Color;
				this.CurrentPlayer.Minutes = CC.Minutes;
				this.CurrentPlayer.Seconds = CC.Seconds;
				byte[] Buffer = new byte[3];
				Buffer[0] = (byte)CurrentPlayer.PlayerColor;
				Buffer[1] = CurrentPlayer.Minutes;
				Buffer[2] = CurrentPlayer.Seconds;
				this.Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.UpdateUserSettings);
			}
		}  

		private void ISettings_MouseEnter(object sender, System.EventArgs e)
		{
			this.ISettings.Image = this.ILSettings.Images[1];
		}

		private void ISettings_MouseLeave(object sender, System.EventArgs e)
		{
			this.ISettings.Image = this.ILSettings.Images[0];
		}

		private void IAccept_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.IAccept.Image = this.ILAccept.Images[2];
		}

		private void IAccept_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.IAccept.ClientRectangle.Contains(e.Location))
			{
				return;
			}
			this.IAccept.Image = this.ILAccept.Images[1];
			this.LVReceived.Focus();
			if (this.LVReceived.SelectedItems.Count < 1)
			{
				return;
			}
			// A fresh board replaces GF before the server answers. GameStarted replaces GF again
			// through StartGame when the game begins.
			this.GF = new ChessInterface.GameForm(this);
			string UserName = this.LVReceived.SelectedItems[0].Text; //name of partner in the invite game
			byte[] Buffer = Encoding.Unicode.GetBytes(UserName);
			// Accept carries only the UTF-16 name, and the row is removed at once without waiting
			// for a reply.
			Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.AcceptChallenge);//AcceptInvite command
			this.LVReceived.Items.RemoveAt(this.LVReceived.SelectedIndices[0]);//removing accepted item
		}

		private void IAccept_MouseEnter(object sender, System.EventArgs e)
		{
			this.IAccept.Image = this.ILAccept.Images[1];
		}

		private void IAccept_MouseLeave(object sender, System.EventArgs e)
		{
			this.IAccept.Image = this.ILAccept.Images[0];
		}

		private void IReceivedDecline_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.IReceivedDecline.Image = this.ILDecline.Images[2];
		}

		private void IReceivedDecline_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.IReceivedDecline.ClientRectangle.Contains(e.Location))
			{
				return;
			}
			this.IReceivedDecline.Image = this.ILDecline.Images[1];
			this.LVReceived.Focus();
			if (this.LVReceived.SelectedItems.Count < 1)
			{
				return;
			}
			string UserName = this.LVReceived.SelectedItems[0].Text; //name of partner in the declined game
			byte[] Buffer = Encoding.Unicode.GetBytes(UserName);
			// Decline also sends the bare name and drops the row immediately.
			Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.DeclineChallenge); //Decline Invite command
			this.LVReceived.Items.RemoveAt(this.LVReceived.SelectedIndices[0]); //removing selected item
		}

		private void IReceivedDecline_MouseEnter(object sender, System.EventArgs e)
		{
			this.IReceivedDecline.Image = this.ILDecline.Images[1];
		}

		private void IReceivedDecline_MouseLeave(object sender, System.EventArgs e)
		{
			this.IReceivedDecline.Image = this.ILDecline.Images[0];
		}

		private void IReceivedChange_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.IReceivedChange.Image = this.ILChange.Images[2];
		}

		private void IReceivedChange_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.IReceivedChange.ClientRectangle.Contains(e.Location))
			{
				return;
			}
			this.IReceivedChange.Image = this.ILChange.Images[1];
			if (this.LVReceived.SelectedItems.Count < 1)
			{
				return;
			}
			this.GF = new ChessInterface.GameForm(this);
			GameColor Gcolor = GameColor.Random;
			// The colour text is mapped back to GameColor by comparing enum names; text matching
			// none of them stays Random.
			if (GameColor.White.ToString().Equals(this.LVReceived.SelectedItems[0].SubItems[2].Text))
			{
				Gcolor = GameColor.White;
			}
			if (GameColor.Black.ToString().Equals(this.LVReceived.SelectedItems[0].SubItems[2].Text))
			{
				Gcolor = GameColor.Black;
			}
			if (GameColor.Random.ToString().Equals(this.LVReceived.SelectedItems[0].SubItems[2].Text))
			{
				Gcolor = GameColor.Random;
			}
			// The time columns are parsed back to bytes to give the dialog its starting values.
			ChangeChallenge CC = new ChangeChallenge(Gcolor, Byte.Parse(this.LVReceived.SelectedItems[0].SubItems[3].Text), Byte.Parse(this.LVReceived.SelectedItems[0].SubItems[4].Text), false); //dialog with invitation settings
			// A changed offer is sent as two packets: a decline of the received invite, then a new
			// invite with the dialog's values, laid out like the Invite button's packet.
			if (DialogResult.OK == CC.ShowDialog(this))
			{
				//declining this invite
				string UserName = this.LVReceived.SelectedItems[0].Text; //name of partner in the declined game
				byte[] Buffer = Encoding.Unicode.GetBytes(UserName);
				Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.DeclineChallenge); //Decline Invite command
				this.LVReceived.Items.RemoveAt(this.LVReceived.SelectedIndices[0]); //removing selected item
				//sending invite to this player
				//playername length*2 + 4 (length byte, color byte, time bytes)
				Buffer = new byte[UserName.Length * 2 + 4];
				Buffer[0] = (byte)(UserName.Length * 2);
				Encoding.Unicode.GetBytes(UserName, 0, UserName.Length, Buffer, 1);
				Buffer[Buffer[0] + 1] = (byte)CC.Color;
				Buffer[Buffer[0] + 2] = CC.Minutes;
				Buffer[Buffer[0] + 3] = CC.Seconds; //2 bytes for time invite
				Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.Invite);//AddUser command
			}
		}

		private void IReceivedChange_MouseEnter(object sender, System.EventArgs e)
		{
			this.IReceivedChange.Image = this.ILChange.Images[1];
		}

		private void IReceivedChange_MouseLeave(object sender, System.EventArgs e)
		{
			this.IReceivedChange.Image = this.ILChange.Images[0];
		}

		private void IReceivedInfo_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.IReceivedInfo.Image = this.ILInfo.Images[2];
		}

		private void IReceivedInfo_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.IReceivedInfo.ClientRectangle.Contains(e.Location))
			{
				return;
			}
			this.IReceivedInfo.Image = this.ILInfo.Images[1];
			if (this.LVReceived.SelectedItems.Count < 1)
			{
				return;
			}
			Player Blankplayer = this.Players.FindClient(this.LVReceived.SelectedItems[0].Text); //selected from LV received player name
			if (Blankplayer == null)
			{
				return;
			}
			Settings SForm = new Settings(Blankplayer); //info about blank player form
			SForm.ShowDialog(this); //show form
		}

		private void IReceivedInfo_MouseEnter(object sender, System.EventArgs e)
		{
			this.IReceivedInfo.Image = this.ILInfo.Images[1];
		}

		private void IReceivedInfo_MouseLeave(object sender, System.EventArgs e)
		{
			this.IReceivedInfo.Image = this.ILInfo.Images[0];
		}

		private void ISentDecline_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.ISentDecline.Image = this.ILDecline.Images[2];
		}

		private void ISentDecline_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.ISentDecline.ClientRectangle.Contains(e.Location))
			{
				return;
			}
			this.ISentDecline.Image = this.ILDecline.Images[1];
			this.LVSent.Focus();
			if (this.LVSent.SelectedItems.Count < 1)
			{
				return;
			}
			string UserName = this.LVSent.SelectedItems[0].Text; //selected player name
			byte[] Buffer = Encoding.Unicode.GetBytes(UserName);
			// Withdrawing an invite uses DeclineSend with the bare name, and the row is removed at
			// once.
			Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.DeclineSend); //decline
			this.LVSent.Items.RemoveAt(this.LVSent.SelectedIndices[0]);
		}

		private void ISentDecline_MouseEnter(object sender, System.EventArgs e)
		{
			this.ISentDecline.Image = this.ILDecline.Images[1];
		}

		private void ISentDecline_MouseLeave(object sender, System.EventArgs e)
		{
			this.ISentDecline.Image = this.ILDecline.Images[0];
		}

		private void ISentChange_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.ISentChange.Image = this.ILChange.Images[2];
		}

		private void ISentChange_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (!this.ISentChange.ClientRectangle.Contains(e.Location))
			{
				return;
			}
			this.ISentChange.Image = this.ILChange.Images[1];
			if (this.LVSent.SelectedItems.Count < 1)
			{
				return;
			}
			GameColor Gcolor = GameColor.Random;
			if (GameColor.White.ToString().Equals(this.LVSent.SelectedItems[0].SubItems[2].Text))
			{
				Gcolor = GameColor.White;
			}
			if (GameColor.Black.ToString().Equals(this.LVSent.SelectedItems[0].SubItems[2].Text))
			{
				Gcolor = GameColor.Black;
			}
			if (GameColor.Random.ToString().Equals(this.LVSent.SelectedItems[0].SubItems[2].Text))
			{
				Gcolor = GameColor.Random;
			}
			// The dialog starts from the row's colour and times, decoded the same way as in the
			// received-list Change button.
			ChangeChallenge CC = new ChangeChallenge(Gcolor, Byte.Parse(this.LVSent.SelectedItems[0].SubItems[3].Text), Byte.Parse(this.LVSent.SelectedItems[0].SubItems[4].Text), false); //dialog with invitation settings
			if (DialogResult.OK == CC.ShowDialog(this))
			{
				//resending invite
				byte[] Buffer = Encoding.Unicode.GetBytes(this.LVSent.SelectedItems[0].Text); //name of partner in the declined game
				Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.DeclineSend); //Decline Invite command
				this.LVSent.Items.RemoveAt(this.LVSent.SelectedIndices[0]); //removing selected item
				this.GF = new ChessInterface.GameForm(this);
				// Only the Invite button's image changes. The invite below is built here and does
				// not call the Invite handler.
				this.IInvite.Image = this.ILInvite.Images[1];
				lock(this)
				{
					string UserName = Encoding.Unicode.GetString(Buffer);
					if (UserName.Equals(this.CurrentPlayer.UserName))
					{
						ChessInterface.GameForm Gf = new ChessInterface.GameForm(this);
						// Re-inviting yourself opens an empty board and sends no invite.
						ThreadPool.QueueUserWorkItem(Gf.ShowDialog);
						return;
					}
					// The row was just removed, so this check only stops the send if another Sent
					// row has the same name.
					for (int count = 0; count < this.LVSent.Items.Count; ++count)
					{
						if (this.LVSent.Items[count].SubItems[0].Text.Equals(UserName))
						{
							return;
						}
					}
					//playername length*2 + 4 (length byte, color byte, time bytes)
					Buffer = new byte[UserName.Length * 2 + 4];
					// Length byte, UTF-16 name, then the dialog's colour, minutes and seconds; a
					// 4-character name gives 8 and a 12-byte buffer.
					Buffer[0] = (byte)(UserName.Length * 2);
					Encoding.Unicode.GetBytes(UserName, 0, UserName.Length, Buffer, 1);
					Buffer[Buffer[0] + 1] = (byte)CC.Color;
					Buffer[Buffer[0] + 2] = CC.Minutes;
					Buffer[Buffer[0] + 3] = CC.Seconds;
					Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.Invite);//AddUser command
				}
			}
		}

		private void ISentChange_MouseEnter(object sender, System.EventArgs e)
		{
			this.ISentChange.Image = this.ILChange.Images[1];
		}

		private void ISentChange_MouseLeave(object sender, System.EventArgs e)
		{
			this.ISentChange.Image = this.ILChange.Images[0];
		}

		private void RTBMessage_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Ctrl+Enter sends with the same checks as the Send button. e.Handled is set only on
			// the empty and sent paths, so on other paths the key still reaches the box.
			if (e.Control)
			{
				//control+enter (Mono's KeyValue keeps the Control bit, so the key code is compared)
				if (e.KeyCode.Equals(Keys.Enter))
				{
					if (this.RTBMessage.Text.Length < 1)
					{
						e.Handled = true;
						return;
					}
					if (this.RTBMessage.Text.Length < this.RTBMessage.Lines.Length)
					{
						//7 chars in 8 lines
						this.RTBMessage.Text = "";
						return;
					}
					if (this.RTBMessage.Text.Length > 160)
					{
						MessageBox.Show("Too long message, max is 160 chars");
						return;
					}
					if (this.RTBMessage.Lines.Length > 3)
					{
						MessageBox.Show("Too many lines, max is 3 lines");
						return;
					}
					string Message = CurrentPlayer.UserName + " : " + this.RTBMessage.Text;
					byte[] Buffer = Encoding.Unicode.GetBytes(Message);
					Connection.SendPackage(Buffer, ModuleNum, (short)ClientInterfaceProtocol.ChatMessage);//message command
					this.RTBMessage.Text = "";
					e.Handled = true;
				}
			}
			// Every key, whether or not it sent anything, ends with focus on the input box.
			this.RTBMessage.Focus();
		}

		private void MainForm_Activated(object sender, System.EventArgs e)
		{
			// Marks the form active, then does the same focus round trip as the log's TextChanged
			// handler.
			this.IsActivated = true;
			Control C = null; //current control
			foreach (Control C1 in this.Controls)
			{
				if (C1.Focused)
				{
					C = C1;
					break;
				}
			}
			this.RTBChatMessages.Focus();
			if (C != null)
			{
				C.Focus();
			}
		}

		private void MainForm_Deactivate(object sender, System.EventArgs e)
		{
			this.IsActivated = false;
		}

        #endregion
	}
}
