/*
 * Edits a copy of the board settings: the constructor clones the given GameSettings, so the
 * caller's object is not touched by this dialog. Each colour button opens a ColorDialog and writes
 * the chosen colour into the copy at once, then repaints all three buttons. The figure set from
 * the up-down control reaches the copy only in OK_Click. After Cancel, GameSettingsColors still
 * holds any colours already picked but the old figure set.
 */
namespace ChessInterface
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Board settings dialog: the figure set (an index into GameForm.ILFigures) and the colours
	/// of light cells, dark cells and the last-move mark. GameSettingsColors holds the result.
	/// </summary>
	public class ChooseFigureForm : System.Windows.Forms.Form
	{
		public	GameSettings		GameSettingsColors;
		private	NumericUpDown		NUDFigures;
		private	Button[]			BColors;

		public ChooseFigureForm(GameSettings Settings)
		{
			string[]			Names	= {"Light Cells", "Dark Cells", "Marked Cell"};

			GameSettingsColors		= Settings.Clone();
			this.BackColor			= Color.Black;
			this.ForeColor			= Color.White;
			this.Font				= new Font("Arial", 12F, FontStyle.Bold);
			this.FormBorderStyle	= FormBorderStyle.FixedDialog;
			this.StartPosition		= FormStartPosition.CenterParent;
			this.MaximizeBox		= false;
			this.MinimizeBox		= false;
			this.Text				= "Board Settings";
			this.ClientSize			= new Size(296, 216);

			Label				L	= new Label();
			L.Text					= "Figures";
			L.Bounds				= new Rectangle(8, 12, 136, 24);
			NUDFigures				= new NumericUpDown();
			NUDFigures.Bounds		= new Rectangle(152, 8, 136, 26);
			// Maximum is set before Value because NumericUpDown throws when Value falls outside
			// Minimum (0 by default) to Maximum. With four figure sets, a stored Figures of 3 is
			// accepted and 4 would throw.
			NUDFigures.Maximum		= GameForm.ILFigures.Length - 1;
			NUDFigures.Value		= GameSettingsColors.Figures;
			NUDFigures.BackColor	= Color.Black;
			NUDFigures.ForeColor	= Color.White;
			this.Controls.Add(L);
			this.Controls.Add(NUDFigures);

			BColors					= new Button[Names.Length];
			for(int i = 0; i < Names.Length; i++)
			{
				BColors[i]			= new Button();
				BColors[i].Text		= Names[i];
				BColors[i].Bounds	= new Rectangle(8, 48 + i*40, 280, 32);
				BColors[i].Click	+= new EventHandler(Color_Click);
				this.Controls.Add(BColors[i]);
			}
			// This must run after the buttons are created, because ShowColors indexes BColors 0 to
			// 2.
			ShowColors();

			Button				BOK		= new Button();
			BOK.Text					= "OK";
			BOK.Bounds					= new Rectangle(8, 176, 136, 32);
			// With a DialogResult set, a click runs OK_Click first and then closes the dialog with
			// OK.
			BOK.DialogResult			= DialogResult.OK;
			BOK.Click					+= new EventHandler(OK_Click);
			Button				BCancel	= new Button();
			BCancel.Text				= "Cancel";
			BCancel.Bounds				= new Rectangle(152, 176, 136, 32);
			BCancel.DialogResult		= DialogResult.Cancel;
			this.Controls.Add(BOK);
			this.Controls.Add(BCancel);
			this.AcceptButton			= BOK;
			this.CancelButton			= BCancel;
		}

		/// <summary>
		/// Each colour button shows its colour as its background.
		/// </summary>
		private void ShowColors()
		{
			BColors[0].BackColor	= GameSettingsColors.WhiteCells.C;
			BColors[1].BackColor	= GameSettingsColors.BlackCells.C;
			BColors[2].BackColor	= GameSettingsColors.MarkedCell.C;
		}

		private void Color_Click(object sender, System.EventArgs e)
		{
			ColorDialog			CD	= new ColorDialog();
			// The picker starts at the colour the button shows, which ShowColors keeps equal to
			// the stored setting.
			CD.Color				= ((Button)sender).BackColor;
			if(CD.ShowDialog(this) != DialogResult.OK)
				return;

			SettingsColor		C	= new SettingsColor(CD.Color);
			// The sender is matched by reference, so any button other than the first two is taken
			// as the marked-cell button.
			if(sender == BColors[0])
				GameSettingsColors.WhiteCells	= C;
			else if(sender == BColors[1])
				GameSettingsColors.BlackCells	= C;
			else
				GameSettingsColors.MarkedCell	= C;
			ShowColors();
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			// Value is a decimal bounded by 0 and ILFigures.Length - 1, so the cast always gives a
			// valid figure-set index.
			GameSettingsColors.Figures	= (int)NUDFigures.Value;
		}
	}
}
