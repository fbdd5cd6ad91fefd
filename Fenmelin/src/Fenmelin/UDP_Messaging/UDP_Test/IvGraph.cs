/*
 * Shows one or more IV sweeps in a resizable window. Each list of measurement points becomes two
 * curves against voltage: inverted current, and power as inverted current times voltage. They are
 * drawn in a ZedGraph control kept at the size of the client area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;
using SolreNix.SystemB.Communication.Data;

namespace Fenmelin.UDP_Messaging.UDP_Test
{
	public class IvGraph : Form
	{
		public ZedGraphControl Graph;
		private System.ComponentModel.IContainer components;

		public IvGraph(IEnumerable<List<MeasurementPoint>> data)
		{
			// Graph exists before InitializeComponent, whose autoscaling can already raise
			// SizeChanged; it is sized here once, and later sizes come from SizeChanged.
			Graph = new ZedGraphControl();
			InitializeComponent();
			resize();
			// Sweeps are numbered from 1. Current uses GetColor(k) and power uses GetColor(k + 5),
			// so sweep 1 is red and dark turquoise. Power curves from sweep 5 on are black, as are
			// current curves from sweep 10 on.
			int k = 0;
			foreach (var list in data)
			{
				double[] voltages = new double[list.Count];
				double[] currents = new double[list.Count];
				double[] powers = new double[list.Count];
				int i = 0;
				foreach (var point in list)
				{
					voltages[i] = point.Voltage;
					// Both signs are flipped: a point at 0.5 V and -2 A plots current 2 and power
					// 1.
					currents[i] = -1 * point.Current ;
					powers[i] = -1 * point.Voltage * point.Current;
					i++;
				}

				PointPairList curVals = new PointPairList(voltages, currents);
				PointPairList powVals = new PointPairList(voltages, powers);
				Graph.GraphPane.AddCurve(string.Format("Measurement {0} Current", ++k), curVals, GetColor(k));
				Graph.GraphPane.AddCurve(string.Format("Measurement {0} Power", k), powVals, GetColor(k + 5));
			}

			// Recomputes the axis ranges so the scales fit the curves just added.
			Graph.AxisChange();
			Controls.Add(Graph);
		}

		private void resize()
		{
			Graph.SetBounds(
				this.ClientRectangle.X, 
				this.ClientRectangle.Y,
				this.ClientRectangle.Width, 
				this.ClientRectangle.Height
			);
		}

		private void IvGraph_SizeChanged(object sender, EventArgs e)
		{
			resize();
		}

		/// <summary>
		/// Indexes 0 to 9 map to distinct colours and everything else is black; index 0 is never
		/// requested by the constructor.
		/// </summary>
		private static Color GetColor(int i)
		{
			switch(i)
			{
				case 0: return Color.Blue;
				case 1: return Color.Red;
				case 2: return Color.Green;
				case 3: return Color.Orange;
				case 4: return Color.DarkViolet;
				case 5: return Color.DeepPink;
				case 6: return Color.DarkTurquoise;
				case 7: return Color.DarkKhaki;
				case 8: return Color.Cyan;
				case 9: return Color.YellowGreen;
				default: return Color.Black;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets the initial 469x313 client area and hooks SizeChanged, which keeps the graph
		/// filling the window.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// IvGraph
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(469, 313);
			this.Name = "IvGraph";
			this.Text = "IvGraph";
			this.SizeChanged += new EventHandler(this.IvGraph_SizeChanged);
			this.ResumeLayout(false);
		}

	}
}
