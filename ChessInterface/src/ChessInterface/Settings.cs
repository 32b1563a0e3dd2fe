/*
 * Holds board display settings and a color wrapper that converts to and from text.
 * GameSettings.Clone copies each field into a new object; since SettingsColor is a struct, the
 * copy's colors are separate values. SettingsColor.ToString writes red, green and blue as "R:G:B",
 * and Parse reads that same form back.
 */
using System;
using System.Drawing;

namespace ChessInterface
{
	public class GameSettings
	{
		private int _Figures;
		public int Figures
		{
			get {return _Figures;}
			set {_Figures = value;}
		}

		private SettingsColor _WhiteCells;
		public SettingsColor WhiteCells
		{
			get {return _WhiteCells;}
			set {_WhiteCells = value;}
		}

		private SettingsColor _BlackCells;
		public SettingsColor BlackCells
		{
			get {return _BlackCells;}
			set {_BlackCells = value;}
		}

		private SettingsColor _MarkedCell;
		public SettingsColor MarkedCell
		{
			get {return _MarkedCell;}
			set {_MarkedCell = value;}
		}

		public GameSettings Clone()
		{
			GameSettings GS = new GameSettings();
			GS.Figures = Figures;
			GS.WhiteCells = WhiteCells;
			GS.BlackCells = BlackCells;
			GS.MarkedCell = MarkedCell;

			return GS;
		}
	}

	public struct SettingsColor
	{
		public Color C;
		public SettingsColor(Color C)
		{
			this.C = C;
		}

		public override string ToString()
		{
			return "" + C.R + ":" + C.G + ":" + C.B;
		}

		/// <summary>
		/// Example: "10:20:30" gives n2=2 and R=10, then n1=3, n2=5 and G=20, then n1=6 and B runs
		/// from index 6 to the end, giving 30. A missing colon, a non-number or a component outside
		/// 0-255 throws inside the try, and the result stays Color.Black.
		/// </summary>
		public static SettingsColor Parse(string Source) //R:G:B
		{
			SettingsColor Res;
			Res.C = Color.Black;
			try
			{
				int n1 = 0;
				int n2 = Source.IndexOf(":", n1+1);
				int R = int.Parse(Source.Substring(n1, n2-n1));
				n1 = n2 + 1;
				n2 = Source.IndexOf(":", n1);
				int G = int.Parse(Source.Substring(n1, n2-n1));
				n1 = n2 + 1;
				n2 = Source.Length;
				int B = int.Parse(Source.Substring(n1, n2-n1));
				Res.C = Color.FromArgb(R,G,B);
			}
			catch(System.Exception) {}
			return Res;
		}
	}
}
