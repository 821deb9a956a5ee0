/*
 * Shows the product version and the latest message and status text on a startup window that other
 * threads can update. Setting Message or Status queues the text and raises a private event. Its
 * handler moves to the window's thread, drains both queues and leaves the last dequeued value of
 * each on its label. A flag stops a nested call from starting a second drain while one is already
 * running.
 */
namespace TalvoTor {
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;

	public partial class SplashScreen : System.Windows.Forms.Form {
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private Telerik.WinControls.UI.RadPanel radPanel2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private Telerik.WinControls.UI.RadLabel radLabelVersion;
		private Telerik.WinControls.UI.RadPanel radPanel1;
		private Telerik.WinControls.UI.RadLabel radLabelMessage;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Label labelStatus;
		/// <summary>
		/// Releases the resources used by the Form.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private delegate void MessageArrivedEventHandler();
		private event MessageArrivedEventHandler OnMessageArrived;
		private System.ComponentModel.IContainer components = null;
		Queue<string> _mq = new Queue<string>();
		Queue<string> _sq = new Queue<string>();
		private bool _processEvent = true;

		public SplashScreen() {
			InitializeComponent();

			Version v = new Version(Application.ProductVersion);
			this.radLabelVersion.Text = v.Major + "." + v.Minor;
			this.radLabelMessage.Text = "";
			OnMessageArrived += new MessageArrivedEventHandler(SplashScreen_OnMessageArrived);
			// The static Instance always points to the most recently constructed splash window.
			Instance = this;
		}

		void SplashScreen_OnMessageArrived() {
			if (!_processEvent)
				return;

			// InvokeRequired compares the thread ID of the
			// calling thread to the thread ID of the creating thread.
			// If these threads are different, it returns true.
			if (this.InvokeRequired) {
				// Invoke blocks the calling thread until the handler has run on the window's
				// thread, so the setter returns only after the queues are drained.
				this.Invoke(new MessageArrivedEventHandler(SplashScreen_OnMessageArrived));
			}
			else {
				// Cleared while draining so that a setter called in the meantime only enqueues its
				// text, which this loop then picks up before it ends.
				_processEvent = false;
				try {
					// Each pass takes at most one item from each queue. With three messages and
					// one status, the status label is set once and the message label three times,
					// ending on the third message.
					while (_mq.Count > 0 || _sq.Count > 0) {
						if (_mq.Count > 0) {
							string msg = _mq.Dequeue();
							labelMessage.Text = msg;
						}

						if (_sq.Count > 0) {
							string status = _sq.Dequeue();
							labelStatus.Text = status;
						}

					}
				}
				catch (System.Exception) {
				}

				_processEvent = true;
			}
		}

		public static SplashScreen Instance = null;

		[System.ComponentModel.ReadOnly(true),
		 System.ComponentModel.Browsable(false)
		]
		public string Message {
			get {
				return this.labelMessage.Text;
			}
			set {
				if (this.DesignMode)
					return;

				if (!this.Disposing) {
					// Null or empty text is not queued, but it still starts a drain of whatever is
					// pending.
					if (!string.IsNullOrEmpty(value))
						_mq.Enqueue(value);

					if (_processEvent)
						this.OnMessageArrived();
				}
			}
		}

		[System.ComponentModel.ReadOnly(true),
		 System.ComponentModel.Browsable(false)
		]
		public string Status {
			get {
				return this.labelStatus.Text;
			}
			set {
				if (this.DesignMode)
					return;

				if (!this.Disposing) {
					if (!string.IsNullOrEmpty(value))
						_sq.Enqueue(value);

					if (_processEvent)
						this.OnMessageArrived();
				}
			}
		}

		private void SplashScreen_FormClosing(object sender, FormClosingEventArgs e) {

		}
	}

}
