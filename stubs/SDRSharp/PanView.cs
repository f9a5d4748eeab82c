// Stand-in for SDR#'s spectrum display (SDRSharp.PanView), which cannot be had here: it draws the
// host's spectrum snapshot and lets plug-ins paint over it.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.PanView
{
    public delegate void CustomPaintEventHandler(object sender, CustomPaintEventArgs e);

    public class CustomPaintEventArgs : EventArgs
    {
        public CustomPaintEventArgs(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; }
    }

    public class SpectrumFrequency
    {
        public long Frequency { get; set; }
        public string Data { get; set; }
    }

    public class SpectrumAnalyzer : Control
    {
        private const int AxisMargin = 30;
        private readonly Common.ISharpControl _control;

        public SpectrumAnalyzer(Common.ISharpControl control)
        {
            _control = control;
            DoubleBuffered = true;
            BackColor = Color.Black;
            ForeColor = Color.Silver;
        }

        public event CustomPaintEventHandler CustomPaint;

        public long CenterFrequency => _control.CenterFrequency;

        public int DisplayRange { get; set; } = 130;

        public float FrequencyToPoint(long frequency)
        {
            var span = (float)_control.RFDisplayBandwidth;
            return AxisMargin + (frequency - CenterFrequency + span / 2) * (Width - 2 * AxisMargin) / span;
        }

        /// <summary>
        /// The trace is pulled from the host's snapshot at each paint, and there is no mouse
        /// handling, so a click does not tune; SDR#'s analyzer draws the FFT frames the host pushes
        /// to it and tunes on click and drag.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var width = Width - 2 * AxisMargin;
            var gridHeight = Height - 2 * AxisMargin;
            if (width > 1 && gridHeight > 1)
            {
                var half = _control.TunableBandwidth / 2f;
                var shown = _control.RFDisplayBandwidth / 2f;
                var all = new float[_control.TunableBandwidth];
                _control.GetSpectrumSnapshot(all, 1, 0);
                var points = new PointF[width];
                for (var x = 0; x < width; x++)
                {
                    var offset = -shown + 2 * shown * x / width;
                    var bin = (int)Math.Min(all.Length - 1, Math.Max(0, (offset + half) * all.Length / (2 * half)));
                    points[x] = new PointF(AxisMargin + x, AxisMargin - all[bin] * gridHeight / DisplayRange);
                }
                using (var pen = new Pen(Color.DeepSkyBlue))
                    e.Graphics.DrawLines(pen, points);
                var tuned = FrequencyToPoint(_control.Frequency);
                using (var pen = new Pen(Color.Red))
                    e.Graphics.DrawLine(pen, tuned, AxisMargin, tuned, Height - AxisMargin);
            }
            CustomPaint?.Invoke(this, new CustomPaintEventArgs(e.Graphics));
        }
    }
}
