/*
 * Runs the message loop in a tiny transparent window that opens one ImageForm per screen and
 * closes them together. Load does nothing more if the image file is missing; otherwise
 * StartSplashScreen fills m_Splashes. The splashes end when a key is pressed, when the emergency
 * timer fires, or when any one splash closes, which makes SplashFormClosed stop the rest. Closing
 * MainForm ends Application.Run.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace SplashScreen
{
    public class MainForm : Form
    {
        /// <summary>
        /// This is 30 s, so this timer fires before an ImageForm's own 35 s close timer.
        /// </summary>
        private const int m_MaxSplashTime = 30000;
        private Timer m_EmergencyTimer = null;
        /// <summary>
        /// Guards StopSplashScreen against re-entry while it is closing the splashes.
        /// </summary>
        private bool m_DurringClose = false;
        private List<ImageForm> m_Splashes = new List<ImageForm>();


        public MainForm()
        {
            Name = "AceSplashScreen";
            Text = Name;
            Size = new System.Drawing.Size(10, 10);
            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TransparencyKey = Color.White;
            Load += new EventHandler(MainForm_Load);
            KeyPress += new KeyPressEventHandler(MainForm_KeyPress);
            m_EmergencyTimer = new Timer();
            m_EmergencyTimer.Tick += new EventHandler(m_EmergencyTimer_Tick);
            m_EmergencyTimer.Interval = m_MaxSplashTime;
            m_EmergencyTimer.Start();
        }

        private void MainForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 27 || e.KeyChar == 'q')
            {
                StopSplashScreen();
            }
        }

        private void m_EmergencyTimer_Tick(object sender, EventArgs e)
        {
            StopSplashScreen();
        }

        public static string SplashImageName
        {
            get { return Path.Combine("Image", "Splash.gif"); }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // ImageForm loads the same relative path, so the check is made against the current
            // directory.
            if (!File.Exists(Path.Combine(Directory.GetCurrentDirectory(), SplashImageName)))
            {
                Close();
                return;
            }
            StartSplashScreen();    
        }

        public void StopSplashScreen()
        {
            if (m_DurringClose)
                return;
            m_DurringClose = true;
            foreach (var f in m_Splashes)
            {
                if (f.IsDisposed)
                    continue;
                // Unhooking first keeps SplashFormClosed from running for this form, which would
                // change m_Splashes during the foreach.
                f.FormClosed -= SplashFormClosed;
                f.ForceClose();
            }
            m_DurringClose = false;
            m_Splashes.Clear();
            Close();
        }

        public void StartSplashScreen()
        {
            // A second call while splashes exist does nothing.
            if (m_Splashes.Count > 0)
                return;

            foreach (var s in Screen.AllScreens)
            {
                var frm = new ImageForm(s);
                frm.FormClosed += SplashFormClosed;
                m_Splashes.Add(frm);
                frm.Show();                
            }
        }

        private void SplashFormClosed(object sender, FormClosedEventArgs e)
        {
            var f = sender as ImageForm;
            if (f == null)
                return;
            if (m_Splashes.Contains(f))
            {
                m_Splashes.Remove(f);
            }
            // When the last splash has closed, MainForm closes; otherwise the remaining splashes
            // are closed at once.
            if (m_Splashes.Count == 0)
            {
                Close();
            }
            else
            {
                StopSplashScreen();
            }
        }
    }
}
