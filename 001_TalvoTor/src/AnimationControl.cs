/*
 * Plays a looping picture animation of the instrument that switches between the operation, pause
 * and degassing image sets. SetRunningMode and the Degassing setter pick an image list from
 * AnimatedPictureResource and hand it to the picture control. When the system setting allows
 * animation, they then call Start or Stop. Start launches a background thread that restarts the
 * picture control on the current list, and isThreadRunning_ records this so later mode switches
 * only swap the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using Utilities;

namespace TalvoTor
{
    internal partial class AnimationControl : UserControl
    {
        /// <summary>
        /// Thread whose only job is to restart the picture control; Stop aborts it and the next
        /// Start from a stopped state creates a new one.
        /// </summary>
        Thread animationThread_                               = null;
        /// <summary>
        /// Image set the picture control currently holds; StartAnimation assigns it again from its
        /// own thread.
        /// </summary>
        List<Image> imageList_                                = null;

        /// <summary>
        /// True from Start until Stop. While it is set, Start creates no new thread and mode
        /// changes only replace pictureAnimation.Items.
        /// </summary>
        bool isThreadRunning_                                 = false;
        /// <summary>
        /// Last value given to Degassing; the setter acts only when a new value differs from it.
        /// </summary>
        bool isDegassing_                                     = false;

        bool _showBubbles                                     = false;
        public bool ShowBubbles { get { return _showBubbles; } set { _showBubbles = value; } }

        public AnimationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Frame interval of the picture control. Start overwrites it with 90, so a value set here
        /// lasts only until the next Start from a stopped state.
        /// </summary>
        public int Interval
        {
            set { pictureAnimation.Interval = value; }
            get { return pictureAnimation.Interval; }
        }

        /// <summary>
        /// Returns early in the designer, checking both the WinForms flag and the HelpUtility one.
        /// Otherwise loads the operation images without starting playback, and clears
        /// isThreadRunning_ without stopping any thread.
        /// </summary>
        public void Init()
        {
            if (this.DesignMode)
                return;

            if (HelpUtility.DesignMode)
                return;

            imageList_ = AnimatedPictureResource.OperationImageList();
            pictureAnimation.Items = imageList_;

            isThreadRunning_ = false;
        }

        public void SetRunningMode(RunningMode value)
        {
            if (this.DesignMode || HelpUtility.DesignMode)
                return;

            // Run and Pause each swap in their image set even when animation is disabled, so the
            // control always holds the set for the current mode; any other mode only stops
            // playback.
            switch (value)
            {
                case RunningMode.Run:

                    imageList_ = AnimatedPictureResource.OperationImageList();

                    pictureAnimation.Items = imageList_;

                    if (SystemSettings.Only.IsAnimationEnabled)
                        Start();

                    break;

                case RunningMode.Pause:

                    imageList_ = AnimatedPictureResource.PauseImageList();

                    pictureAnimation.Items = imageList_;

                    if (SystemSettings.Only.IsAnimationEnabled)
                        Start();
                    
                    break;

                default:
                    
                    if (SystemSettings.Only.IsAnimationEnabled)
                        Stop();

                    break;
            }
        }

        /// <summary>
        /// Example: from a stopped state in Run mode, a below-normal-priority background thread is
        /// started, so it never keeps the process alive, and the frame interval becomes 90. A later
        /// Start, for instance on switching to Pause, creates nothing, because SetRunningMode has
        /// already given the control the new list.
        /// </summary>
        public void Start()
        {
            if (!isThreadRunning_)
            {
                pictureAnimation.Interval = 90;

                animationThread_ = new Thread(new ThreadStart(StartAnimation));
                animationThread_.Priority = ThreadPriority.BelowNormal; 
                animationThread_.IsBackground = true;
                animationThread_.Start();
            }

            isThreadRunning_ = true;
        }

        /// <summary>
        /// Acts only after a Start: it halts the picture control, aborts the thread and clears the
        /// flag so the next Start launches a fresh thread.
        /// </summary>
        public void Stop()
        {
            if (isThreadRunning_)
            {
                pictureAnimation.Stop();

                if (isThreadRunning_ && animationThread_ != null)
                    animationThread_.Abort();

                isThreadRunning_ = false;
            }

        }

        /// <summary>
        /// Thread body: applies the current image list and restarts the picture control from a
        /// stopped state on the UI thread, whose message loop runs the picture's timer. Exceptions
        /// are logged and shown in a message box instead of escaping the thread.
        /// </summary>
        private void StartAnimation()
        {
            try
            {
                if (InvokeRequired) { BeginInvoke(new ThreadStart(StartAnimation)); return; }

                pictureAnimation.Items = imageList_;

                if (pictureAnimation.IsRunning)
                    pictureAnimation.Stop();

                pictureAnimation.Start();
            }

            catch (Exception exc)
            {
                Global.Logger.LogError("StartAnimation exception " + exc.Message);
                MessageBox.Show("StartAnimation exception " + exc.Message);
            }
        }


        /// <summary>
        /// Only a change of value does anything, and only when ShowBubbles is set. True swaps in
        /// the degassing images and starts playback; false stops playback and leaves the degassing
        /// images in place until another mode assigns a list.
        /// </summary>
        public bool Degassing
        {
            set
            {
                if (isDegassing_ != value)
                {
                    isDegassing_ = value;

                    if (_showBubbles)
                    {
                        if (isDegassing_)
                        {
                            imageList_ = AnimatedPictureResource.DegasImageList();

                            pictureAnimation.Items = imageList_;

                            if (SystemSettings.Only.IsAnimationEnabled)
                                Start();
                        }
                        else
                        {
                            if (SystemSettings.Only.IsAnimationEnabled)
                                Stop();
                        }
                    }
                }
            }

            get
            {
                return isDegassing_;
            }
        }


        private void SonolabAnimationControl_Load(object sender, EventArgs e)
        {
            if (this.DesignMode || HelpUtility.DesignMode)
            {
            }
        }

    }
}
