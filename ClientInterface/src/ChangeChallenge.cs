/*
 * Shows a dialog for the terms of a challenge (a side colour, minutes and extra seconds) and,
 * optionally, a styling panel that previews an Accept button. The constructor stores the passed
 * values in public fields, builds the controls, and then loads the values into them. Two picture
 * boxes act as image buttons that swap between three images and close the form, and only the
 * accept one copies the controls back into the fields. The styling controls write straight into
 * static fields shared by every instance, and pictureBox1 repaints from those statics whenever one
 * changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace ClientInterface
{
    public class ChangeChallenge : System.Windows.Forms.Form
    {
        /// <summary>
        /// These four state settings are static, so colour edits outlive the dialog and are shared
        /// by every instance.
        /// </summary>
        public static ChangeChallenge.ButtonImageSettings ButtonUp = new ButtonImageSettings();
        public static ChangeChallenge.ButtonImageSettings ButtonDown = new ButtonImageSettings();
        public static ChangeChallenge.ButtonImageSettings ButtonDisabled = new ButtonImageSettings();
        public static ChangeChallenge.ButtonImageSettings ButtonOff = new ButtonImageSettings();

        /// <summary>
        /// A reference type, so CurrentButton and the static state field it points at are one
        /// object, and a colour set through either is seen by both.
        /// </summary>
        public class ButtonImageSettings
        {
            /// <summary>
            /// Each state starts with white text and a red line until BSetColor_Click changes the
            /// state selected in GBStyles.
            /// </summary>
            public System.Drawing.Color TextColor = System.Drawing.Color.White;
            public System.Drawing.Color LineColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Each dialog starts it as ButtonUp to match RBMouseUP, which the designer checks. It
        /// refers to the same object as the chosen state, so edits through it change that state.
        /// </summary>
        public static ButtonImageSettings CurrentButton = ButtonUp;

        /// <summary>
        /// Line width, font and fill are single values shared by all four button states, unlike the
        /// per-state text and line colours.
        /// </summary>
        public static int LineWidth = 0;
        /// <summary>
        /// Replaced only by BSetFont_Click; the font then lasts for later dialogs too, because the
        /// field is static.
        /// </summary>
        public static System.Drawing.Font TextFont = new Font(FontFamily.GenericSansSerif, 12);
        /// <summary>
        /// Applied as pictureBox1's background in the Paint handler rather than drawn inside the
        /// outline.
        /// </summary>
        public static System.Drawing.Color FillColor = System.Drawing.Color.Black;

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.RadioButton radioButton3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.NumericUpDown NUDMinutes;
		private System.Windows.Forms.NumericUpDown NUDSeconds;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// This box and IAccept serve as buttons; the mouse handlers below swap their images and
		/// close the form.
		/// </summary>
		private System.Windows.Forms.PictureBox IReceivedDecline;
		private System.Windows.Forms.PictureBox IAccept;
		private System.Windows.Forms.ImageList ILAccept;
		private System.Windows.Forms.ImageList ILDecline;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Holds the constructor's colour until accept overwrites it from the three radio buttons;
		/// decline leaves it as passed.
		/// </summary>
		public GameColor Color;
		public byte Minutes;
		private System.Windows.Forms.Button BSetColor;
		private System.Windows.Forms.GroupBox groupBox2;
		/// <summary>
		/// The line-width editor; ReadOnly blocks typing, so only the arrows change it, within the
		/// default range of 0 to 100.
		/// </summary>
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// The preview surface; it has no image and is drawn entirely by pictureBox1_Paint.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.RadioButton RBFill;
		private System.Windows.Forms.RadioButton RBBorder;
		private System.Windows.Forms.RadioButton RBText;
		private System.Windows.Forms.Button BSetFont;
		public byte Seconds;
		private System.Windows.Forms.GroupBox GBStyles;
        private RadioButton RBMouseDown;
        private RadioButton RBMouseUP;
        private RadioButton RBMouseOff;
        private RadioButton RBDisabled;

        /// <summary>
        /// ShowColorSetting only decides how much of the form is visible; the styling controls are
        /// created and wired either way.
        /// </summary>
        public ChangeChallenge(GameColor Color, byte Minutes, byte Seconds, bool ShowColorSetting)
        {
            this.Color = Color;
            this.Minutes = Minutes;
            this.Seconds = Seconds;

            // InitializeComponent checks Random and sets Seconds to 12, so the values passed in
            // must be applied after it runs or the designer defaults would win.
            InitializeComponent();
            CurrentButton = ButtonUp;
            // The designer set 1 before wiring ValueChanged; this assignment shows the shared
            // width, which is 0 on first use, and fires the handler, which writes the same value
            // back.
            this.numericUpDown1.Value = LineWidth;

            // If Color matches none of the three values, the Random button checked by the designer
            // stays selected.
            if (Color == GameColor.White)
            {
                // The three buttons share groupBox1, so checking one unchecks the other two,
                // including the designer's Random.
                this.radioButton1.Checked = true;
            }
            if (Color == GameColor.Black)
            {
                this.radioButton2.Checked = true;
            }
            if (Color == GameColor.Random)
            {
                this.radioButton3.Checked = true;
            }
            // NUDMinutes accepts 1 to 100 and NUDSeconds 0 to 60; a Minutes of 0 or a Seconds
            // above 60 makes these assignments throw ArgumentOutOfRangeException.
            this.NUDMinutes.Value = Minutes;
            this.NUDSeconds.Value = Seconds;

            // Size is the outer window size, caption and borders included, unlike the designer's
            // ClientSize of 432 by 503.
            if (!ShowColorSetting)
            {
                // At height 224 the styling controls, which start at y 216, fall outside the
                // client area, so only the challenge terms show.
                this.Size = new Size(440, 224);
            }
            else
                this.Size = new Size(440, 524);
        }

        private void IAccept_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The image lists are indexed 0 for normal, 1 for hover and 2 for pressed, matching
            // the Enter, Leave and Down handlers.
            this.IAccept.Image = this.ILAccept.Images[2];
        }
        private void IAccept_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Accepting happens on release of any mouse button over the box, and the fields are
            // only updated here, so Cancel leaves the constructor values in place.
            if (!this.IAccept.ClientRectangle.Contains(e.Location))
                return;
            // The pointer is still over the box after a release inside it, so the hover image is
            // the one that fits.
            this.IAccept.Image = this.ILAccept.Images[1];
            if (this.radioButton1.Checked)
            {
                this.Color = GameColor.White;
            }
            if (this.radioButton2.Checked)
            {
                this.Color = GameColor.Black;
            }
            if (this.radioButton3.Checked)
            {
                this.Color = GameColor.Random;
            }
            // The ranges of both controls fit in a byte, so these casts cannot overflow.
            this.Minutes = (byte)this.NUDMinutes.Value;
            this.Seconds = (byte)this.NUDSeconds.Value;
            // Setting DialogResult before Close is what makes ShowDialog hand OK back to the
            // caller.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        private void IAccept_MouseEnter(object sender, System.EventArgs e)
        {
            this.IAccept.Image = this.ILAccept.Images[1];
        }
        private void IAccept_MouseLeave(object sender, System.EventArgs e)
        {
            this.IAccept.Image = this.ILAccept.Images[0];
        }

        /// <summary>
        /// Mirrors the accept handlers with ILDecline, using the same 0, 1, 2 image order.
        /// </summary>
        private void IReceivedDecline_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.IReceivedDecline.Image = this.ILDecline.Images[2];
        }
        private void IReceivedDecline_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The box captures the mouse on press, so MouseUp arrives even when released
            // elsewhere; e.Location is relative to the box, and a release outside it abandons the
            // click.
            if (!this.IReceivedDecline.ClientRectangle.Contains(e.Location))
                return;
            this.IReceivedDecline.Image = this.ILDecline.Images[1];
            // Only the challenge fields are left as passed; colour, font and width edits already
            // sit in the static fields and stay.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        private void IReceivedDecline_MouseEnter(object sender, System.EventArgs e)
        {
            this.IReceivedDecline.Image = this.ILDecline.Images[1];
        }
        private void IReceivedDecline_MouseLeave(object sender, System.EventArgs e)
        {
            this.IReceivedDecline.Image = this.ILDecline.Images[0];
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns the two ImageLists built with it in InitializeComponent; the
				// controls are disposed by base.Dispose through the Controls collection.
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ChangeChallenge));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.NUDMinutes = new System.Windows.Forms.NumericUpDown();
            this.NUDSeconds = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.IReceivedDecline = new System.Windows.Forms.PictureBox();
            this.IAccept = new System.Windows.Forms.PictureBox();
            this.ILAccept = new System.Windows.Forms.ImageList(this.components);
            this.ILDecline = new System.Windows.Forms.ImageList(this.components);
            this.BSetColor = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.RBFill = new System.Windows.Forms.RadioButton();
            this.RBBorder = new System.Windows.Forms.RadioButton();
            this.RBText = new System.Windows.Forms.RadioButton();
            this.BSetFont = new System.Windows.Forms.Button();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.GBStyles = new System.Windows.Forms.GroupBox();
            this.RBMouseOff = new System.Windows.Forms.RadioButton();
            this.RBDisabled = new System.Windows.Forms.RadioButton();
            this.RBMouseDown = new System.Windows.Forms.RadioButton();
            this.RBMouseUP = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.NUDMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUDSeconds)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.GBStyles.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButton3);
            this.groupBox1.Controls.Add(this.radioButton2);
            this.groupBox1.Controls.Add(this.radioButton1);
            this.groupBox1.Location = new System.Drawing.Point(11, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(207, 128);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Color";
            // 
            // radioButton3
            // 
            this.radioButton3.Checked = true;
            this.radioButton3.Location = new System.Drawing.Point(15, 93);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.TabIndex = 2;
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "Random";
            // 
            // radioButton2
            // 
            this.radioButton2.Location = new System.Drawing.Point(15, 61);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.TabIndex = 1;
            this.radioButton2.Text = "Black";
            // 
            // radioButton1
            // 
            this.radioButton1.Location = new System.Drawing.Point(17, 27);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.TabIndex = 0;
            this.radioButton1.Text = "White";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(246, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 23);
            this.label1.TabIndex = 3;
            this.label1.Text = "Minutes";
            // 
            // NUDMinutes
            // 
            this.NUDMinutes.BackColor = System.Drawing.Color.Black;
            this.NUDMinutes.ForeColor = System.Drawing.Color.White;
            this.NUDMinutes.Location = new System.Drawing.Point(334, 29);
            this.NUDMinutes.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.NUDMinutes.Name = "NUDMinutes";
            this.NUDMinutes.Size = new System.Drawing.Size(85, 26);
            this.NUDMinutes.TabIndex = 4;
            this.NUDMinutes.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // NUDSeconds
            // 
            this.NUDSeconds.BackColor = System.Drawing.Color.Black;
            this.NUDSeconds.ForeColor = System.Drawing.Color.White;
            this.NUDSeconds.Location = new System.Drawing.Point(334, 80);
            this.NUDSeconds.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.NUDSeconds.Name = "NUDSeconds";
            this.NUDSeconds.Size = new System.Drawing.Size(85, 26);
            this.NUDSeconds.TabIndex = 6;
            this.NUDSeconds.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(240, 73);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(86, 41);
            this.label2.TabIndex = 5;
            this.label2.Text = "Additional Seconds";
            // 
            // IReceivedDecline
            // 
            this.IReceivedDecline.Cursor = System.Windows.Forms.Cursors.Hand;
            this.IReceivedDecline.Image = ((System.Drawing.Image)(resources.GetObject("IReceivedDecline.Image")));
            this.IReceivedDecline.Location = new System.Drawing.Point(224, 160);
            this.IReceivedDecline.Name = "IReceivedDecline";
            this.IReceivedDecline.Size = new System.Drawing.Size(120, 32);
            this.IReceivedDecline.TabIndex = 8;
            this.IReceivedDecline.TabStop = false;
            this.IReceivedDecline.MouseEnter += new System.EventHandler(this.IReceivedDecline_MouseEnter);
            this.IReceivedDecline.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IReceivedDecline_MouseUp);
            this.IReceivedDecline.MouseLeave += new System.EventHandler(this.IReceivedDecline_MouseLeave);
            this.IReceivedDecline.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IReceivedDecline_MouseDown);
            // 
            // IAccept
            // 
            this.IAccept.Cursor = System.Windows.Forms.Cursors.Hand;
            this.IAccept.Image = ((System.Drawing.Image)(resources.GetObject("IAccept.Image")));
            this.IAccept.Location = new System.Drawing.Point(96, 160);
            this.IAccept.Name = "IAccept";
            this.IAccept.Size = new System.Drawing.Size(121, 32);
            this.IAccept.TabIndex = 7;
            this.IAccept.TabStop = false;
            this.IAccept.MouseEnter += new System.EventHandler(this.IAccept_MouseEnter);
            this.IAccept.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IAccept_MouseUp);
            this.IAccept.MouseLeave += new System.EventHandler(this.IAccept_MouseLeave);
            this.IAccept.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IAccept_MouseDown);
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
            // BSetColor
            // 
            this.BSetColor.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
            this.BSetColor.Location = new System.Drawing.Point(8, 352);
            this.BSetColor.Name = "BSetColor";
            this.BSetColor.Size = new System.Drawing.Size(208, 40);
            this.BSetColor.TabIndex = 9;
            this.BSetColor.Text = "Set Color";
            this.BSetColor.Click += new System.EventHandler(this.BSetColor_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.RBFill);
            this.groupBox2.Controls.Add(this.RBBorder);
            this.groupBox2.Controls.Add(this.RBText);
            this.groupBox2.Location = new System.Drawing.Point(8, 216);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(207, 128);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Color";
            // 
            // RBFill
            // 
            this.RBFill.Checked = true;
            this.RBFill.Location = new System.Drawing.Point(15, 93);
            this.RBFill.Name = "RBFill";
            this.RBFill.TabIndex = 2;
            this.RBFill.TabStop = true;
            this.RBFill.Text = "Fill";
            // 
            // RBBorder
            // 
            this.RBBorder.Location = new System.Drawing.Point(15, 61);
            this.RBBorder.Name = "RBBorder";
            this.RBBorder.TabIndex = 1;
            this.RBBorder.Text = "Border";
            // 
            // RBText
            // 
            this.RBText.Location = new System.Drawing.Point(17, 27);
            this.RBText.Name = "RBText";
            this.RBText.TabIndex = 0;
            this.RBText.Text = "Text";
            // 
            // BSetFont
            // 
            this.BSetFont.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
            this.BSetFont.Location = new System.Drawing.Point(224, 352);
            this.BSetFont.Name = "BSetFont";
            this.BSetFont.Size = new System.Drawing.Size(200, 40);
            this.BSetFont.TabIndex = 11;
            this.BSetFont.Text = "Set Font";
            this.BSetFont.Click += new System.EventHandler(this.BSetFont_Click);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.BackColor = System.Drawing.Color.Black;
            this.numericUpDown1.ForeColor = System.Drawing.Color.White;
            this.numericUpDown1.Location = new System.Drawing.Point(336, 312);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.ReadOnly = true;
            this.numericUpDown1.Size = new System.Drawing.Size(88, 26);
            this.numericUpDown1.TabIndex = 12;
            this.numericUpDown1.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(224, 312);
            this.label3.Name = "label3";
            this.label3.TabIndex = 13;
            this.label3.Text = "Line Width";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new System.Drawing.Point(232, 232);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(192, 64);
            this.pictureBox1.TabIndex = 14;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            // 
            // GBStyles
            // 
            this.GBStyles.Controls.Add(this.RBMouseOff);
            this.GBStyles.Controls.Add(this.RBDisabled);
            this.GBStyles.Controls.Add(this.RBMouseDown);
            this.GBStyles.Controls.Add(this.RBMouseUP);
            this.GBStyles.Location = new System.Drawing.Point(8, 400);
            this.GBStyles.Name = "GBStyles";
            this.GBStyles.Size = new System.Drawing.Size(408, 93);
            this.GBStyles.TabIndex = 15;
            this.GBStyles.TabStop = false;
            this.GBStyles.Text = "Styles";
            // 
            // RBMouseOff
            // 
            this.RBMouseOff.Location = new System.Drawing.Point(240, 64);
            this.RBMouseOff.Name = "RBMouseOff";
            this.RBMouseOff.TabIndex = 3;
            this.RBMouseOff.Text = "Mouse Off";
            this.RBMouseOff.CheckedChanged += new System.EventHandler(this.RBMouseOff_CheckedChanged);
            // 
            // RBDisabled
            // 
            this.RBDisabled.Location = new System.Drawing.Point(240, 24);
            this.RBDisabled.Name = "RBDisabled";
            this.RBDisabled.Size = new System.Drawing.Size(152, 24);
            this.RBDisabled.TabIndex = 2;
            this.RBDisabled.Text = "Button Disabled";
            this.RBDisabled.CheckedChanged += new System.EventHandler(this.RBDisabled_CheckedChanged);
            // 
            // RBMouseDown
            // 
            this.RBMouseDown.Location = new System.Drawing.Point(15, 61);
            this.RBMouseDown.Name = "RBMouseDown";
            this.RBMouseDown.Size = new System.Drawing.Size(145, 24);
            this.RBMouseDown.TabIndex = 1;
            this.RBMouseDown.Text = "MousePressed";
            this.RBMouseDown.CheckedChanged += new System.EventHandler(this.RBMouseDown_CheckedChanged);
            // 
            // RBMouseUP
            // 
            this.RBMouseUP.Checked = true;
            this.RBMouseUP.Location = new System.Drawing.Point(17, 24);
            this.RBMouseUP.Name = "RBMouseUP";
            this.RBMouseUP.Size = new System.Drawing.Size(127, 24);
            this.RBMouseUP.TabIndex = 0;
            this.RBMouseUP.TabStop = true;
            this.RBMouseUP.Text = "Mouse Over";
            this.RBMouseUP.CheckedChanged += new System.EventHandler(this.RBMouseUP_CheckedChanged);
            // 
            // ChangeChallenge
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(432, 503);
            this.Controls.Add(this.GBStyles);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.BSetFont);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.BSetColor);
            this.Controls.Add(this.IReceivedDecline);
            this.Controls.Add(this.IAccept);
            this.Controls.Add(this.NUDSeconds);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.NUDMinutes);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(204)));
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeChallenge";
            this.Text = "ChangeChallenge";
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.NUDMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUDSeconds)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.GBStyles.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        #endregion

        private void BSetFont_Click(object sender, System.EventArgs e)
        {
            FontDialog fontDialog1 = new FontDialog();
            if (fontDialog1.ShowDialog() == DialogResult.OK)
            {
                // The font is shared by all four states, unlike the colours; cancelling the font
                // dialog leaves the old font in place.
                TextFont = fontDialog1.Font;
                // Invalidate only queues a repaint, so the preview redraws on the next paint
                // cycle.
                pictureBox1.Invalidate();
            }
        }

        private void BSetColor_Click(object sender, System.EventArgs e)
        {
            ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                // RBBorder, RBText and RBFill share groupBox2, so exactly one is checked and only
                // one of these branches runs.
                if (this.RBBorder.Checked)
                {
                    CurrentButton.LineColor = colorDialog.Color;
                }
                if (this.RBText.Checked)
                {
                    CurrentButton.TextColor = colorDialog.Color;
                }
                if (this.RBFill.Checked)
                {
                    // Fill is not per state; changing it while any state is selected changes it
                    // for all of them.
                    FillColor = colorDialog.Color;
                }
                this.pictureBox1.Invalidate();
            }

        }

        private void numericUpDown1_ValueChanged(object sender, System.EventArgs e)
        {
            // Value is a decimal with no decimal places, so the cast loses nothing; for example, 3
            // gives a 3-pixel pen.
            LineWidth = (int)numericUpDown1.Value;
            pictureBox1.Invalidate();
        }

        /// <summary>
        /// Draws a rounded outline the size of an Accept image with the word Accept in it, using
        /// the selected state's colours and the shared width, font and fill.
        /// </summary>
        private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // 115 by 27 matches the ImageSize of ILAccept and ILDecline, so the preview has the
            // same size as the real button images.
            Size after = new Size(115, 27);
            // The background is already painted when this runs; if FillColor changed, setting
            // BackColor invalidates the box, so the new fill shows on the next paint, and that
            // paint finds it unchanged and does not loop.
            this.pictureBox1.BackColor = FillColor;

            Graphics g = e.Graphics;
            // The line-width control shows LineWidth. A pen of width 0 draws the thinnest possible
            // line.
            Pen pen = new Pen(CurrentButton.LineColor, LineWidth);

            // Centres the 115 by 27 outline in the 192 by 64 box, for example x = 96 - 57 = 39 and
            // y = 32 - 13 = 19.
            int x = pictureBox1.Width / 2 - after.Width / 2;
            int y = pictureBox1.Height / 2 - after.Height / 2;

            // Left half-circle from 90 to 270 degrees, 27 wide; the right one starts 115 - 27 = 88
            // pixels further on, so the ends are round.
            g.DrawArc(pen, x, y, after.Height, after.Height, 90, 180);
            g.DrawArc(pen, x + after.Width - after.Height, y, after.Height, after.Height, -90, 180);
            // The straight edges run between the arc centres, from x + 13 to x + 102.
            g.DrawLine(pen, x + after.Height / 2, y, x + after.Width - after.Height / 2, y);
            // The bottom edge sits at y + 27, where the lower ends of both arcs meet it.
            g.DrawLine(pen, x + after.Height / 2, y + after.Height, x + after.Width - after.Height / 2, y + after.Height);

            // The label is measured with the chosen font so it stays centred whatever its size.
            SizeF sf = g.MeasureString("Accept", TextFont);
            // Truncated to whole pixels; a label measuring 60 wide gives xs = 96 - 30 = 66 in the
            // 192-wide box.
            int xs = (int)(pictureBox1.Width / 2 - sf.Width / 2f);
            int ys = (int)(pictureBox1.Height / 2 - sf.Height / 2f);
            // The brush is released by using and the pen by the Dispose call after all drawing.
            using (Brush TextBrush = new SolidBrush(CurrentButton.TextColor))
                g.DrawString("Accept", TextFont, TextBrush, xs, ys);
            pen.Dispose();
        }

        /// <summary>
        /// CheckedChanged fires for the button being cleared as well as the one being set; only the
        /// checked one changes CurrentButton, but both repaint.
        /// </summary>
        private void RBMouseUP_CheckedChanged(object sender, System.EventArgs e)
        {
            if (RBMouseUP.Checked)
                CurrentButton = ButtonUp;
            pictureBox1.Invalidate();
        }
        private void RBMouseDown_CheckedChanged(object sender, System.EventArgs e)
        {
            if (RBMouseDown.Checked)
                CurrentButton = ButtonDown;
            pictureBox1.Invalidate();
        }
        private void RBDisabled_CheckedChanged(object sender, System.EventArgs e)
        {
            if (RBDisabled.Checked)
                CurrentButton = ButtonDisabled;
            pictureBox1.Invalidate();
        }
        private void RBMouseOff_CheckedChanged(object sender, System.EventArgs e)
        {
            if (RBMouseOff.Checked)
                CurrentButton = ButtonOff;
            pictureBox1.Invalidate();
        }
    }
}
