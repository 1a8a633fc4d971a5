/*
 * Turns a control into a small tone sequencer: left clicks place dots, a middle click clears them,
 * and a right click sweeps a blue line across the width. The sweep beeps for each dot it passes,
 * with pitch rising as the dot sits higher. Each 100 ms beep runs on its own thread so the sweep
 * is not held up by it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

namespace Home.Editors
{
  public class Tone
  {
    public Tone(Control control)
    {
      c = control;
      c.Paint += new PaintEventHandler(panel1_Paint);
      c.MouseDown += new MouseEventHandler(panel1_MouseDown);
    }

    private void panel1_Paint(object sender, PaintEventArgs e)
    {
      points.ForEach(p => { e.Graphics.DrawRectangle(Pens.Black, p.X, p.Y, 2, 2); });
      // time is the sweep column; before any right click it is 0, so the line sits at the left
      // edge.
      e.Graphics.DrawLine(Pens.Blue, time, 0, time, c.Height);
    }

    private void panel1_MouseDown(object sender, MouseEventArgs e)
    {
      switch (e.Button)
      {
        case MouseButtons.Left:
          points.Add(new Point(e.X, e.Y));
          c.Refresh();
          break;
        case MouseButtons.Middle:
          points.Clear();
          c.Refresh();
          break;
        case MouseButtons.Right:
          for (int i = 0; i < c.Width; i++)
          {
            time = i;
            // Refresh repaints synchronously, so the line is drawn at each column while the loop
            // runs on the UI thread.
            c.Refresh();
            foreach (var p in from Point p in points where p.X == i select p)
            {
              // The y flip makes the bottom low: with height 200, a dot at Y=199 gives 0 and one
              // at Y=0 gives 199.
              Play(c.Height - (p.Y + 1), c.Height);
            }
          }
          break;
      }
    }

    int time;

    static void Play(double x, int limit)
    {
      const double min = 74.0, max = 2047.0;
      // Maps 0..limit linearly onto 74..2047 Hz; with limit 200 and x 100 this gives 1060.5,
      // passed on as 1060.
      double freq = (min + ((max - min) * x / limit));
      new Thread(new ParameterizedThreadStart(Beep)).Start((int)freq);
    }

    static void Beep(object data)
    {
      Console.Beep((int)data, 100);
    }

    Control c;
    List<Point> points = new List<Point>();
  }
}
