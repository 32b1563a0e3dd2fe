/*
 * Runs the game client's login window: it reads the server address, opens a ClientThread on port
 * 8000 and routes that connection's register, login and connect results back into the form. The
 * Register and Login buttons are PictureBoxes whose look comes from image lists by state: index 0
 * normal, 1 under the pointer, 2 pressed, 3 disabled. Both buttons start disabled, are enabled by
 * the Connected callback, and are disabled again while a request waits for its answer. A
 * successful login hides this form and shows MainForm.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using ClientConnection;
using System.Threading;
using System.IO;

namespace ClientInterface
{
	public class LoginForm : System.Windows.Forms.Form
	{
        private System.Windows.Forms.ImageList ILRegister;
        private System.Windows.Forms.Label LUserName;
        private System.Windows.Forms.Label LPassword;
        private System.Windows.Forms.PictureBox IRegister;
        private System.Windows.Forms.TextBox TBUserName;
        private System.Windows.Forms.TextBox TBPassword;
        private System.Windows.Forms.PictureBox ILogin;
        private System.Windows.Forms.ImageList ILLogin;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		private System.Windows.Forms.RichTextBox RTBMessages;
		
		private ClientThread Connection;
		private MainForm MF;
		public static string NextLine = "\r\n";

        /// <summary>
        /// Set even while a button is disabled, so SetEnabled(true) can tell whether the pointer is
        /// still over it and pick image 1 instead of 0.
        /// </summary>
        bool EnteredLogin=false;
        bool EnteredRegister=false;

		[STAThread]
		static void Main() 
		{
			Application.Run(new LoginForm());
		}

		public static bool OnShow=false;
		
		public LoginForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Thread.Sleep(1000);
			// Pauses the constructing thread for one second before the server address is read and
			// the connection is created.
			string IP;
			try
			{
				// Only the first line of ServerIP.txt is read. If reading fails for any reason, or
				// the file is empty, the client falls back to the loopback address.
				StreamReader SR = new StreamReader("ServerIP.txt");
				IP = SR.ReadLine() ?? "127.0.0.1";
				SR.Close();
			}
			catch(Exception)
			{
				IP = "127.0.0.1";
			}
			// The callbacks are assigned right after the ClientThread is built; each one later
			// runs on the connection's thread.
			Connection = new ClientThread( 8000, IP);
			Connection.RegistrationAccepted = new ClientThread.AcceptRegistration(this.RegistrationAccepted);
			Connection.RegistrationDeclined = new ClientThread.DeclineRegistration(this.RegistrationDeclined);
			Connection.AuthorizationAccepted = new ClientThread.AcceptAuthorization(this.AuthorizationAccepted);
			Connection.AuthorizationDeclined = new ClientThread.DeclineAuthorization(this.AuthorizationDeclined);
			Connection.Connected = new ClientThread.ConnectEvent(this.Connected);

			// MainForm shares this connection and gets this form as its owner.
			MF = new MainForm(Connection, this);
			TBUserName.Focus();
		}

		// The connection's callbacks run on the network thread; once the form has a handle they
		// are handed to the form's thread, as Mono changes a window only there.
		private bool OnFormThread(MethodInvoker Callback)
		{
			// Returns false before the handle exists or when already on the form's thread, so the
			// caller runs its body inline. Otherwise Invoke blocks the network thread while the
			// caller re-enters itself on the form's thread, where this returns false.
			if (!this.IsHandleCreated || !this.InvokeRequired)
				return false;
			this.Invoke(Callback);
			return true;
		}

		public void Connected()
		{
			if (OnFormThread(this.Connected))
				return;
			SetEnabled(true);
			RTBMessages.AppendText("Connected To Game Server!");
			RTBMessages.AppendText(NextLine);
		}

		public void RegistrationAccepted()
		{			
			if (OnFormThread(this.RegistrationAccepted))
				return;
			RTBMessages.AppendText("Registration Accepted !!!!");
			RTBMessages.AppendText(NextLine);
			SetEnabled(true);
		}

		public void RegistrationDeclined()
		{
			if (OnFormThread(this.RegistrationDeclined))
				return;
			RTBMessages.AppendText("Registration Declined !!!!");
			RTBMessages.AppendText(NextLine);
			SetEnabled(true);
		}

		/// <summary>
		/// Unlike the other callbacks, this calls Invoke with no handle check.
		/// </summary>
		public void AuthorizationAccepted()
		{
			// Hidden on the form's own thread: Mono cannot hide a window from the network thread.
			this.Invoke(new MethodInvoker(this.Hide));
			// MF.ShowDialog runs on a pool thread, so this callback returns without waiting for
			// the main window to close.
			ThreadPool.QueueUserWorkItem(new WaitCallback(MF.ShowDialog));
		}

		public void AuthorizationDeclined()
		{
			if (OnFormThread(this.AuthorizationDeclined))
				return;
			RTBMessages.AppendText("Authorization Declined !!!!");
			RTBMessages.AppendText(NextLine);
			SetEnabled(true);
		}

		public void SetEnabled(bool Enabled)
		{
            ILogin.Enabled = Enabled;
            IRegister.Enabled = Enabled;
            // Disabling shows image 3 on both buttons. Enabling picks image 1 or 0 from the
            // Entered flags, so a button under the pointer looks hovered at once.
            if (!Enabled)
            {
                ILogin.Image = ILLogin.Images[3];
                IRegister.Image = ILRegister.Images[3];                
            }
            else
            {
                if (EnteredLogin)
                    ILogin.Image = ILLogin.Images[1];
                else
                    ILogin.Image = ILLogin.Images[0];
            
                if (EnteredRegister)
                    IRegister.Image = ILRegister.Images[1];
                else
                    IRegister.Image = ILRegister.Images[0];
            }
		}
        protected override void Dispose(bool disposing)
        {
            // Stops the connection on every Dispose call, whether disposing is true or false.
            Connection.Stop();
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ClientInterface.LoginForm));
            this.ILRegister = new System.Windows.Forms.ImageList(this.components);
            this.ILLogin = new System.Windows.Forms.ImageList(this.components);
            this.RTBMessages = new System.Windows.Forms.RichTextBox();
            this.LUserName = new System.Windows.Forms.Label();
            this.LPassword = new System.Windows.Forms.Label();
            this.TBUserName = new System.Windows.Forms.TextBox();
            this.TBPassword = new System.Windows.Forms.TextBox();
            this.IRegister = new System.Windows.Forms.PictureBox();
            this.ILogin = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // ILRegister
            // 
            this.ILRegister.ImageSize = new System.Drawing.Size(115, 27);
            this.ILRegister.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILRegister.ImageStream")));
            this.ILRegister.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ILLogin
            // 
            this.ILLogin.ImageSize = new System.Drawing.Size(115, 27);
            this.ILLogin.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ILLogin.ImageStream")));
            this.ILLogin.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // RTBMessages
            // 
            this.RTBMessages.BackColor = System.Drawing.Color.Black;
            this.RTBMessages.ForeColor = System.Drawing.Color.White;
            this.RTBMessages.Location = new System.Drawing.Point(8, 88);
            this.RTBMessages.Name = "RTBMessages";
            this.RTBMessages.ReadOnly = true;
            this.RTBMessages.Size = new System.Drawing.Size(432, 160);
            this.RTBMessages.TabIndex = 6;
            this.RTBMessages.Text = "";
            this.RTBMessages.TextChanged += new System.EventHandler(this.RTBMessages_TextChanged);
            // 
            // LUserName
            // 
            this.LUserName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.LUserName.Location = new System.Drawing.Point(16, 16);
            this.LUserName.Name = "LUserName";
            this.LUserName.TabIndex = 1;
            this.LUserName.Text = "UserName";
            this.LUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LPassword
            // 
            this.LPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.LPassword.Location = new System.Drawing.Point(16, 48);
            this.LPassword.Name = "LPassword";
            this.LPassword.TabIndex = 2;
            this.LPassword.Text = "Password";
            this.LPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TBUserName
            // 
            this.TBUserName.BackColor = System.Drawing.Color.Black;
            this.TBUserName.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.TBUserName.ForeColor = System.Drawing.Color.White;
            this.TBUserName.Location = new System.Drawing.Point(128, 14);
            this.TBUserName.Name = "TBUserName";
            this.TBUserName.Size = new System.Drawing.Size(184, 26);
            this.TBUserName.TabIndex = 0;
            this.TBUserName.Text = "";
            // 
            // TBPassword
            // 
            this.TBPassword.BackColor = System.Drawing.Color.Black;
            this.TBPassword.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.TBPassword.ForeColor = System.Drawing.Color.White;
            this.TBPassword.Location = new System.Drawing.Point(128, 48);
            this.TBPassword.Name = "TBPassword";
            this.TBPassword.PasswordChar = '*';
            this.TBPassword.Size = new System.Drawing.Size(184, 26);
            this.TBPassword.TabIndex = 5;
            this.TBPassword.Text = "";
            // 
            // IRegister
            // 
            this.IRegister.Cursor = System.Windows.Forms.Cursors.Hand;
            this.IRegister.Enabled = false;
            this.IRegister.Image = ((System.Drawing.Image)(resources.GetObject("IRegister.Image")));
            this.IRegister.Location = new System.Drawing.Point(320, 16);
            this.IRegister.Name = "IRegister";
            this.IRegister.Size = new System.Drawing.Size(120, 32);
            this.IRegister.TabIndex = 7;
            this.IRegister.TabStop = false;
            this.IRegister.MouseEnter += new System.EventHandler(this.IRegister_MouseEnter);
            this.IRegister.MouseUp += new System.Windows.Forms.MouseEventHandler(this.IRegister_MouseUp);
            this.IRegister.MouseLeave += new System.EventHandler(this.IRegister_MouseLeave);
            this.IRegister.MouseDown += new System.Windows.Forms.MouseEventHandler(this.IRegister_MouseDown);
            // 
            // ILogin
            // 
            this.ILogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ILogin.Enabled = false;
            this.ILogin.Image = ((System.Drawing.Image)(resources.GetObject("ILogin.Image")));
            this.ILogin.Location = new System.Drawing.Point(320, 48);
            this.ILogin.Name = "ILogin";
            this.ILogin.Size = new System.Drawing.Size(120, 32);
            this.ILogin.TabIndex = 8;
            this.ILogin.TabStop = false;
            this.ILogin.MouseEnter += new System.EventHandler(this.ILogin_MouseEnter);
            this.ILogin.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ILogin_MouseUp);
            this.ILogin.MouseLeave += new System.EventHandler(this.ILogin_MouseLeave);
            this.ILogin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ILogin_MouseDown);
            // 
            // LoginForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 19);
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(448, 254);
            this.Controls.Add(this.ILogin);
            this.Controls.Add(this.IRegister);
            this.Controls.Add(this.TBPassword);
            this.Controls.Add(this.TBUserName);
            this.Controls.Add(this.LPassword);
            this.Controls.Add(this.LUserName);
            this.Controls.Add(this.RTBMessages);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "LoginForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BDA Online";
            this.ResumeLayout(false);

        }
        #endregion

        private void IRegister_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            IRegister.Image = ILRegister.Images[2];
        }

        private void IRegister_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Releasing the mouse outside the button cancels the click, and the button keeps its
            // pressed image until the pointer leaves.
            if (!IRegister.ClientRectangle.Contains(e.Location))
                return;
            IRegister.Image = ILRegister.Images[3];
            SetEnabled(false);
            // The buttons stay disabled until RegistrationAccepted or RegistrationDeclined calls
            // SetEnabled(true).
            Connection.Register(TBUserName.Text, TBPassword.Text, MainForm.ModuleNum);
        }

        private void ILogin_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ILogin.Image = ILLogin.Images[2];
        }

        private void ILogin_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (!ILogin.ClientRectangle.Contains(e.Location))
                return;
            ILogin.Image = ILLogin.Images[1];
            // SetEnabled(false) replaces the image set just above with image 3. The buttons come
            // back only after AuthorizationDeclined; after AuthorizationAccepted the form is
            // hidden instead.
            SetEnabled(false);
            Connection.Authorize(TBUserName.Text, TBPassword.Text, MainForm.ModuleNum);
        }

        private void IRegister_MouseEnter(object sender, System.EventArgs e)
        {
            if( IRegister.Enabled )
                IRegister.Image = ILRegister.Images[1];
            EnteredRegister = true;
        }

        private void IRegister_MouseLeave(object sender, System.EventArgs e)
        {
            if (IRegister.Enabled)
                IRegister.Image = ILRegister.Images[0];
            EnteredRegister = false;
        }

        private void ILogin_MouseEnter(object sender, System.EventArgs e)
        {
            if (ILogin.Enabled)
                ILogin.Image = ILLogin.Images[1];
            EnteredLogin = true;
        }

        private void ILogin_MouseLeave(object sender, System.EventArgs e)
        {
            if (ILogin.Enabled)
                ILogin.Image = ILLogin.Images[0];
            EnteredLogin = false;
        }
        
        private void RTBMessages_TextChanged(object sender, System.EventArgs e)
        {
            // Finds the control that has focus, briefly gives focus to the message box, then
            // returns focus to that control, so a new message does not leave typing focus in the
            // log. If no control had focus, focus stays on the message box.
            Control   C = null;
            foreach(Control C1 in this.Controls)
                if(C1.Focused)
                {
                    C = C1;
                    break;
                }
            RTBMessages.Focus();
            if(C!=null)
                C.Focus();
        }
    }
}
