/*
 * A fixed-size info dialog that copies a Player's name and statistics into value labels once, at
 * construction, next to static caption labels. A picture box serves as its only button: its mouse
 * handlers swap among three ImageList images for the idle, hover and pressed looks, and a release
 * inside it closes the form. Dispose releases the components container, which owns that image
 * list.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ClientInterface
{
    /// <summary>
    /// Summary description for Settings.
    /// </summary>
    public class Settings : System.Windows.Forms.Form
    {
        /// <summary>
        /// label1 to label7 are captions whose text is fixed in InitializeComponent; the L-prefixed
        /// labels below them get their text in the constructor.
        /// </summary>
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label LUserName;
        private System.Windows.Forms.Label LRating;
        private System.Windows.Forms.Label LGameWon;
        private System.Windows.Forms.Label LGameLost;
        private System.Windows.Forms.Label LGamePlayed;
        private System.Windows.Forms.Label LMaxRating;
        private System.Windows.Forms.Label LGameDrawn;
        /// <summary>
        /// ILAccept is created on the components container, so disposing that container in Dispose
        /// releases it too.
        /// </summary>
        private System.Windows.Forms.ImageList ILAccept;
        private System.Windows.Forms.PictureBox IAccept;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Read-only dialog showing a player's statistics; the image button only closes it.
        /// </summary>
        public Settings(Player Info)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Each value is converted to text once here, so the labels do not follow later changes
            // to Info.
            LUserName.Text = Info.UserName;
            LRating.Text = Info.Rating.ToString();
            LMaxRating.Text = Info.MaxRaing.ToString();
            LGamePlayed.Text = Info.GamePlayed.ToString();
            LGameWon.Text = Info.GameWon.ToString();
            LGameLost.Text = Info.GameLost.ToString();
            LGameDrawn.Text = Info.GameDrawn.ToString();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components is disposed only when disposing is true, meaning an explicit Dispose call
            // rather than finalization; base.Dispose runs in both cases.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Settings));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.LUserName = new System.Windows.Forms.Label();
            this.LRating = new System.Windows.Forms.Label();
            this.LGameWon = new System.Windows.Forms.Label();
            this.LGameLost = new System.Windows.Forms.Label();
            this.LGamePlayed = new System.Windows.Forms.Label();
            this.LMaxRating = new System.Windows.Forms.Label();
            this.LGameDrawn = new System.Windows.Forms.Label();
            this.ILAccept = new System.Windows.Forms.ImageList(this.components);
            this.IAccept = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(112, 23);
            this.label1.TabIndex = 9;
            this.label1.Text = "UserName";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(112, 23);
            this.label2.TabIndex = 10;
            this.label2.Text = "Rating";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(16, 147);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(112, 23);
            this.label3.TabIndex = 11;
            this.label3.Text = "Game Played";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(16, 188);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(112, 23);
            this.label4.TabIndex = 12;
            this.label4.Text = "Game Won";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(16, 229);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(112, 23);
            this.label5.TabIndex = 13;
            this.label5.Text = "Game Lost";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(16, 270);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(112, 23);
            this.label6.TabIndex = 14;
            this.label6.Text = "Game Drawn";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(16, 106);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(112, 23);
            this.label7.TabIndex = 15;
            this.label7.Text = "Max Rating";
            // 
            // LUserName
            // 
            this.LUserName.Location = new System.Drawing.Point(152, 24);
            this.LUserName.Name = "LUserName";
            this.LUserName.Size = new System.Drawing.Size(160, 23);
            this.LUserName.TabIndex = 16;
            this.LUserName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LRating
            // 
            this.LRating.Location = new System.Drawing.Point(152, 65);
            this.LRating.Name = "LRating";
            this.LRating.Size = new System.Drawing.Size(160, 23);
            this.LRating.TabIndex = 17;
            this.LRating.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LGameWon
            // 
            this.LGameWon.Location = new System.Drawing.Point(152, 188);
            this.LGameWon.Name = "LGameWon";
            this.LGameWon.Size = new System.Drawing.Size(160, 23);
            this.LGameWon.TabIndex = 18;
            this.LGameWon.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LGameLost
            // 
            this.LGameLost.Location = new System.Drawing.Point(152, 229);
            this.LGameLost.Name = "LGameLost";
            this.LGameLost.Size = new System.Drawing.Size(160, 23);
            this.LGameLost.TabIndex = 19;
            this.LGameLost.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LGamePlayed
            // 
            this.LGamePlayed.Location = new System.Drawing.Point(152, 147);
            this.LGamePlayed.Name = "LGamePlayed";
            this.LGamePlayed.Size = new System.Drawing.Size(160, 23);
            this.LGamePlayed.TabIndex = 20;
            this.LGamePlayed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LMaxRating
            // 
            this.LMaxRating.Location = new System.Drawing.Point(152, 106);
            this.LMaxRating.Name = "LMaxRating";
            this.LMaxRating.Size = new System.Drawing.Size(160, 23);
            this.LMaxRating.TabIndex = 21;
            this.LMaxRating.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LGameDrawn
            // 
            this.LGameDrawn.Location = new System.Drawing.Point(152, 270);
            this.LGameDrawn.Name = "LGameDrawn";
            this.LGameDrawn.Size = new System.Drawing.Size(160, 23);
            this.LGameDrawn.TabIndex = 22;
            this.LGameDrawn.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // Изображения элементов окна
            this.ILAccept.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.ILAccept.ImageSize = new System.Drawing.Size(115, 27);
            this.ILAccept.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILAccept.ImageStream")));
            this.ILAccept.TransparentColor = System.Drawing.Color.Transparent;

            // 
            // IAccept
            // 
            this.IAccept.Cursor = System.Windows.Forms.Cursors.Hand;
            this.IAccept.Image = ((System.Drawing.Image)(resources.GetObject("IAccept.Image")));
            this.IAccept.Location = new System.Drawing.Point(104, 312);
            this.IAccept.Name = "IAccept";
            this.IAccept.Size = new System.Drawing.Size(121, 32);
            this.IAccept.TabIndex = 23;
            this.IAccept.TabStop = false;
            this.IAccept.MouseEnter += new System.EventHandler(this.IAccept_MouseEnter);
            this.IAccept.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IAccept_MouseUp);
            this.IAccept.MouseLeave += new System.EventHandler(this.IAccept_MouseLeave);
            this.IAccept.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IAccept_MouseDown);
            // 
            // Settings
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(322, 352);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                          this.IAccept,
                                                          this.LGameDrawn,
                                                          this.LMaxRating,
                                                          this.LGamePlayed,
                                                          this.LGameLost,
                                                          this.LGameWon,
                                                          this.LRating,
                                                          this.LUserName,
                                                          this.label7,
                                                          this.label6,
                                                          this.label5,
                                                          this.label4,
                                                          this.label3,
                                                          this.label2,
                                                          this.label1
                                                      });
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.Text = "Info";
            this.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// Image 2 shows the pressed state of the button.
        /// </summary>
        private void IAccept_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            IAccept.Image = ILAccept.Images[2];
        }

        /// <summary>
        /// Closing on mouse-up over the button, so a press dragged off it leaves the dialog open.
        /// </summary>
        private void IAccept_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The control that received MouseDown keeps the mouse, so MouseUp arrives here even
            // when released elsewhere. e.Location is in IAccept's own coordinates, which is why
            // its ClientRectangle is the test.
            if (!IAccept.ClientRectangle.Contains(e.Location))
                return;
            // The pointer is still over the button here, so the hover image is the right state to
            // show until the form closes.
            IAccept.Image = ILAccept.Images[1];
            Close();
        }

        private void IAccept_MouseEnter(object sender, System.EventArgs e)
        {
            // MouseDown later replaces this hover image with the pressed one.
            IAccept.Image = ILAccept.Images[1];
        }

        /// <summary>
        /// Image 0 is the idle state and image 1 the hover state.
        /// </summary>
        private void IAccept_MouseLeave(object sender, System.EventArgs e)
        {
            IAccept.Image = ILAccept.Images[0];
        }
    }
}
