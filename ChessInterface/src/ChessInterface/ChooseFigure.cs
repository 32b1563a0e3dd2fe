/*
 * Shows a promotion dialog with four buttons; each button's Tag holds the figure WhiteQueen + its
 * index, and a click stores that figure in Figure and closes the dialog.
 */
namespace ChessInterface
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Promotion dialog: Figure holds the white figure chosen, the queen unless another is
	/// chosen; GameForm.NewFigure adds 7 for black.
	/// </summary>
	public class ChooseFigure : System.Windows.Forms.Form
	{
		/// <summary>
		/// Stays WhiteQueen if the dialog closes without a button click.
		/// </summary>
		public	GameRools.Figure	Figure	= GameRools.Figure.WhiteQueen;

		public ChooseFigure()
		{
			string[]			Names	= {"Queen", "Bishop", "Knight", "Rook"};

			this.BackColor			= Color.Black;
			this.ForeColor			= Color.White;
			this.Font				= new Font("Arial", 12F, FontStyle.Bold);
			this.FormBorderStyle	= FormBorderStyle.FixedDialog;
			this.StartPosition		= FormStartPosition.CenterParent;
			this.ControlBox			= false;
			this.ShowInTaskbar		= false;
			this.Text				= "Promotion";
			// The width fits four 92-pixel buttons on a 100-pixel pitch with 8 pixels of margin:
			// the last button spans 308 to 400, plus 8 gives 408.
			this.ClientSize			= new Size(4*100 + 8, 48);
			for(int i = 0; i < Names.Length; i++)
			{
				Button				B	= new Button();
				B.Text					= Names[i];
				// Names must follow the enum order after WhiteQueen, since "Knight" at i = 2
				// becomes WhiteQueen + 2.
				B.Tag					= (GameRools.Figure)((int)GameRools.Figure.WhiteQueen + i);
				B.Bounds				= new Rectangle(8 + i*100, 8, 92, 32);
				B.Click					+= new EventHandler(Figure_Click);
				this.Controls.Add(B);
			}
		}

		private void Figure_Click(object sender, System.EventArgs e)
		{
			Figure	= (GameRools.Figure)((Button)sender).Tag;
			Close();
		}
	}
}
