/*
 * Keeps the open game windows in a doubly linked list keyed by game ID and routes server events to
 * them. Each event method walks from Head along Next and hands the data to the first form whose ID
 * matches; an unknown ID is ignored. AddNewGame appends at Tail and refuses a second entry for an
 * ID already present. CloseAll ends and closes every form from the head onward.
 */
namespace ChessInterface
{
	public class GameList
	{
		/// <summary>
		/// Head and Tail are both null while the list is empty; AddNewGame sets both for the first
		/// item.
		/// </summary>
		private GameItem Head;
		private GameItem Tail;

		public GameList()
		{

		}
		public void MoveDone(int GameID, int x1, int y1, int x2, int y2, byte AdditionalInfo, 
			byte Minutes, byte Seconds, bool WatchingLoaded)
		{
			GameItem Cur = Head;
			while(Cur != null)
			{
				if(Cur.GameID == GameID)
				{
					Cur.GF.MoveDone(x1, y1, x2, y2, AdditionalInfo, Minutes, Seconds, WatchingLoaded);
					break;
				}
				Cur = Cur.Next;
			}
		}

		public void UpdateTime(int GameID, byte Minutes, byte Seconds)
		{
			GameItem Cur = Head;
			while(Cur != null)
			{
				if(Cur.GameID == GameID)
				{
					Cur.GF.UpdateTime(Minutes, Seconds);
					break;
				}
				Cur = Cur.Next;
			}
		}

		public void GameEnd(int GameID, string Message)
		{
			GameItem Cur = Head;
			while(Cur != null)
			{
				if(Cur.GameID == GameID)
				{
					Cur.GF.GameEnded(Message);
					break;
				}
				Cur = Cur.Next;
			}
		}

		/// <summary>
		/// Searches linearly from Head and returns null when no item has the ID, which AddNewGame
		/// relies on to detect duplicates.
		/// </summary>
		public GameForm GetForm(int GameID)
		{
			GameItem Cur = Head;
			while(Cur != null)
			{
				if(Cur.GameID == GameID)
				{
					return Cur.GF;
				}
				Cur = Cur.Next;
			}
			return null;
		}

		public void RecieveMessage(int GameID, string Message)
		{
			GameItem Cur = Head;
			while(Cur != null)
			{
				if(Cur.GameID == GameID)
				{
					Cur.GF.AddMessage(Message);
					break;
				}
				Cur = Cur.Next;
			}
		}

		public void RecieveRedMessage(int GameID, string Message)
		{
			GameItem Cur = Head;
			while(Cur != null)
			{
				if(Cur.GameID == GameID)
				{
					Cur.GF.AddRedMessage(Message);
					break;
				}
				Cur = Cur.Next;
			}
		}

		public void AddNewGame(GameForm GF, int GameID)
		{
			// When the ID is already in the list, the new form is marked as not openable and the
			// list stays unchanged.
			if(GetForm(GameID) != null)
			{
				GF.IsOpenAvailable = false;
				return;
			}
			if(Head == null)
			{
				Head = new GameItem(GF, GameID);
				Tail = Head;
				return;
			}
			GameItem GI = new GameItem(GF, GameID);
			Tail.Next = GI;
			GI.Previos = Tail;
			Tail = GI;
		}
		
		/// <summary>
		/// Unlinks the first item with the ID, handling head, tail and middle positions separately;
		/// a missing ID changes nothing.
		/// </summary>
		public void RemoveGame(int GameID)
		{
			GameItem Cur = Head;
			while(Cur != null)
			{
				if(Cur.GameID == GameID)
				{
					if(Cur == Head)
					{
						Head = Head.Next;
						break;
					}
					if(Cur == Tail)
					{
						Tail = Tail.Previos;
						if(Tail != null)
							Tail.Next = null;
						break;
					}
					Cur.Previos.Next = Cur.Next;
					Cur.Next.Previos = Cur.Previos;
					break;
				}
				Cur = Cur.Next;
			}
		}

		/// <summary>
		/// Ending and closing runs recursively down Next, so each form is visited once, in list
		/// order.
		/// </summary>
		public void CloseAll()
		{
			if(Head != null)
			{
				Head.CloseAll();
			}
		}

		public class GameItem
		{
			public GameForm GF;
			public int GameID;
			public GameItem Next;
			public GameItem Previos;

			public void CloseAll()
			{
				GF.GameEnded();
				GF.Close();
				if(Next != null)
					Next.CloseAll();
			}

			public GameItem(GameForm GF, int GameID)
			{
				this.GF = GF;
				this.GameID = GameID;
			}
		}

	}
}
