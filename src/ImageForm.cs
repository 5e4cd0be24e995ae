/*
 * Shows the splash image in a borderless, topmost window centered on one screen. The window starts
 * invisible, fades in and later fades out. Load starts the fade-in timer and Shown starts the
 * close timer. FormClosing blocks every close until ForceClose sets m_CanClose.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SplashScreen
{
    public partial class ImageForm : Form
    {
        private Screen m_Screen = null;
        private Timer m_CloseTimer = null;
        private bool m_CanClose = false;
        private Timer m_OpenTimer = null;
        public ImageForm()
        {
            InitializeComponent();
            SetVisibility();
            InitOpenTimer();
            InitCloseTimer();
            pictureBox1.Image = Bitmap.FromFile(MainForm.SplashImageName);
        }
        public ImageForm(Screen scr)
            : this()
        {
            // The chained constructor centered the form on the first screen; this call re-centers
            // it on scr.
            m_Screen = scr;
            SetVisibility();
        }

        private void SetVisibility()
        {
            Screen scr = m_Screen ?? System.Windows.Forms.Screen.AllScreens[0];
            SuspendLayout();
            Size = pictureBox1.Size;
            // On a 1920x1080 screen at X=0 with the 200x200 picture box, dx = (1920-200)/2 = 860
            // and dy = 440.
            int dx = (scr.Bounds.Width - Width) / 2;
            int dy = (scr.Bounds.Height - Height) / 2;
            Location = new System.Drawing.Point(scr.Bounds.X + dx, scr.Bounds.Y + dy);
            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            // White pixels become transparent, so only the non-white parts of the image show.
            TransparencyKey = Color.White;
            Opacity = 0;
            ResumeLayout(false);
        }

        private void InitCloseTimer()
        {
            m_CloseTimer = new Timer();
            // The first tick comes 35 s after Shown; the tick handler then shortens the interval
            // to 20 ms for the fade-out.
            m_CloseTimer.Interval = 35000;
            m_CloseTimer.Tick += new EventHandler(M_CloseTimer_Tick);
        }

        private void InitOpenTimer()
        {
            m_OpenTimer = new Timer();
            m_OpenTimer.Interval = 20;
            m_OpenTimer.Tick += new EventHandler(M_OpenTimer_Tick);
        }

        private void M_OpenTimer_Tick(object sender, EventArgs e)
        {
            // Steps of 0.02 every 20 ms make the fade-in take about 50 ticks.
            if (Opacity < 1)
                Opacity += 0.02f;
            else
                m_OpenTimer.Stop();
        }

        private void M_CloseTimer_Tick(object sender, EventArgs e)
        {
            m_CloseTimer.Interval = 20;
            Opacity -= 0.02f;
            // ForceClose lifts the FormClosing gate so the faded form really closes.
            if (Opacity <= 0)
                ForceClose();
        }

        private void ImageForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Plain Close calls, including the user closing the window, are cancelled here.
            if (!m_CanClose)
                e.Cancel = true;
        }

        public void ForceClose()
        {
            m_CanClose = true;
            Close();
        }

        public void CloseAnimated()
        {
            // Stops the fade-in; the fade-out starts on the next tick, once Shown has started the
            // timer.
            m_OpenTimer.Stop();
            m_CloseTimer.Interval = 20;
        }

        private void ImageForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 27 || e.KeyChar == 'q')
            {
                CloseAnimated();
            }
        }

        private void ImageForm_Shown(object sender, EventArgs e)
        {
            m_CloseTimer.Start();
        }

        private void ImageForm_Load(object sender, EventArgs e)
        {
            m_OpenTimer.Start();
        }
    }
}
