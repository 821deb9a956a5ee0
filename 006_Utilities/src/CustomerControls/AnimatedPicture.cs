using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Utilities.CustomerControls
{
    /// <summary>
    /// Extends a picture box to all flipping of the picture of the picture box
    /// </summary>
    public class AnimatedPicture : PictureBox
    {
        #region Declarations
        private List<Image> _imageItems = new List<Image>();
        private int _changeIntervalMS = 150;
        private int _currentPictureIndex = 0;
        private Timer _pictureChangeTimer = new Timer();
        private Image _baseImage = null;
        #endregion

        public void Start()
        {
            // setup the timer
            if (_pictureChangeTimer == null)
                _pictureChangeTimer = new Timer();

            _pictureChangeTimer.Interval = _changeIntervalMS;
            // set the event handler for the timer tick event
            _pictureChangeTimer.Tick -= new EventHandler(_pictureChangeTimer_Tick);
            _pictureChangeTimer.Tick += new EventHandler(_pictureChangeTimer_Tick);
            // start the picture change timer
            _pictureChangeTimer.Start();
        }

        public bool IsRunning
        {
            get { return _pictureChangeTimer.Enabled; }
            set { if (value) Start(); else Stop(); }
        }

        public AutoSizeMode AutoSizeMode
        {
            get { return GetAutoSizeMode(); }
            set { SetAutoSizeMode(value); }
        }

        /// <summary>
        /// called when the time is signaled to change the picture on picture
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _pictureChangeTimer_Tick(object sender, EventArgs e)
        {
                ChangePicture();
        }

        /// <summary>
        /// stop the animation
        /// </summary>
        public void Stop()
        {
            Trace.Assert(_pictureChangeTimer != null);
            // stop the timer
            _pictureChangeTimer.Stop();

            // check to see if there's a base image that needs to be set the the picture background
            if (_baseImage != null)
            {
                this.BackgroundImage = _baseImage;
                this.Refresh();
            }
        }
        private void ChangePicture()
        {
            Image currentImage = _imageItems[_currentPictureIndex];
            this.BackgroundImage = currentImage;
            this.Refresh();
            _currentPictureIndex++;
            if (_currentPictureIndex >= _imageItems.Count)
                _currentPictureIndex = 0;
        }

        /// <summary>
        /// The image items to cycle through
        /// </summary>
        public List<Image> Items
        {
            get
            {
                return _imageItems;
            }
            set { _imageItems = value; _currentPictureIndex = 0; }
        }

/// <summary>
/// The interval for the cycle time
/// </summary>
public int Interval
{
    get { return _changeIntervalMS; }
    set { _changeIntervalMS = value; }
}
/// <summary>
/// base image
/// </summary>
public Image BaseImage
{
    get { return _baseImage; }
    set { _baseImage = value; }
}
    }
}
