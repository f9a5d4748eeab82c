// Stand-in for the .NET Framework charting library (System.Windows.Forms.DataVisualization): Mono
// ships the assembly, but its Chart throws NotImplementedException. A plain chart control with the
// members the Scanner Metrics report uses: it binds its series to a table, draws them as lines
// with their titles, saves the picture and prints it.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    [Flags]
    public enum LabelAutoFitStyles
    {
        None = 0,
        DecreaseFont = 2,
        LabelsAngleStep45 = 16
    }

    public enum SeriesChartType
    {
        Line = 3
    }

    public enum ChartValueType
    {
        Auto,
        Double,
        String = 11
    }

    public enum ChartImageFormat
    {
        Png,
        Bmp = 3
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;
    }

    public class Axis
    {
        public Grid MajorGrid { get; } = new Grid();
        public LabelAutoFitStyles LabelAutoFitStyle { get; set; }
        public string Title { get; set; } = string.Empty;
        public Font TitleFont { get; set; } = SystemFonts.DefaultFont;
    }

    public class ChartArea
    {
        public ChartArea(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Color BackColor { get; set; } = Color.White;
    }

    public class Title
    {
        public Title(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public Font Font { get; set; } = SystemFonts.DefaultFont;
    }

    public class DataPoint
    {
        public string AxisLabel { get; set; }
        public double[] YValues { get; set; }
    }

    public class Series
    {
        public Series(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public Color Color { get; set; } = Color.Blue;
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Line;
        public ChartValueType XValueType { get; set; }
        public ChartValueType YValueType { get; set; }
        public string XValueMember { get; set; }
        public string YValueMembers { get; set; }
        public string ChartArea { get; set; }
        public int BorderWidth { get; set; } = 1;
        public Collection<DataPoint> Points { get; } = new Collection<DataPoint>();
    }

    public class PrintingManager
    {
        private readonly Chart _chart;

        internal PrintingManager(Chart chart)
        {
            _chart = chart;
        }

        /// <summary>Prints the chart on one page, after the print dialog when asked for.</summary>
        public void Print(bool showPrintDialog)
        {
            using (var document = new PrintDocument())
            {
                document.PrintPage += (s, e) => _chart.Draw(e.Graphics, e.MarginBounds);
                if (showPrintDialog)
                {
                    using (var dialog = new PrintDialog { Document = document })
                    {
                        if (dialog.ShowDialog() != DialogResult.OK) return;
                    }
                }
                document.Print();
            }
        }
    }

    public class Chart : Control, ISupportInitialize
    {
        public Chart()
        {
            DoubleBuffered = true;
            Printing = new PrintingManager(this);
        }

        public Collection<ChartArea> ChartAreas { get; } = new Collection<ChartArea>();
        public Collection<Title> Titles { get; } = new Collection<Title>();
        public Collection<Series> Series { get; } = new Collection<Series>();
        public object DataSource { get; set; }
        public PrintingManager Printing { get; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>Makes one point of every series for each row of the data source.</summary>
        public void DataBind()
        {
            // Only a DataTable, read through its default view, or a sequence of DataRowView is
            // accepted here, and YValueMembers is used as one column name; the library's Chart
            // also binds other sources, such as a DataView or a list of objects, and splits
            // YValueMembers at commas.
            var rows = DataSource is DataTable table ? table.DefaultView.Cast<DataRowView>() : ((IEnumerable<DataRowView>)DataSource);
            foreach (var series in Series)
            {
                series.Points.Clear();
                foreach (var row in rows)
                {
                    series.Points.Add(new DataPoint
                    {
                        AxisLabel = Convert.ToString(row[series.XValueMember]),
                        YValues = new[] { Convert.ToDouble(row[series.YValueMembers]) }
                    });
                }
            }
            Invalidate();
        }

        public void SaveImage(Stream imageStream, ChartImageFormat format)
        {
            using (var bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(BackColor);
                    Draw(graphics, new Rectangle(Point.Empty, bitmap.Size));
                }
                bitmap.Save(imageStream, format == ChartImageFormat.Bmp ? ImageFormat.Bmp : ImageFormat.Png);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics, ClientRectangle);
        }

        /// <summary>The titles at the top, then each series as a line over its area, scaled to the largest value.</summary>
        internal void Draw(Graphics graphics, Rectangle bounds)
        {
            var top = bounds.Top + 5;
            foreach (var title in Titles.Where(t => !string.IsNullOrEmpty(t.Text)))
            {
                var size = graphics.MeasureString(title.Text, title.Font);
                graphics.DrawString(title.Text, title.Font, Brushes.Black, bounds.Left + (bounds.Width - size.Width) / 2, top);
                top += (int)size.Height + 2;
            }
            var plot = Rectangle.FromLTRB(bounds.Left + 60, top + 10, bounds.Right - 20, bounds.Bottom - 60);
            if (plot.Width <= 0 || plot.Height <= 0) return;
            var area = ChartAreas.FirstOrDefault();
            using (var back = new SolidBrush(area?.BackColor ?? Color.White))
                graphics.FillRectangle(back, plot);
            graphics.DrawRectangle(Pens.Black, plot);
            if (area != null)
            {
                graphics.DrawString(area.AxisX.Title, area.AxisX.TitleFont, Brushes.Black, plot.Left, plot.Bottom + 30);
                graphics.DrawString(area.AxisY.Title, area.AxisY.TitleFont, Brushes.Black, bounds.Left, plot.Top - 25);
            }

            // Every series is drawn as a line on one plot, with the first chart area's colours and
            // titles, scaled to its own largest value (at least 1); the library honours ChartType
            // and each series' ChartArea, scales the series of an area to a shared Y axis, and
            // draws grid lines unless MajorGrid is disabled.
            foreach (var series in Series.Where(s => s.Points.Count > 0))
            {
                var max = Math.Max(1, series.Points.Max(p => p.YValues[0]));
                var step = series.Points.Count > 1 ? (float)plot.Width / (series.Points.Count - 1) : 0;
                var points = series.Points.Select((p, i) => new PointF(plot.Left + i * step, plot.Bottom - (float)(p.YValues[0] / max * plot.Height))).ToArray();
                using (var pen = new Pen(series.Color, series.BorderWidth))
                {
                    if (points.Length > 1) graphics.DrawLines(pen, points);
                    else graphics.DrawEllipse(pen, points[0].X - 3, points[0].Y - 3, 6, 6);
                }
                for (var i = 0; i < points.Length; i++)
                {
                    graphics.DrawString(series.Points[i].AxisLabel, Font, Brushes.Black, points[i].X - 15, plot.Bottom + 5);
                }
                graphics.DrawString(max.ToString(), Font, Brushes.Black, bounds.Left + 5, plot.Top);
            }
        }
    }
}
