/*
 * Runs the splash-screen program's real message loop and checks its forms from inside that loop.
 * Run builds a MainForm and calls a test's check at Load and on every timer tick. It keeps the
 * first exception, ends the loop, closes any splashes left open, then rethrows that exception or
 * returns the elapsed seconds. Press raises key presses through reflection. Each test keeps its
 * state in captured locals across calls: the first call records the splashes, and later calls act
 * or assert.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SplashScreen.Tests
{
    // Each test runs the program as Program.Main does and acts from inside that run: once at the
    // main form's Load, right after it has opened the splashes, then on every tick of a 20 ms timer.
    public class SplashScreenTests
    {
        private static double Run(bool withImage, Action<MainForm, ImageForm[], double> act)
        {
            // The test output folder holds Image/Splash.gif, copied there by the program's build.
            string folder = withImage ? AppDomain.CurrentDomain.BaseDirectory
                : Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // The process-wide current directory picks between the output folder, which has the
            // image, and an empty folder; it is not restored afterwards.
            Directory.SetCurrentDirectory(folder);
            var main = new MainForm();
            var clock = Stopwatch.StartNew();
            var timer = new Timer { Interval = 20 };
            Exception failure = null;
            Action step = () =>
            {
                try
                {
                    // Splashes are read from Application.OpenForms again on every call, so a check
                    // sees forms opened or closed since the last one; t counts from just before
                    // Application.Run.
                    act(main, Application.OpenForms.OfType<ImageForm>().ToArray(), clock.Elapsed.TotalSeconds);
                }
                catch (Exception e)
                {
                    // Only the first failure is kept, since ticks may still run before the loop
                    // stops.
                    failure = failure ?? e;
                    // Ending the loop here makes a failed assertion stop the run, instead of
                    // letting it run on to the 45 s cutoff.
                    Application.ExitThread();
                }
            };
            main.Load += (s, e) => step();
            timer.Tick += (s, e) =>
            {
                // A run that hangs is ended here, and fails on its time.
                if (clock.Elapsed.TotalSeconds > 45)
                    Application.ExitThread();
                else
                    step();
            };
            // This Windows Forms timer ticks only while Application.Run pumps messages on this
            // thread.
            timer.Start();
            Application.Run(main);
            timer.Dispose();
            // A failed run may leave splashes open: closed here, so the next test starts clean.
            foreach (var f in Application.OpenForms.OfType<ImageForm>().ToArray())
                f.ForceClose();
            if (failure != null)
                throw failure;
            return clock.Elapsed.TotalSeconds;
        }

        private static void Press(Form form, char key)
        {
            // OnKeyPress is protected, so it is reached by reflection; Invoke dispatches
            // virtually, so any override on the form runs.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { new KeyPressEventArgs(key) });
        }

        [Fact]
        public void WithoutTheImageTheProgramEndsAtOnceAndShowsNothing()
        {
            // Starting at -1 makes the assertion fail if the check never ran at all.
            int opened = -1;
            double seconds = Run(false, (main, splashes, t) => opened = Math.Max(opened, splashes.Length));
            Assert.True(seconds < 5, seconds + " s");
            Assert.Equal(0, opened);
        }

        [Fact]
        public void StartedItShowsOneSplashCenteredOnEachMonitorFadingIn()
        {
            ImageForm[] first = null;
            double opaqueAt = 0;
            Run(true, (main, splashes, t) =>
            {
                if (first == null)
                {
                    first = splashes;
                    Screen[] screens = Screen.AllScreens;
                    Assert.Equal(screens.Length, splashes.Length);
                    for (int i = 0; i < screens.Length; i++)
                    {
                        Assert.True(splashes[i].Visible);
                        Assert.True(splashes[i].Opacity < 1);
                        // Midpoints must agree within one pixel, which allows for integer halving:
                        // a splash at X 100, width 301, has centre 250, as does a screen at X 0,
                        // width 500.
                        Assert.InRange(Center(splashes[i].Bounds.X, splashes[i].Width) - Center(screens[i].Bounds.X, screens[i].Bounds.Width), -1, 1);
                        Assert.InRange(Center(splashes[i].Bounds.Y, splashes[i].Height) - Center(screens[i].Bounds.Y, screens[i].Bounds.Height), -1, 1);
                    }
                }
                else if (splashes.All(f => f.Opacity >= 1) || t > 10)
                {
                    // The t > 10 escape ends the waiting and then fails the range check, since 10
                    // is above 5.
                    opaqueAt = t;
                    main.StartSplashScreen();
                    // A second StartSplashScreen while splashes are open must keep the same
                    // instances in the same order, not open new ones.
                    Assert.Equal(first, Application.OpenForms.OfType<ImageForm>());
                    main.StopSplashScreen();
                }
            });
            Assert.InRange(opaqueAt, 0.5, 5);
        }

        private static int Center(int start, int length)
        {
            return start + length / 2;
        }

        [Fact]
        public void EscOnTheMainFormClosesEverySplashAtOnce()
        {
            ImageForm[] shown = null;
            double seconds = Run(true, (main, splashes, t) =>
            {
                if (shown == null)
                {
                    shown = splashes;
                    // A key other than Esc comes first, and at 1.5 s the same splashes must still
                    // be open.
                    Press(main, 'a');
                }
                else if (t > 1.5)
                {
                    Assert.Equal(shown, splashes);
                    Press(main, (char)27);
                    // The splashes must already be disposed within the same call as the Esc press.
                    Assert.All(shown, f => Assert.True(f.IsDisposed));
                }
            });
            // The lower bound holds because Esc is only pressed once t is past 1.5.
            Assert.InRange(seconds, 1.5, 10);
        }

        [Fact]
        public void LeftAloneTheMainFormsTimerClosesEverySplashBeforeAnyFade()
        {
            ImageForm[] shown = null;
            double seconds = Run(true, (main, splashes, t) =>
            {
                if (shown == null)
                    shown = splashes;
                else if (t > 5)
                    Assert.All(splashes, f => Assert.Equal(1, f.Opacity, 3));
            });
            // The run must end between 29 and 34 s, with no key pressed.
            Assert.InRange(seconds, 29, 34);
            Assert.All(shown, f => Assert.True(f.IsDisposed));
        }

        [Fact]
        public void ASplashRefusesACloseThatDoesNotComeThroughForceClose()
        {
            ImageForm target = null;
            bool stayed = false;
            Run(true, (main, splashes, t) =>
            {
                if (target == null)
                {
                    target = splashes[0];
                    // A plain Close on the splash; a second later the splash must still be open
                    // and visible.
                    target.Close();
                }
                else if (t > 1)
                {
                    stayed = !target.IsDisposed && target.Visible;
                    main.StopSplashScreen();
                }
            });
            Assert.True(stayed);
        }

        [Fact]
        public void QOnASplashDuringItsFadeInFadesItOutAndEndsTheProgram()
        {
            ImageForm[] shown = null;
            double pressedAt = 0, atPress = 0, lowest = 1;
            double seconds = Run(true, (main, splashes, t) =>
            {
                if (shown == null)
                {
                    shown = splashes;
                    // At Load the fade-in has just begun; 'a' is pressed first, and 'q' comes
                    // after 0.3 s, while opacity is still partial.
                    Press(shown[0], 'a');
                }
                else if (pressedAt == 0 && t > 0.3)
                {
                    Assert.Equal(shown, splashes);
                    atPress = shown[0].Opacity;
                    Assert.InRange(atPress, 0.01, 0.99);
                    Press(shown[0], 'q');
                    pressedAt = t;
                }
                else if (pressedAt > 0 && !shown[0].IsDisposed)
                    lowest = Math.Min(lowest, shown[0].Opacity);
            });
            Assert.True(lowest < atPress, "no fade-out");
            // The program must end within 5 s of the 'q' press.
            Assert.True(seconds < pressedAt + 5, seconds + " s");
            Assert.All(shown, f => Assert.True(f.IsDisposed));
        }
    }
}
