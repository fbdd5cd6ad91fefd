/*
 * Moves fan PID terms and weightings between a PLC and a grid of text boxes, with no other state
 * kept in between. The constructor resolves 3 PID registers and 27 float registers by name once,
 * and both button handlers then work on those same objects. The read handler fills each box
 * through setTextBox, with PID terms as integers and weightings as floats. The write handler first
 * checks that every box parses, then writes each box back through writePidParam or writeFloat in
 * the same zone and row order. Both paths rely on one fixed pairing of register field and box, so
 * adding a register means changing the fields, the constructor and both handlers together.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Fenmelin
{
	/// <summary>
	/// Operator dialog for the fan PID terms and thermocouple weightings of the left side, right
	/// side and exhaust zones. The boxes start empty until the PLC values are read into them.
	/// </summary>
	public class PidTuner : Form
	{
		// Incoming references
		AbPid LsFansPid;
		/// <summary>
		/// Each of the three PID registers holds the KC, Ti and TD terms of one zone, addressed by
		/// name in both handlers.
		/// </summary>
		AbPid RsFansPid;
		AbPid ExFansPid;

		/// <summary>
		/// There are nine weightings per zone, one for each box of the same zone and row: DUT1 to
		/// DUT6, In, Ex and EC.
		/// </summary>
		AbFloat LsDut1PidWeight;
		AbFloat LsDut2PidWeight;
		AbFloat LsDut3PidWeight;
		AbFloat LsDut4PidWeight;
		AbFloat LsDut5PidWeight;
		AbFloat LsDut6PidWeight;
		AbFloat LsInPidWeight;
		AbFloat LsExPidWeight;
		AbFloat LsECPidWeight;

		AbFloat RsDut1PidWeight;
		AbFloat RsDut2PidWeight;
		AbFloat RsDut3PidWeight;
		AbFloat RsDut4PidWeight;
		AbFloat RsDut5PidWeight;
		AbFloat RsDut6PidWeight;
		AbFloat RsInPidWeight;
		AbFloat RsExPidWeight;
		AbFloat RsECPidWeight;

		/// <summary>
		/// In ExExPidWeight and textBoxExEx, the first Ex is the exhaust zone and the second is the
		/// Ex row.
		/// </summary>
		AbFloat ExDut1PidWeight;
		AbFloat ExDut2PidWeight;
		AbFloat ExDut3PidWeight;
		AbFloat ExDut4PidWeight;
		AbFloat ExDut5PidWeight;
		AbFloat ExDut6PidWeight;
		AbFloat ExInPidWeight;
		AbFloat ExExPidWeight;
		AbFloat ExECPidWeight;

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxKcLs;
		private System.Windows.Forms.TextBox textBoxTdLs;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textBoxTiLs;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button buttonDownloadTuningParameters;
		/// <summary>
		/// This button carries the caption "Download to PLC" and runs the write path, while
		/// buttonDownloadTuningParameters reads, so the names run opposite to the captions.
		/// </summary>
		private System.Windows.Forms.Button buttonUploadTuningParameters;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox textBoxTiRs;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxTdRs;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBoxKcRs;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textBoxTiEx;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox textBoxTdEx;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox textBoxKcEx;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		/// <summary>
		/// Weighting boxes are named textBox plus zone (Ls, Rs or Ex) plus row, and that is the
		/// same zone and row as the register field they pair with.
		/// </summary>
		private System.Windows.Forms.TextBox textBoxLsDut1;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.TextBox textBoxRsDut1;
		private System.Windows.Forms.TextBox textBoxExDut1;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label label37;
		private System.Windows.Forms.TextBox textBoxLsEx;
		private System.Windows.Forms.Label label38;
		private System.Windows.Forms.TextBox textBoxRsEx;
		private System.Windows.Forms.TextBox textBoxExEx;
		private System.Windows.Forms.Label label39;
		private System.Windows.Forms.Label label34;
		private System.Windows.Forms.TextBox textBoxLsIn;
		private System.Windows.Forms.Label label35;
		private System.Windows.Forms.TextBox textBoxRsIn;
		private System.Windows.Forms.TextBox textBoxExIn;
		private System.Windows.Forms.Label label36;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.TextBox textBoxLsDut6;
		private System.Windows.Forms.Label label32;
		private System.Windows.Forms.TextBox textBoxRsDut6;
		private System.Windows.Forms.TextBox textBoxExDut6;
		private System.Windows.Forms.Label label33;
		private System.Windows.Forms.Label label28;
		private System.Windows.Forms.TextBox textBoxLsDut5;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.TextBox textBoxRsDut5;
		private System.Windows.Forms.TextBox textBoxExDut5;
		private System.Windows.Forms.Label label30;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.TextBox textBoxLsDut4;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.TextBox textBoxRsDut4;
		private System.Windows.Forms.TextBox textBoxExDut4;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.TextBox textBoxLsDut3;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.TextBox textBoxRsDut3;
		private System.Windows.Forms.TextBox textBoxExDut3;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox textBoxLsDut2;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox textBoxRsDut2;
		private System.Windows.Forms.TextBox textBoxExDut2;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label42;
		private System.Windows.Forms.TextBox textBoxLsEC;
		private System.Windows.Forms.Label label41;
		private System.Windows.Forms.TextBox textBoxRsEC;
		private System.Windows.Forms.TextBox textBoxExEC;
		private System.Windows.Forms.Label label40;

		/// <summary>
		/// Every register is looked up by name once, here, and reused by both buttons. Each name
		/// must exist in the register directory under exactly this spelling, and a PID register and
		/// a float register are fetched through different getters.
		/// </summary>
		public PidTuner(PlcRegisterDirectory registers)
		{
			// This creates every box and wires the three Click handlers before the register fields
			// are set, but no click can be handled until the constructor has returned and the form
			// is shown.
			InitializeComponent();

			LsFansPid = registers.getPidRegister("LS_FANS_PID");
			RsFansPid = registers.getPidRegister("RS_FANS_PID");
			ExFansPid = registers.getPidRegister("EX_FANS_PID");

			// Weighting names follow ZONE_ROW_PID_WEIGHT, with zone LS, RS or EX and row DUT1 to
			// DUT6, IN, EX or EC.
			LsDut1PidWeight = registers.getFloatRegister("LS_DUT1_PID_WEIGHT");
			LsDut2PidWeight = registers.getFloatRegister("LS_DUT2_PID_WEIGHT");
			LsDut3PidWeight = registers.getFloatRegister("LS_DUT3_PID_WEIGHT");
			LsDut4PidWeight = registers.getFloatRegister("LS_DUT4_PID_WEIGHT");
			LsDut5PidWeight = registers.getFloatRegister("LS_DUT5_PID_WEIGHT");
			LsDut6PidWeight = registers.getFloatRegister("LS_DUT6_PID_WEIGHT");
			LsInPidWeight = registers.getFloatRegister("LS_IN_PID_WEIGHT");
			LsExPidWeight = registers.getFloatRegister("LS_EX_PID_WEIGHT");
			LsECPidWeight = registers.getFloatRegister("LS_EC_PID_WEIGHT");

			RsDut1PidWeight = registers.getFloatRegister("RS_DUT1_PID_WEIGHT");
			RsDut2PidWeight = registers.getFloatRegister("RS_DUT2_PID_WEIGHT");
			RsDut3PidWeight = registers.getFloatRegister("RS_DUT3_PID_WEIGHT");
			RsDut4PidWeight = registers.getFloatRegister("RS_DUT4_PID_WEIGHT");
			RsDut5PidWeight = registers.getFloatRegister("RS_DUT5_PID_WEIGHT");
			RsDut6PidWeight = registers.getFloatRegister("RS_DUT6_PID_WEIGHT");
			RsInPidWeight = registers.getFloatRegister("RS_IN_PID_WEIGHT");
			RsExPidWeight = registers.getFloatRegister("RS_EX_PID_WEIGHT");
			RsECPidWeight = registers.getFloatRegister("RS_EC_PID_WEIGHT");

			ExDut1PidWeight = registers.getFloatRegister("EX_DUT1_PID_WEIGHT");
			ExDut2PidWeight = registers.getFloatRegister("EX_DUT2_PID_WEIGHT");
			ExDut3PidWeight = registers.getFloatRegister("EX_DUT3_PID_WEIGHT");
			ExDut4PidWeight = registers.getFloatRegister("EX_DUT4_PID_WEIGHT");
			ExDut5PidWeight = registers.getFloatRegister("EX_DUT5_PID_WEIGHT");
			ExDut6PidWeight = registers.getFloatRegister("EX_DUT6_PID_WEIGHT");
			ExInPidWeight = registers.getFloatRegister("EX_IN_PID_WEIGHT");
			ExExPidWeight = registers.getFloatRegister("EX_EX_PID_WEIGHT");
			ExECPidWeight = registers.getFloatRegister("EX_EC_PID_WEIGHT");
		}

		/// <summary>
		/// Despite its name, this handler is wired to the button labelled "Upload from PLC". It
		/// only reads from the PLC and fills the boxes; nothing is written.
		/// </summary>
		void buttonDownloadTuningParameters_Click(object sender, System.EventArgs e)
		{
			// The wait cursor is shown because every read below goes to the PLC one register at a
			// time.
			Cursor = Cursors.WaitCursor;

			// Reads go left side, right side, then exhaust, each as KC, Ti, TD, which is the order
			// the write handler uses. An int such as 12 is shown as "12", which the write check
			// accepts unchanged.
			setTextBox(LsFansPid.readInt("KC", 0), textBoxKcLs);
			setTextBox(LsFansPid.readInt("Ti", 0), textBoxTiLs);
			setTextBox(LsFansPid.readInt("TD", 0), textBoxTdLs);

			setTextBox(RsFansPid.readInt("KC", 0), textBoxKcRs);
			setTextBox(RsFansPid.readInt("Ti", 0), textBoxTiRs);
			setTextBox(RsFansPid.readInt("TD", 0), textBoxTdRs);

			setTextBox(ExFansPid.readInt("KC", 0), textBoxKcEx);
			setTextBox(ExFansPid.readInt("Ti", 0), textBoxTiEx);
			setTextBox(ExFansPid.readInt("TD", 0), textBoxTdEx);

			// The weightings are floats, while the PID terms above are read as integers. A PID box
			// can therefore only hold whole numbers if it is to survive a write back.
			setTextBox(LsDut1PidWeight.read(0f), textBoxLsDut1);
			// Weightings are read zone by zone in row order DUT1 to DUT6, In, Ex, EC, which
			// matches the tab order of each column.
			setTextBox(LsDut2PidWeight.read(0f), textBoxLsDut2);
			setTextBox(LsDut3PidWeight.read(0f), textBoxLsDut3);
			setTextBox(LsDut4PidWeight.read(0f), textBoxLsDut4);
			setTextBox(LsDut5PidWeight.read(0f), textBoxLsDut5);
			setTextBox(LsDut6PidWeight.read(0f), textBoxLsDut6);
			setTextBox(LsInPidWeight.read(0f), textBoxLsIn);
			setTextBox(LsExPidWeight.read(0f), textBoxLsEx);
			setTextBox(LsECPidWeight.read(0f), textBoxLsEC);

			setTextBox(RsDut1PidWeight.read(0f), textBoxRsDut1);
			setTextBox(RsDut2PidWeight.read(0f), textBoxRsDut2);
			setTextBox(RsDut3PidWeight.read(0f), textBoxRsDut3);
			setTextBox(RsDut4PidWeight.read(0f), textBoxRsDut4);
			setTextBox(RsDut5PidWeight.read(0f), textBoxRsDut5);
			setTextBox(RsDut6PidWeight.read(0f), textBoxRsDut6);
			setTextBox(RsInPidWeight.read(0f), textBoxRsIn);
			setTextBox(RsExPidWeight.read(0f), textBoxRsEx);
			setTextBox(RsECPidWeight.read(0f), textBoxRsEC);

			setTextBox(ExDut1PidWeight.read(0f), textBoxExDut1);
			setTextBox(ExDut2PidWeight.read(0f), textBoxExDut2);
			setTextBox(ExDut3PidWeight.read(0f), textBoxExDut3);
			setTextBox(ExDut4PidWeight.read(0f), textBoxExDut4);
			setTextBox(ExDut5PidWeight.read(0f), textBoxExDut5);
			setTextBox(ExDut6PidWeight.read(0f), textBoxExDut6);
			setTextBox(ExInPidWeight.read(0f), textBoxExIn);
			setTextBox(ExExPidWeight.read(0f), textBoxExEx);
			setTextBox(ExECPidWeight.read(0f), textBoxExEC);

			// This is reached only after all 36 reads, 9 PID terms and 27 weightings, have
			// returned.
			Cursor = Cursors.Default;
		}

		// Converts a value to a string and
		// sets it as the text on a text box
		void setTextBox(object value, TextBox box)
		{
			// The parameter takes object so that one helper serves both ints and floats. Each
			// boxed value formats itself under the current culture, so 0.25f shows as "0.25" where
			// the decimal separator is a dot and as "0,25" where it is a comma.
			box.Text = value.ToString();
		}

		/// <summary>
		/// The parameter must be KC, Ti or TD, the same names the read handler uses, or the box
		/// would be written to a term it was not filled from.
		/// </summary>
		void writePidParam(AbPid register, string parameter, TextBox box)
		{
			// int.Parse takes a whole number in the current culture; the upload checks every box
			// first, so an entry such as 1.5 or an empty box stops it before any write.
			register.writeInt(parameter, int.Parse(box.Text));
		}

		/// <summary>
		/// Unlike writePidParam this takes no parameter name, because each weighting is a register
		/// of its own.
		/// </summary>
		void writeFloat(AbFloat register, TextBox box)
		{
			// float.Parse follows the current culture, which matches the text that setTextBox
			// produced from float.ToString on the same machine. A value typed with a different
			// decimal separator is refused by the upload's check or read differently.
			register.write(float.Parse(box.Text));
		}

		/// <summary>
		/// The form hides its control box, so this button is the on-screen way to close the dialog.
		/// </summary>
		void button1_Click(object sender, System.EventArgs e)
		{
			// Close ends the dialog without writing anything, so edits that were not sent with the
			// write button are lost.
			Close();
		}

		/// <summary>
		/// Writes run in the order shown, one register at a time. Every box is checked before
		/// anything is written, so a box that does not parse writes nothing.
		/// </summary>
		void buttonUploadTuningParameters_Click(object sender, System.EventArgs e)
		{
			// All stops at the first box that fails. For example, "1.5" in the left-side Kp box
			// fails and no later box is checked. int.TryParse and int.Parse use the same default
			// integer style and culture, so a box that passes here cannot make int.Parse throw in
			// writePidParam.
			if (!new[] { textBoxKcLs, textBoxTiLs, textBoxTdLs, textBoxKcRs, textBoxTiRs, textBoxTdRs,
				textBoxKcEx, textBoxTiEx, textBoxTdEx }.All(b => { int v; return int.TryParse(b.Text, out v); }))
			{
				// Text is the form caption, set to "PID Tuner" by the designer, and here it serves
				// as the message box title.
				MessageBox.Show("Each PID coefficient must be a whole number.", Text);
				// Returning here leaves the cursor as it was, because the wait cursor is only set
				// once both checks have passed.
				return;
			}
			// float.TryParse and float.Parse share the default Float plus AllowThousands style. So
			// in a culture whose group separator is a comma, "1,000" passes here and 1000 is
			// written.
			if (!new[] { textBoxLsDut1, textBoxLsDut2, textBoxLsDut3, textBoxLsDut4, textBoxLsDut5, textBoxLsDut6, textBoxLsIn, textBoxLsEx, textBoxLsEC,
				textBoxRsDut1, textBoxRsDut2, textBoxRsDut3, textBoxRsDut4, textBoxRsDut5, textBoxRsDut6, textBoxRsIn, textBoxRsEx, textBoxRsEC,
				textBoxExDut1, textBoxExDut2, textBoxExDut3, textBoxExDut4, textBoxExDut5, textBoxExDut6, textBoxExIn, textBoxExEx, textBoxExEC }.All(b => { float v; return float.TryParse(b.Text, out v); }))
			{
				MessageBox.Show("Each weighting must be a number.", Text);
				return;
			}

			// The wait cursor is set only after validation, so a rejected entry never shows it.
			Cursor = Cursors.WaitCursor;

			// The "Kp", "Ki" and "Kd" labels on the form sit beside the KC, Ti and TD boxes, so
			// those are the PLC parameter names each label maps to. The same three names and the
			// same box order are used when reading, and they must stay matched.
			writePidParam(LsFansPid, "KC", textBoxKcLs);
			writePidParam(LsFansPid, "Ti", textBoxTiLs);
			writePidParam(LsFansPid, "TD", textBoxTdLs);

			writePidParam(RsFansPid, "KC", textBoxKcRs);
			writePidParam(RsFansPid, "Ti", textBoxTiRs);
			writePidParam(RsFansPid, "TD", textBoxTdRs);

			writePidParam(ExFansPid, "KC", textBoxKcEx);
			writePidParam(ExFansPid, "Ti", textBoxTiEx);
			writePidParam(ExFansPid, "TD", textBoxTdEx);

			// Weightings are written after all nine PID terms, zone by zone in the same row order
			// as the read.
			writeFloat(LsDut1PidWeight, textBoxLsDut1);
			writeFloat(LsDut2PidWeight, textBoxLsDut2);
			writeFloat(LsDut3PidWeight, textBoxLsDut3);
			writeFloat(LsDut4PidWeight, textBoxLsDut4);
			writeFloat(LsDut5PidWeight, textBoxLsDut5);
			writeFloat(LsDut6PidWeight, textBoxLsDut6);
			writeFloat(LsInPidWeight, textBoxLsIn);
			writeFloat(LsExPidWeight, textBoxLsEx);
			writeFloat(LsECPidWeight, textBoxLsEC);

			writeFloat(RsDut1PidWeight, textBoxRsDut1);
			writeFloat(RsDut2PidWeight, textBoxRsDut2);
			writeFloat(RsDut3PidWeight, textBoxRsDut3);
			writeFloat(RsDut4PidWeight, textBoxRsDut4);
			writeFloat(RsDut5PidWeight, textBoxRsDut5);
			writeFloat(RsDut6PidWeight, textBoxRsDut6);
			writeFloat(RsInPidWeight, textBoxRsIn);
			writeFloat(RsExPidWeight, textBoxRsEx);
			writeFloat(RsECPidWeight, textBoxRsEC);

			writeFloat(ExDut1PidWeight, textBoxExDut1);
			writeFloat(ExDut2PidWeight, textBoxExDut2);
			writeFloat(ExDut3PidWeight, textBoxExDut3);
			writeFloat(ExDut4PidWeight, textBoxExDut4);
			writeFloat(ExDut5PidWeight, textBoxExDut5);
			writeFloat(ExDut6PidWeight, textBoxExDut6);
			writeFloat(ExInPidWeight, textBoxExIn);
			writeFloat(ExExPidWeight, textBoxExEx);
			writeFloat(ExECPidWeight, textBoxExEC);

			// Control.DefaultCursor is Cursors.Default unless a class overrides it, and this class
			// does not, so both handlers end on the same arrow.
			Cursor = DefaultCursor;
		}

		#region Dispose

		/// <summary>
		/// Disposes the designer components container before the base form releases its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// disposing is false on the finalizer path, where managed objects such as the
			// container must not be touched.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The base call comes last and releases the form's controls, including every text box.
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// This lays out two group boxes with three columns each: left side at x 52, right side at
		/// 138 and exhaust at 224. Tab indexes restart inside each group and run down one column
		/// before the next; for example, LsDut1 to LsEC take 0 to 8 and RsDut1 starts at 9.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxKcLs = new System.Windows.Forms.TextBox();
			this.textBoxTdLs = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxTiLs = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.buttonDownloadTuningParameters = new System.Windows.Forms.Button();
			this.buttonUploadTuningParameters = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.textBoxTiRs = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxTdRs = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.textBoxKcRs = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textBoxTiEx = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.textBoxTdEx = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.textBoxKcEx = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label42 = new System.Windows.Forms.Label();
			this.label37 = new System.Windows.Forms.Label();
			this.textBoxLsEC = new System.Windows.Forms.TextBox();
			this.label41 = new System.Windows.Forms.Label();
			this.textBoxLsEx = new System.Windows.Forms.TextBox();
			this.textBoxRsEC = new System.Windows.Forms.TextBox();
			this.label38 = new System.Windows.Forms.Label();
			this.textBoxExEC = new System.Windows.Forms.TextBox();
			this.textBoxRsEx = new System.Windows.Forms.TextBox();
			this.label40 = new System.Windows.Forms.Label();
			this.textBoxExEx = new System.Windows.Forms.TextBox();
			this.label39 = new System.Windows.Forms.Label();
			this.label34 = new System.Windows.Forms.Label();
			this.textBoxLsIn = new System.Windows.Forms.TextBox();
			this.label35 = new System.Windows.Forms.Label();
			this.textBoxRsIn = new System.Windows.Forms.TextBox();
			this.textBoxExIn = new System.Windows.Forms.TextBox();
			this.label36 = new System.Windows.Forms.Label();
			this.label31 = new System.Windows.Forms.Label();
			this.textBoxLsDut6 = new System.Windows.Forms.TextBox();
			this.label32 = new System.Windows.Forms.Label();
			this.textBoxRsDut6 = new System.Windows.Forms.TextBox();
			this.textBoxExDut6 = new System.Windows.Forms.TextBox();
			this.label33 = new System.Windows.Forms.Label();
			this.label28 = new System.Windows.Forms.Label();
			this.textBoxLsDut5 = new System.Windows.Forms.TextBox();
			this.label29 = new System.Windows.Forms.Label();
			this.textBoxRsDut5 = new System.Windows.Forms.TextBox();
			this.textBoxExDut5 = new System.Windows.Forms.TextBox();
			this.label30 = new System.Windows.Forms.Label();
			this.label25 = new System.Windows.Forms.Label();
			this.textBoxLsDut4 = new System.Windows.Forms.TextBox();
			this.label26 = new System.Windows.Forms.Label();
			this.textBoxRsDut4 = new System.Windows.Forms.TextBox();
			this.textBoxExDut4 = new System.Windows.Forms.TextBox();
			this.label27 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.textBoxLsDut3 = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.textBoxRsDut3 = new System.Windows.Forms.TextBox();
			this.textBoxExDut3 = new System.Windows.Forms.TextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.textBoxLsDut2 = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.textBoxRsDut2 = new System.Windows.Forms.TextBox();
			this.textBoxExDut2 = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.label24 = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.textBoxLsDut1 = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.textBoxRsDut1 = new System.Windows.Forms.TextBox();
			this.textBoxExDut1 = new System.Windows.Forms.TextBox();
			this.label16 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(26, 51);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(20, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Kp";
			// 
			// textBoxKcLs
			// 
			this.textBoxKcLs.Location = new System.Drawing.Point(52, 48);
			this.textBoxKcLs.Name = "textBoxKcLs";
			this.textBoxKcLs.Size = new System.Drawing.Size(38, 20);
			this.textBoxKcLs.TabIndex = 0;
			// 
			// textBoxTdLs
			// 
			this.textBoxTdLs.Location = new System.Drawing.Point(52, 100);
			this.textBoxTdLs.Name = "textBoxTdLs";
			this.textBoxTdLs.Size = new System.Drawing.Size(38, 20);
			this.textBoxTdLs.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(26, 103);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(20, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Kd";
			// 
			// textBoxTiLs
			// 
			this.textBoxTiLs.Location = new System.Drawing.Point(52, 74);
			this.textBoxTiLs.Name = "textBoxTiLs";
			this.textBoxTiLs.Size = new System.Drawing.Size(38, 20);
			this.textBoxTiLs.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(26, 77);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(16, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Ki";
			// 
			// buttonDownloadTuningParameters
			// 
			this.buttonDownloadTuningParameters.Location = new System.Drawing.Point(12, 461);
			this.buttonDownloadTuningParameters.Name = "buttonDownloadTuningParameters";
			this.buttonDownloadTuningParameters.Size = new System.Drawing.Size(111, 40);
			this.buttonDownloadTuningParameters.TabIndex = 0;
			this.buttonDownloadTuningParameters.Text = "Upload from PLC";
			this.buttonDownloadTuningParameters.UseVisualStyleBackColor = true;
			this.buttonDownloadTuningParameters.Click += new System.EventHandler(this.buttonDownloadTuningParameters_Click);
			// 
			// buttonUploadTuningParameters
			// 
			this.buttonUploadTuningParameters.Location = new System.Drawing.Point(131, 461);
			this.buttonUploadTuningParameters.Name = "buttonUploadTuningParameters";
			this.buttonUploadTuningParameters.Size = new System.Drawing.Size(109, 40);
			this.buttonUploadTuningParameters.TabIndex = 1;
			this.buttonUploadTuningParameters.Text = "Download to PLC";
			this.buttonUploadTuningParameters.UseVisualStyleBackColor = true;
			this.buttonUploadTuningParameters.Click += new System.EventHandler(this.buttonUploadTuningParameters_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(246, 461);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(56, 40);
			this.button1.TabIndex = 2;
			this.button1.Text = "Exit";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// textBoxTiRs
			// 
			this.textBoxTiRs.Location = new System.Drawing.Point(138, 74);
			this.textBoxTiRs.Name = "textBoxTiRs";
			this.textBoxTiRs.Size = new System.Drawing.Size(38, 20);
			this.textBoxTiRs.TabIndex = 4;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(112, 77);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(16, 13);
			this.label4.TabIndex = 13;
			this.label4.Text = "Ki";
			// 
			// textBoxTdRs
			// 
			this.textBoxTdRs.Location = new System.Drawing.Point(138, 100);
			this.textBoxTdRs.Name = "textBoxTdRs";
			this.textBoxTdRs.Size = new System.Drawing.Size(38, 20);
			this.textBoxTdRs.TabIndex = 5;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(112, 103);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(20, 13);
			this.label5.TabIndex = 11;
			this.label5.Text = "Kd";
			// 
			// textBoxKcRs
			// 
			this.textBoxKcRs.Location = new System.Drawing.Point(138, 48);
			this.textBoxKcRs.Name = "textBoxKcRs";
			this.textBoxKcRs.Size = new System.Drawing.Size(38, 20);
			this.textBoxKcRs.TabIndex = 3;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(112, 51);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(20, 13);
			this.label6.TabIndex = 9;
			this.label6.Text = "Kp";
			// 
			// textBoxTiEx
			// 
			this.textBoxTiEx.Location = new System.Drawing.Point(224, 74);
			this.textBoxTiEx.Name = "textBoxTiEx";
			this.textBoxTiEx.Size = new System.Drawing.Size(38, 20);
			this.textBoxTiEx.TabIndex = 7;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(198, 77);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(16, 13);
			this.label7.TabIndex = 19;
			this.label7.Text = "Ki";
			// 
			// textBoxTdEx
			// 
			this.textBoxTdEx.Location = new System.Drawing.Point(224, 100);
			this.textBoxTdEx.Name = "textBoxTdEx";
			this.textBoxTdEx.Size = new System.Drawing.Size(38, 20);
			this.textBoxTdEx.TabIndex = 8;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(198, 103);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(20, 13);
			this.label8.TabIndex = 17;
			this.label8.Text = "Kd";
			// 
			// textBoxKcEx
			// 
			this.textBoxKcEx.Location = new System.Drawing.Point(224, 48);
			this.textBoxKcEx.Name = "textBoxKcEx";
			this.textBoxKcEx.Size = new System.Drawing.Size(38, 20);
			this.textBoxKcEx.TabIndex = 6;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(198, 51);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(20, 13);
			this.label9.TabIndex = 15;
			this.label9.Text = "Kp";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(49, 29);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(49, 13);
			this.label10.TabIndex = 21;
			this.label10.Text = "Left Side";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(135, 29);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(56, 13);
			this.label11.TabIndex = 22;
			this.label11.Text = "Right Side";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(221, 29);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(45, 13);
			this.label12.TabIndex = 23;
			this.label12.Text = "Exhaust";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.textBoxTdEx);
			this.groupBox1.Controls.Add(this.label12);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.label11);
			this.groupBox1.Controls.Add(this.textBoxKcLs);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.textBoxTiEx);
			this.groupBox1.Controls.Add(this.textBoxTdLs);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.textBoxTiLs);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.textBoxKcEx);
			this.groupBox1.Controls.Add(this.textBoxKcRs);
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.textBoxTiRs);
			this.groupBox1.Controls.Add(this.textBoxTdRs);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Location = new System.Drawing.Point(12, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(290, 144);
			this.groupBox1.TabIndex = 24;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "PID Coefficients";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label42);
			this.groupBox2.Controls.Add(this.label37);
			this.groupBox2.Controls.Add(this.textBoxLsEC);
			this.groupBox2.Controls.Add(this.label41);
			this.groupBox2.Controls.Add(this.textBoxLsEx);
			this.groupBox2.Controls.Add(this.textBoxRsEC);
			this.groupBox2.Controls.Add(this.label38);
			this.groupBox2.Controls.Add(this.textBoxExEC);
			this.groupBox2.Controls.Add(this.textBoxRsEx);
			this.groupBox2.Controls.Add(this.label40);
			this.groupBox2.Controls.Add(this.textBoxExEx);
			this.groupBox2.Controls.Add(this.label39);
			this.groupBox2.Controls.Add(this.label34);
			this.groupBox2.Controls.Add(this.textBoxLsIn);
			this.groupBox2.Controls.Add(this.label35);
			this.groupBox2.Controls.Add(this.textBoxRsIn);
			this.groupBox2.Controls.Add(this.textBoxExIn);
			this.groupBox2.Controls.Add(this.label36);
			this.groupBox2.Controls.Add(this.label31);
			this.groupBox2.Controls.Add(this.textBoxLsDut6);
			this.groupBox2.Controls.Add(this.label32);
			this.groupBox2.Controls.Add(this.textBoxRsDut6);
			this.groupBox2.Controls.Add(this.textBoxExDut6);
			this.groupBox2.Controls.Add(this.label33);
			this.groupBox2.Controls.Add(this.label28);
			this.groupBox2.Controls.Add(this.textBoxLsDut5);
			this.groupBox2.Controls.Add(this.label29);
			this.groupBox2.Controls.Add(this.textBoxRsDut5);
			this.groupBox2.Controls.Add(this.textBoxExDut5);
			this.groupBox2.Controls.Add(this.label30);
			this.groupBox2.Controls.Add(this.label25);
			this.groupBox2.Controls.Add(this.textBoxLsDut4);
			this.groupBox2.Controls.Add(this.label26);
			this.groupBox2.Controls.Add(this.textBoxRsDut4);
			this.groupBox2.Controls.Add(this.textBoxExDut4);
			this.groupBox2.Controls.Add(this.label27);
			this.groupBox2.Controls.Add(this.label18);
			this.groupBox2.Controls.Add(this.textBoxLsDut3);
			this.groupBox2.Controls.Add(this.label19);
			this.groupBox2.Controls.Add(this.textBoxRsDut3);
			this.groupBox2.Controls.Add(this.textBoxExDut3);
			this.groupBox2.Controls.Add(this.label20);
			this.groupBox2.Controls.Add(this.label13);
			this.groupBox2.Controls.Add(this.textBoxLsDut2);
			this.groupBox2.Controls.Add(this.label14);
			this.groupBox2.Controls.Add(this.textBoxRsDut2);
			this.groupBox2.Controls.Add(this.textBoxExDut2);
			this.groupBox2.Controls.Add(this.label17);
			this.groupBox2.Controls.Add(this.label21);
			this.groupBox2.Controls.Add(this.label24);
			this.groupBox2.Controls.Add(this.label23);
			this.groupBox2.Controls.Add(this.label22);
			this.groupBox2.Controls.Add(this.textBoxLsDut1);
			this.groupBox2.Controls.Add(this.label15);
			this.groupBox2.Controls.Add(this.textBoxRsDut1);
			this.groupBox2.Controls.Add(this.textBoxExDut1);
			this.groupBox2.Controls.Add(this.label16);
			this.groupBox2.Location = new System.Drawing.Point(12, 162);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(290, 293);
			this.groupBox2.TabIndex = 25;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Thermocouple Weighting";
			// 
			// label42
			// 
			this.label42.AutoSize = true;
			this.label42.Location = new System.Drawing.Point(25, 258);
			this.label42.Name = "label42";
			this.label42.Size = new System.Drawing.Size(21, 13);
			this.label42.TabIndex = 61;
			this.label42.Text = "EC";
			// 
			// label37
			// 
			this.label37.AutoSize = true;
			this.label37.Location = new System.Drawing.Point(27, 232);
			this.label37.Name = "label37";
			this.label37.Size = new System.Drawing.Size(19, 13);
			this.label37.TabIndex = 61;
			this.label37.Text = "Ex";
			// 
			// textBoxLsEC
			// 
			this.textBoxLsEC.Location = new System.Drawing.Point(52, 255);
			this.textBoxLsEC.Name = "textBoxLsEC";
			this.textBoxLsEC.Size = new System.Drawing.Size(38, 20);
			this.textBoxLsEC.TabIndex = 8;
			// 
			// label41
			// 
			this.label41.AutoSize = true;
			this.label41.Location = new System.Drawing.Point(197, 258);
			this.label41.Name = "label41";
			this.label41.Size = new System.Drawing.Size(21, 13);
			this.label41.TabIndex = 65;
			this.label41.Text = "EC";
			// 
			// textBoxLsEx
			// 
			this.textBoxLsEx.Location = new System.Drawing.Point(52, 229);
			this.textBoxLsEx.Name = "textBoxLsEx";
			this.textBoxLsEx.Size = new System.Drawing.Size(38, 20);
			this.textBoxLsEx.TabIndex = 7;
			// 
			// textBoxRsEC
			// 
			this.textBoxRsEC.Location = new System.Drawing.Point(138, 255);
			this.textBoxRsEC.Name = "textBoxRsEC";
			this.textBoxRsEC.Size = new System.Drawing.Size(38, 20);
			this.textBoxRsEC.TabIndex = 17;
			// 
			// label38
			// 
			this.label38.AutoSize = true;
			this.label38.Location = new System.Drawing.Point(198, 232);
			this.label38.Name = "label38";
			this.label38.Size = new System.Drawing.Size(19, 13);
			this.label38.TabIndex = 65;
			this.label38.Text = "Ex";
			// 
			// textBoxExEC
			// 
			this.textBoxExEC.Location = new System.Drawing.Point(224, 255);
			this.textBoxExEC.Name = "textBoxExEC";
			this.textBoxExEC.Size = new System.Drawing.Size(38, 20);
			this.textBoxExEC.TabIndex = 26;
			// 
			// textBoxRsEx
			// 
			this.textBoxRsEx.Location = new System.Drawing.Point(138, 229);
			this.textBoxRsEx.Name = "textBoxRsEx";
			this.textBoxRsEx.Size = new System.Drawing.Size(38, 20);
			this.textBoxRsEx.TabIndex = 16;
			// 
			// label40
			// 
			this.label40.AutoSize = true;
			this.label40.Location = new System.Drawing.Point(111, 258);
			this.label40.Name = "label40";
			this.label40.Size = new System.Drawing.Size(21, 13);
			this.label40.TabIndex = 64;
			this.label40.Text = "EC";
			// 
			// textBoxExEx
			// 
			this.textBoxExEx.Location = new System.Drawing.Point(224, 229);
			this.textBoxExEx.Name = "textBoxExEx";
			this.textBoxExEx.Size = new System.Drawing.Size(38, 20);
			this.textBoxExEx.TabIndex = 25;
			// 
			// label39
			// 
			this.label39.AutoSize = true;
			this.label39.Location = new System.Drawing.Point(113, 232);
			this.label39.Name = "label39";
			this.label39.Size = new System.Drawing.Size(19, 13);
			this.label39.TabIndex = 64;
			this.label39.Text = "Ex";
			// 
			// label34
			// 
			this.label34.AutoSize = true;
			this.label34.Location = new System.Drawing.Point(30, 206);
			this.label34.Name = "label34";
			this.label34.Size = new System.Drawing.Size(16, 13);
			this.label34.TabIndex = 55;
			this.label34.Text = "In";
			// 
			// textBoxLsIn
			// 
			this.textBoxLsIn.Location = new System.Drawing.Point(52, 203);
			this.textBoxLsIn.Name = "textBoxLsIn";
			this.textBoxLsIn.Size = new System.Drawing.Size(38, 20);
			this.textBoxLsIn.TabIndex = 6;
			// 
			// label35
			// 
			this.label35.AutoSize = true;
			this.label35.Location = new System.Drawing.Point(202, 206);
			this.label35.Name = "label35";
			this.label35.Size = new System.Drawing.Size(16, 13);
			this.label35.TabIndex = 59;
			this.label35.Text = "In";
			// 
			// textBoxRsIn
			// 
			this.textBoxRsIn.Location = new System.Drawing.Point(138, 203);
			this.textBoxRsIn.Name = "textBoxRsIn";
			this.textBoxRsIn.Size = new System.Drawing.Size(38, 20);
			this.textBoxRsIn.TabIndex = 15;
			// 
			// textBoxExIn
			// 
			this.textBoxExIn.Location = new System.Drawing.Point(224, 203);
			this.textBoxExIn.Name = "textBoxExIn";
			this.textBoxExIn.Size = new System.Drawing.Size(38, 20);
			this.textBoxExIn.TabIndex = 24;
			// 
			// label36
			// 
			this.label36.AutoSize = true;
			this.label36.Location = new System.Drawing.Point(116, 206);
			this.label36.Name = "label36";
			this.label36.Size = new System.Drawing.Size(16, 13);
			this.label36.TabIndex = 58;
			this.label36.Text = "In";
			// 
			// label31
			// 
			this.label31.AutoSize = true;
			this.label31.Location = new System.Drawing.Point(10, 180);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(36, 13);
			this.label31.TabIndex = 49;
			this.label31.Text = "DUT6";
			// 
			// textBoxLsDut6
			// 
			this.textBoxLsDut6.Location = new System.Drawing.Point(52, 177);
			this.textBoxLsDut6.Name = "textBoxLsDut6";
			this.textBoxLsDut6.Size = new System.Drawing.Size(38, 20);
			this.textBoxLsDut6.TabIndex = 5;
			// 
			// label32
			// 
			this.label32.AutoSize = true;
			this.label32.Location = new System.Drawing.Point(182, 180);
			this.label32.Name = "label32";
			this.label32.Size = new System.Drawing.Size(36, 13);
			this.label32.TabIndex = 53;
			this.label32.Text = "DUT6";
			// 
			// textBoxRsDut6
			// 
			this.textBoxRsDut6.Location = new System.Drawing.Point(138, 177);
			this.textBoxRsDut6.Name = "textBoxRsDut6";
			this.textBoxRsDut6.Size = new System.Drawing.Size(38, 20);
			this.textBoxRsDut6.TabIndex = 14;
			// 
			// textBoxExDut6
			// 
			this.textBoxExDut6.Location = new System.Drawing.Point(224, 177);
			this.textBoxExDut6.Name = "textBoxExDut6";
			this.textBoxExDut6.Size = new System.Drawing.Size(38, 20);
			this.textBoxExDut6.TabIndex = 23;
			// 
			// label33
			// 
			this.label33.AutoSize = true;
			this.label33.Location = new System.Drawing.Point(96, 180);
			this.label33.Name = "label33";
			this.label33.Size = new System.Drawing.Size(36, 13);
			this.label33.TabIndex = 52;
			this.label33.Text = "DUT6";
			// 
			// label28
			// 
			this.label28.AutoSize = true;
			this.label28.Location = new System.Drawing.Point(10, 154);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(36, 13);
			this.label28.TabIndex = 43;
			this.label28.Text = "DUT5";
			// 
			// textBoxLsDut5
			// 
			this.textBoxLsDut5.Location = new System.Drawing.Point(52, 151);
			this.textBoxLsDut5.Name = "textBoxLsDut5";
			this.textBoxLsDut5.Size = new System.Drawing.Size(38, 20);
			this.textBoxLsDut5.TabIndex = 4;
			// 
			// label29
			// 
			this.label29.AutoSize = true;
			this.label29.Location = new System.Drawing.Point(182, 154);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(36, 13);
			this.label29.TabIndex = 47;
			this.label29.Text = "DUT5";
			// 
			// textBoxRsDut5
			// 
			this.textBoxRsDut5.Location = new System.Drawing.Point(138, 151);
			this.textBoxRsDut5.Name = "textBoxRsDut5";
			this.textBoxRsDut5.Size = new System.Drawing.Size(38, 20);
			this.textBoxRsDut5.TabIndex = 13;
			// 
			// textBoxExDut5
			// 
			this.textBoxExDut5.Location = new System.Drawing.Point(224, 151);
			this.textBoxExDut5.Name = "textBoxExDut5";
			this.textBoxExDut5.Size = new System.Drawing.Size(38, 20);
			this.textBoxExDut5.TabIndex = 22;
			// 
			// label30
			// 
			this.label30.AutoSize = true;
			this.label30.Location = new System.Drawing.Point(96, 154);
			this.label30.Name = "label30";
			this.label30.Size = new System.Drawing.Size(36, 13);
			this.label30.TabIndex = 46;
			this.label30.Text = "DUT5";
			// 
			// label25
			// 
			this.label25.AutoSize = true;
			this.label25.Location = new System.Drawing.Point(10, 128);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(36, 13);
			this.label25.TabIndex = 37;
			this.label25.Text = "DUT4";
			// 
			// textBoxLsDut4
			// 
			this.textBoxLsDut4.Location = new System.Drawing.Point(52, 125);
			this.textBoxLsDut4.Name = "textBoxLsDut4";
			this.textBoxLsDut4.Size = new System.Drawing.Size(38, 20);
			this.textBoxLsDut4.TabIndex = 3;
			// 
			// label26
			// 
			this.label26.AutoSize = true;
			this.label26.Location = new System.Drawing.Point(182, 128);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(36, 13);
			this.label26.TabIndex = 41;
			this.label26.Text = "DUT4";
			// 
			// textBoxRsDut4
			// 
			this.textBoxRsDut4.Location = new System.Drawing.Point(138, 125);
			this.textBoxRsDut4.Name = "textBoxRsDut4";
			this.textBoxRsDut4.Size = new System.Drawing.Size(38, 20);
			this.textBoxRsDut4.TabIndex = 12;
			// 
			// textBoxExDut4
			// 
			this.textBoxExDut4.Location = new System.Drawing.Point(224, 125);
			this.textBoxExDut4.Name = "textBoxExDut4";
			this.textBoxExDut4.Size = new System.Drawing.Size(38, 20);
			this.textBoxExDut4.TabIndex = 21;
			// 
			// label27
			// 
			this.label27.AutoSize = true;
			this.label27.Location = new System.Drawing.Point(96, 128);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(36, 13);
			this.label27.TabIndex = 40;
			this.label27.Text = "DUT4";
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(10, 102);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(36, 13);
			this.label18.TabIndex = 31;
			this.label18.Text = "DUT3";
			// 
			// textBoxLsDut3
			// 
			this.textBoxLsDut3.Location = new System.Drawing.Point(52, 99);
			this.textBoxLsDut3.Name = "textBoxLsDut3";
			this.textBoxLsDut3.Size = new System.Drawing.Size(38, 20);
			this.textBoxLsDut3.TabIndex = 2;
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(182, 102);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(36, 13);
			this.label19.TabIndex = 35;
			this.label19.Text = "DUT3";
			// 
			// textBoxRsDut3
			// 
			this.textBoxRsDut3.Location = new System.Drawing.Point(138, 99);
			this.textBoxRsDut3.Name = "textBoxRsDut3";
			this.textBoxRsDut3.Size = new System.Drawing.Size(38, 20);
			this.textBoxRsDut3.TabIndex = 11;
			// 
			// textBoxExDut3
			// 
			this.textBoxExDut3.Location = new System.Drawing.Point(224, 99);
			this.textBoxExDut3.Name = "textBoxExDut3";
			this.textBoxExDut3.Size = new System.Drawing.Size(38, 20);
			this.textBoxExDut3.TabIndex = 20;
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(96, 102);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(36, 13);
			this.label20.TabIndex = 34;
			this.label20.Text = "DUT3";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(10, 76);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(36, 13);
			this.label13.TabIndex = 25;
			this.label13.Text = "DUT2";
			// 
			// textBoxLsDut2
			// 
			this.textBoxLsDut2.Location = new System.Drawing.Point(52, 73);
			this.textBoxLsDut2.Name = "textBoxLsDut2";
			this.textBoxLsDut2.Size = new System.Drawing.Size(38, 20);
			this.textBoxLsDut2.TabIndex = 1;
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(182, 76);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(36, 13);
			this.label14.TabIndex = 29;
			this.label14.Text = "DUT2";
			// 
			// textBoxRsDut2
			// 
			this.textBoxRsDut2.Location = new System.Drawing.Point(138, 73);
			this.textBoxRsDut2.Name = "textBoxRsDut2";
			this.textBoxRsDut2.Size = new System.Drawing.Size(38, 20);
			this.textBoxRsDut2.TabIndex = 10;
			// 
			// textBoxExDut2
			// 
			this.textBoxExDut2.Location = new System.Drawing.Point(224, 73);
			this.textBoxExDut2.Name = "textBoxExDut2";
			this.textBoxExDut2.Size = new System.Drawing.Size(38, 20);
			this.textBoxExDut2.TabIndex = 19;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(96, 76);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(36, 13);
			this.label17.TabIndex = 28;
			this.label17.Text = "DUT2";
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.Location = new System.Drawing.Point(49, 28);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(49, 13);
			this.label21.TabIndex = 21;
			this.label21.Text = "Left Side";
			// 
			// label24
			// 
			this.label24.AutoSize = true;
			this.label24.Location = new System.Drawing.Point(221, 28);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(45, 13);
			this.label24.TabIndex = 23;
			this.label24.Text = "Exhaust";
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(10, 50);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(36, 13);
			this.label23.TabIndex = 0;
			this.label23.Text = "DUT1";
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.Location = new System.Drawing.Point(135, 28);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(56, 13);
			this.label22.TabIndex = 22;
			this.label22.Text = "Right Side";
			// 
			// textBoxLsDut1
			// 
			this.textBoxLsDut1.Location = new System.Drawing.Point(52, 47);
			this.textBoxLsDut1.Name = "textBoxLsDut1";
			this.textBoxLsDut1.Size = new System.Drawing.Size(38, 20);
			this.textBoxLsDut1.TabIndex = 0;
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(182, 50);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(36, 13);
			this.label15.TabIndex = 15;
			this.label15.Text = "DUT1";
			// 
			// textBoxRsDut1
			// 
			this.textBoxRsDut1.Location = new System.Drawing.Point(138, 47);
			this.textBoxRsDut1.Name = "textBoxRsDut1";
			this.textBoxRsDut1.Size = new System.Drawing.Size(38, 20);
			this.textBoxRsDut1.TabIndex = 9;
			// 
			// textBoxExDut1
			// 
			this.textBoxExDut1.Location = new System.Drawing.Point(224, 47);
			this.textBoxExDut1.Name = "textBoxExDut1";
			this.textBoxExDut1.Size = new System.Drawing.Size(38, 20);
			this.textBoxExDut1.TabIndex = 18;
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(96, 50);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(36, 13);
			this.label16.TabIndex = 9;
			this.label16.Text = "DUT1";
			// 
			// PidTuner
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(314, 507);
			this.ControlBox = false;
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.buttonUploadTuningParameters);
			this.Controls.Add(this.buttonDownloadTuningParameters);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PidTuner";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "PID Tuner";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
