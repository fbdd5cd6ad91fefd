/*
 * Edits three calibration coefficients (a, b and c) for one DUT, which live in PLC float registers
 * named by tags. Before ReadFromPlc or WriteToPlc, callers must call SetChamber and use SetTag for
 * all three keys. The register lookups index TagDictionary directly, so a missing key throws
 * KeyNotFoundException. ReadFromPlc copies the three register values into the text boxes.
 * WriteToPlc parses all three boxes first and writes only when every parse succeeds.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Fenmelin.UI
{
	/// <summary>
	/// Typically bound to a PLC
	/// </summary>
	public class ThermocoupleCalibration : UserControl
	{

		public Dictionary<string, string> TagDictionary = new Dictionary<string, string>();
		private Chamber _chamber;
		/// <summary>
		/// SetTag accepts only these keys, so other entries reach TagDictionary only by writing it
		/// directly.
		/// </summary>
		HashSet<string> validKeys = new HashSet<string>() { "a", "b", "c" }; //Represents the keys used to retrieve data from the dictionary above

		private System.ComponentModel.IContainer components;
		private TextBox textBoxA;
		private Label labelA;
		private Label labelB;
		private TextBox textBoxB;
		private Label labelC;
		private TextBox textBoxC;
		private GroupBox groupBoxDut;

		//TagDictionary should have the following entries before use:
		//TagDictionary["a"] = AB tag name for a-register
		//TagDictionary["b"] = AB tag name for b-register
		//TagDictionary["c"] = AB tag name for c-register

		public ThermocoupleCalibration()
		{
			InitializeComponent();
		}
		
		public void SetChamber(Chamber chamber)
		{
			_chamber = chamber;
		}

		/// <summary>
		/// Set the Dut number which will be the name of the GroupBox
		/// </summary>
		/// <param name="dut"></param>
		public void SetDutNumber(int dut)
		{
			// For example, dut 3 titles the box "DUT 3", replacing the "groupBox1" placeholder.
			groupBoxDut.Text = string.Format("DUT {0}", dut);
		}

		public void SetTag(string key, string value)
		{
			if(validKeys.Contains(key))
			{
				TagDictionary[key] = value;
			}
			else
			{
				// A rejected key only shows a message; TagDictionary is left unchanged.
				MessageBox.Show("Bad Key");
			}
		}

		/// <summary>
		/// Read from Studio 5000 Controller
		/// </summary>
		public void ReadFromPlc()
		{
			// _chamber stays null until SetChamber is called, so that call must come first.
			textBoxA.Text = _chamber.AbRegisters.getFloatRegister(TagDictionary["a"]).read(0f).ToString();
			textBoxB.Text = _chamber.AbRegisters.getFloatRegister(TagDictionary["b"]).read(0f).ToString();
			textBoxC.Text = _chamber.AbRegisters.getFloatRegister(TagDictionary["c"]).read(0f).ToString();
		}

		/// <summary>
		///  Write to Studio 5000 Controller
		/// </summary>
		public void WriteToPlc()
		{
			float a = 0;
			float b = 0;
			float c = 0;
			// All three values are parsed before any write, so one bad box leaves every register
			// unchanged.
			try
			{
				// float.Parse uses the current culture, so the decimal separator follows the
				// machine's settings.
				a = float.Parse(textBoxA.Text);
				b = float.Parse(textBoxB.Text);
				c = float.Parse(textBoxC.Text);
			}
			catch (Exception e)
			{
				FenmelinException a1 = new FenmelinException(e);
				MessageBox.Show("Error parsing calibration values: " + e.ToString());
				return;
			}
				_chamber.AbRegisters.getFloatRegister(TagDictionary["a"]).write(a);
				_chamber.AbRegisters.getFloatRegister(TagDictionary["b"]).write(b);
				_chamber.AbRegisters.getFloatRegister(TagDictionary["c"]).write(c);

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
		/// Lays out three label and text box pairs in a single group box; SetDutNumber later sets
		/// its title.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBoxA = new TextBox();
			this.labelA = new Label();
			this.labelB = new Label();
			this.textBoxB = new TextBox();
			this.labelC = new Label();
			this.textBoxC = new TextBox();
			this.groupBoxDut = new GroupBox();
			this.groupBoxDut.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBoxA
			// 
			this.textBoxA.Font = new Font("Rockwell", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.textBoxA.Location = new Point(28, 19);
			this.textBoxA.Name = "textBoxA";
			this.textBoxA.Size = new Size(82, 23);
			this.textBoxA.TabIndex = 0;
			// 
			// labelA
			// 
			this.labelA.AutoSize = true;
			this.labelA.Font = new Font("Rockwell", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.labelA.Location = new Point(9, 22);
			this.labelA.Name = "labelA";
			this.labelA.Size = new Size(15, 16);
			this.labelA.TabIndex = 1;
			this.labelA.Text = "a";
			// 
			// labelB
			// 
			this.labelB.AutoSize = true;
			this.labelB.Font = new Font("Rockwell", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.labelB.Location = new Point(116, 22);
			this.labelB.Name = "labelB";
			this.labelB.Size = new Size(16, 16);
			this.labelB.TabIndex = 2;
			this.labelB.Text = "b";
			// 
			// textBoxB
			// 
			this.textBoxB.Font = new Font("Rockwell", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.textBoxB.Location = new Point(138, 19);
			this.textBoxB.Name = "textBoxB";
			this.textBoxB.Size = new Size(82, 23);
			this.textBoxB.TabIndex = 3;
			// 
			// labelC
			// 
			this.labelC.AutoSize = true;
			this.labelC.Font = new Font("Rockwell", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.labelC.Location = new Point(226, 22);
			this.labelC.Name = "labelC";
			this.labelC.Size = new Size(15, 16);
			this.labelC.TabIndex = 4;
			this.labelC.Text = "c";
			// 
			// textBoxC
			// 
			this.textBoxC.Font = new Font("Rockwell", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.textBoxC.Location = new Point(247, 19);
			this.textBoxC.Name = "textBoxC";
			this.textBoxC.Size = new Size(82, 23);
			this.textBoxC.TabIndex = 5;
			// 
			// groupBoxDut
			// 
			this.groupBoxDut.Controls.Add(this.textBoxC);
			this.groupBoxDut.Controls.Add(this.textBoxA);
			this.groupBoxDut.Controls.Add(this.labelC);
			this.groupBoxDut.Controls.Add(this.labelA);
			this.groupBoxDut.Controls.Add(this.textBoxB);
			this.groupBoxDut.Controls.Add(this.labelB);
			this.groupBoxDut.Font = new Font("Rockwell", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.groupBoxDut.Location = new Point(3, 3);
			this.groupBoxDut.Name = "groupBoxDut";
			this.groupBoxDut.Size = new Size(337, 47);
			this.groupBoxDut.TabIndex = 6;
			this.groupBoxDut.TabStop = false;
			this.groupBoxDut.Text = "groupBox1";
			// 
			// ThermocoupleCalibration
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.groupBoxDut);
			this.Name = "ThermocoupleCalibration";
			this.Size = new Size(344, 55);
			this.groupBoxDut.ResumeLayout(false);
			this.groupBoxDut.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
