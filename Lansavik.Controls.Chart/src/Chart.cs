using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Lansavik.Controls.Chart
{
    /// <summary>
    /// Plots series of values against time with GDI+. Point i of a series lies at i * Period
    /// seconds. Values are stored while running or paused, a paused chart keeps showing the time
    /// it was paused at, and a stopped chart refuses new values.
    /// </summary>
    public class Chart : UserControl
    {
        #region cChartSerieInfo Class
        public class cChartSerieInfo
        {
            public string Name { get; set; }
            public int Channel_Number { get; set; }
            /// <summary>
            /// Rate of the values, in Hz.
            /// </summary>
            public double Frequency { get; set; }
            /// <summary>
            /// Seconds between two values: 1 / Frequency.
            /// </summary>
            public double Period { get { return 1.0 / Frequency; } }
            public string Unit { get; set; }
        }
        #endregion

        #region Enums
        public enum eChartState
        {
            STATE_STOPPED,
            STATE_RUNNING,
            STATE_PAUSED
        }

        /// <summary>
        /// DISPLAY_SCROLL shows the last Duration of the values, DISPLAY_ALL shows all of them.
        /// </summary>
        public enum eDisplayMode
        {
            DISPLAY_SCROLL,
            DISPLAY_ALL
        }
        #endregion

        private static readonly Color[] colors = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple, Color.Brown, Color.Magenta, Color.Teal };

        public Chart()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.White;
            timer.Interval = 250;
            timer.Tick += delegate { Invalidate(); };
        }

        #region Series
        /// <summary>
        /// Returns a copy of the list, in the order of the series indexes.
        /// </summary>
        public List<cChartSerieInfo> SerieListGet()
        {
            lock (series) { return new List<cChartSerieInfo>(series); }
        }

        public void SerieAdd(cChartSerieInfo info)
        {
            lock (series)
            {
                series.Add(info);
                values.Add(new List<double>());
            }
            Invalidate();
        }

        /// <summary>
        /// Index of that very object, -1 for a miss or null.
        /// </summary>
        public int SerieIndex(cChartSerieInfo info)
        {
            lock (series) { return series.IndexOf(info); }
        }

        public bool SerieRemoveAt(int index)
        {
            lock (series)
            {
                if (index < 0 || index >= series.Count)
                {
                    return false;
                }
                series.RemoveAt(index);
                values.RemoveAt(index);
            }
            Invalidate();
            return true;
        }

        /// <summary>
        /// Replaces the description of a series and keeps its values.
        /// </summary>
        public bool SerieModify(int index, cChartSerieInfo info)
        {
            lock (series)
            {
                if (index < 0 || index >= series.Count)
                {
                    return false;
                }
                series[index] = info;
            }
            Invalidate();
            return true;
        }

        public void SerieClearAll()
        {
            lock (series)
            {
                series.Clear();
                values.Clear();
                isMaxTime = false;
            }
            Invalidate();
        }
        #endregion

        #region Values
        /// <summary>
        /// Appends values to a series. False for a wrong index, a stopped chart, or when the series
        /// would hold more than MaxPoints values (IsMaxTime then turns true).
        /// </summary>
        public bool ValueAdd(int index, List<double> newValues)
        {
            lock (series)
            {
                if (index < 0 || index >= series.Count || state == eChartState.STATE_STOPPED)
                {
                    return false;
                }
                if (values[index].Count + newValues.Count > MaxPoints)
                {
                    isMaxTime = true;
                    return false;
                }
                values[index].AddRange(newValues);
                return true;
            }
        }

        public void ValueClearAll()
        {
            lock (series)
            {
                foreach (List<double> list in values)
                {
                    list.Clear();
                }
                isMaxTime = false;
            }
            Invalidate();
        }
        #endregion

        #region State
        public void State(eChartState newState)
        {
            if (state != eChartState.STATE_PAUSED)
            {
                lock (series) { pausedEnd = End(); }
            }
            state = newState;
            timer.Enabled = (state == eChartState.STATE_RUNNING);
            Invalidate();
        }

        public eChartState GetState { get { return state; } }

        public void RefreshChart()
        {
            Invalidate();
        }
        #endregion

        #region public properties
        public bool IsMaxTime { get { return isMaxTime; } }
        public TimeSpan Duration { get { return duration; } set { duration = value; Invalidate(); } }
        public eDisplayMode DisplayMode { get { return displayMode; } set { displayMode = value; Invalidate(); } }
        #endregion

        #region Drawing
        /// <summary>
        /// First and last index of the values of series s between t0 and t1 seconds.
        /// </summary>
        private bool VisibleRange(int s, double t0, double t1, out int first, out int last)
        {
            double period = series[s].Period;
            first = 0;
            last = -1;
            if (!(period > 0) || double.IsInfinity(period))
            {
                return false;
            }
            first = (int)Math.Max(0, Math.Floor(t0 / period));
            last = (int)Math.Min(values[s].Count - 1, Math.Ceiling(t1 / period));
            return first <= last;
        }

        /// <summary>
        /// Time of the latest value of all the series, in seconds.
        /// </summary>
        private double End()
        {
            double end = 0;
            for (int s = 0; s < series.Count; s++)
            {
                if (series[s].Period > 0 && !double.IsInfinity(series[s].Period))
                {
                    end = Math.Max(end, (values[s].Count - 1) * series[s].Period);
                }
            }
            return end;
        }

        /// <summary>
        /// About a fifth of the range, rounded to 1, 2 or 5 times a power of ten.
        /// </summary>
        private static double Step(double range)
        {
            double step = Math.Pow(10, Math.Floor(Math.Log10(range / 5)));
            double ratio = range / 5 / step;
            return step * (ratio >= 5 ? 5 : ratio >= 2 ? 2 : 1);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            Rectangle plot = new Rectangle(60, 10, Width - 70, Height - 40);
            if (plot.Width < 20 || plot.Height < 20)
            {
                return;
            }
            lock (series)
            {
                // Time window: the last Duration (or all the values) up to the latest value, or up
                // to the latest value at the pause.
                double end = (state == eChartState.STATE_PAUSED ? pausedEnd : End());
                double t1 = Math.Max(end, displayMode == eDisplayMode.DISPLAY_ALL ? 1 : duration.TotalSeconds);
                double t0 = (displayMode == eDisplayMode.DISPLAY_ALL ? 0 : t1 - duration.TotalSeconds);
                if (t1 <= t0)
                {
                    t0 = t1 - 1;
                }

                double min = double.MaxValue, max = double.MinValue;
                int first, last;
                for (int s = 0; s < series.Count; s++)
                {
                    if (VisibleRange(s, t0, t1, out first, out last))
                    {
                        for (int i = first; i <= last; i++)
                        {
                            if (!double.IsNaN(values[s][i]) && !double.IsInfinity(values[s][i]))
                            {
                                min = Math.Min(min, values[s][i]);
                                max = Math.Max(max, values[s][i]);
                            }
                        }
                    }
                }
                if (min > max)
                {
                    min = 0;
                    max = 1;
                }
                double margin = (max > min ? (max - min) * 0.05 : Math.Abs(max) * 0.05 + 1);
                min -= margin;
                max += margin;

                // Grid and labels.
                using (Pen gridPen = new Pen(Color.Gainsboro))
                using (Brush textBrush = new SolidBrush(ForeColor))
                {
                    // The counters bound the loops where k * step is too large for k++ to change it.
                    double step = Step(max - min);
                    double k = Math.Ceiling(min / step);
                    for (int n = 0; n < 20 && k * step <= max; n++, k++)
                    {
                        float y = (float)(plot.Bottom - (k * step - min) / (max - min) * plot.Height);
                        g.DrawLine(gridPen, plot.Left, y, plot.Right, y);
                        string text = (k * step).ToString("G6");
                        SizeF size = g.MeasureString(text, Font);
                        g.DrawString(text, Font, textBrush, plot.Left - size.Width - 2, y - size.Height / 2);
                    }
                    step = Step(t1 - t0);
                    k = Math.Ceiling(t0 / step);
                    for (int n = 0; n < 20 && k * step <= t1; n++, k++)
                    {
                        float x = (float)(plot.Left + (k * step - t0) / (t1 - t0) * plot.Width);
                        g.DrawLine(gridPen, x, plot.Top, x, plot.Bottom);
                        string text = (step < 1 ? (k * step).ToString("0.###") + " s" : TimeSpan.FromSeconds(Math.Round(k * step)).ToString());
                        SizeF size = g.MeasureString(text, Font);
                        g.DrawString(text, Font, textBrush, x - size.Width / 2, plot.Bottom + 4);
                    }
                    g.DrawRectangle(Pens.Black, plot);

                    // One line per series, broken at invalid values, with at most a value per pixel.
                    g.SetClip(plot);
                    for (int s = 0; s < series.Count; s++)
                    {
                        if (!VisibleRange(s, t0, t1, out first, out last))
                        {
                            continue;
                        }
                        int stride = Math.Max(1, (last - first) / plot.Width);
                        List<PointF> points = new List<PointF>();
                        using (Pen pen = new Pen(colors[s % colors.Length]))
                        {
                            for (int i = first; i <= last + stride; i += stride)
                            {
                                double v = (i <= last ? values[s][i] : double.NaN);
                                if (double.IsNaN(v) || double.IsInfinity(v))
                                {
                                    if (points.Count > 1)
                                    {
                                        g.DrawLines(pen, points.ToArray());
                                    }
                                    else if (points.Count == 1)
                                    {
                                        g.DrawRectangle(pen, points[0].X - 1, points[0].Y - 1, 2, 2);
                                    }
                                    points.Clear();
                                    continue;
                                }
                                points.Add(new PointF((float)(plot.Left + (i * series[s].Period - t0) / (t1 - t0) * plot.Width),
                                    (float)(plot.Bottom - (v - min) / (max - min) * plot.Height)));
                            }
                        }
                    }

                    // Legend: serial number, channel and unit of each series.
                    float lineHeight = Font.Height + 2;
                    for (int s = 0; s < series.Count; s++)
                    {
                        float y = plot.Top + 4 + s * lineHeight;
                        string text = series[s].Name + " - " + series[s].Channel_Number.ToString("00") + (string.IsNullOrEmpty(series[s].Unit) ? "" : " (" + series[s].Unit + ")");
                        SizeF size = g.MeasureString(text, Font);
                        g.FillRectangle(Brushes.White, plot.Left + 4, y, size.Width + 20, lineHeight);
                        using (Brush brush = new SolidBrush(colors[s % colors.Length]))
                        {
                            g.FillRectangle(brush, plot.Left + 6, y + lineHeight / 2 - 2, 12, 4);
                        }
                        g.DrawString(text, Font, textBrush, plot.Left + 20, y + 1);
                    }
                    g.ResetClip();
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Values a series may hold; the store is full past it.
        /// </summary>
        internal int MaxPoints = 1000000;

        private List<cChartSerieInfo> series = new List<cChartSerieInfo>();
        private List<List<double>> values = new List<List<double>>();
        private eChartState state = eChartState.STATE_STOPPED;
        private eDisplayMode displayMode = eDisplayMode.DISPLAY_SCROLL;
        private TimeSpan duration = TimeSpan.FromMinutes(1);
        private bool isMaxTime;
        private double pausedEnd;
        private Timer timer = new Timer();
    }
}
