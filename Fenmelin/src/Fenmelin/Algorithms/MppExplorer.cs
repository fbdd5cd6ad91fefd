/*
 * Simulates a noisy solar-panel current curve and runs two voltage-stepping searches against it,
 * with a Windows Forms front end for tuning them. Every value change in the form reruns the whole
 * computation, and so does the Go button. A run copies the form's inputs into the generator's
 * instance fields and static fields. It then runs either the power search or the current-target
 * search from 0.1 V and plots one voltage, current and third-series point per iteration on the
 * right graph. Finally it sweeps the same curve directly to draw a reference current and power
 * plot on the left graph. Measuring depends on call order: SetOutputVoltage stores into
 * OutputVoltage, and TakeMeasurement reads that field back, so the set must come first.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using ZedGraph;
using TestSimpleRNG;
using Label = System.Windows.Forms.Label;
namespace Fenmelin.Algorithms
{
    /// <summary>
    /// Simulates a panel I-V curve and runs two trackers against it; the step settings and curve
    /// shape live in static fields, so they are shared by every instance.
    /// </summary>
    class IvCurveGenerator
    {
        /// <summary>
        /// The last voltage passed to SetOutputVoltage. TakeMeasurement reads it back as the
        /// measured voltage, so it is the only link between setting and measuring.
        /// </summary>
        public float OutputVoltage;
        /// <summary>
        /// Panel parameters used by TakeMeasurement. The form's reference sweep passes its own
        /// locals to GetCurrent instead of reading these. An rshunt of 0 makes the shunt term
        /// infinite, or NaN at 0 V.
        /// </summary>
        public float voc;
        public float isc;
        public float rshunt;
        /// <summary>
        /// Static, so it reads whatever iSat, sf and noise were last stored by any caller. A form
        /// run changes the curve for every instance at once.
        /// </summary>
        public static double GetCurrent(double isc, double voc, double rShunt, double voltage)
        {

            // Diode-style curve: isc minus an exponential term scaled by sf/voc, minus the shunt
            // leak, then used as the mean of a normal draw with standard deviation noise. With isc
            // 2, voc 70, sf 8 and voltage 0, the mean is 2 - 0.001 = 1.999.
            return SimpleRNG.GetNormal(isc - iSat * Math.Exp(voltage * sf / voc) - voltage / rShunt,(double)noise);
        }
        public static double k = 0.25;
        /// <summary>
        /// Scales the step in both searches. The form overwrites it, and both step ratios, on every
        /// run.
        /// </summary>
        public static float STEP_SIZE_MULTIPLIER = 2f;
        /// <summary>
        /// Both ratios are fractions of the previous voltage, not volts. At 20 V the defaults give
        /// a floor of 0.1 V and a cap of 2 V, and the form's .01 and .3 give 0.2 V and 6 V.
        /// </summary>
        public static float MIN_STEP_RATIO = 0.005f;
        public static float MAX_STEP_RATIO = 0.1f;
        /// <summary>
        /// At voltage equal to voc the exponent is sf. With sf 8 the term is 0.001 * e^8, about
        /// 2.98, so with isc 2, voc 70 and rshunt 1000 the mean current at voc is about 2 - 2.98 -
        /// 0.07 = -1.05.
        /// </summary>
        public static float iSat = 0.001f;
        public static float sf = 8;
        /// <summary>
        /// The standard deviation of every current reading. The reference sweep uses the same
        /// value, so it is noisy as well.
        /// </summary>
        public static float noise = 0.01f;
        /// <summary>
        /// Writes one "voltage,current" row per integer volt from -20 to 84, appending to the file
        /// on every run.
        /// </summary>
        public static void Main()
        {
            double isc = 2, voc = 70, rshunt = 1000;
            TextWriter tw = File.AppendText("c:\\test.csv");
            // Negative voltages make the shunt term add current. At -20 V with rshunt 1000 the
            // mean is about 2 + 0.02 = 2.02, above isc.
            for (int i = -20; i < 85; i++)
            {
                tw.WriteLine(String.Format("{0},{1}", i, GetCurrent(isc, voc, rshunt, i)));
            }
            // Closing flushes the buffered rows to the file.
            tw.Close();
        }

        /// <summary>
        /// Perturb-and-observe search. Each step is scaled by the relative power change, clamped to
        /// between MIN_STEP_RATIO and MAX_STEP_RATIO of the previous voltage, and signed so it
        /// keeps going where power rose.
        /// </summary>
        public void Mppt(float startVoltage, out PointPairList V, out PointPairList I, out PointPairList P)
        {
            PointPairList points = new PointPairList();
            // After the first pass this holds a signed step in volts, which is added directly to
            // voltage_1.
            float stepSizeRatio = 0.1f;
            float current;
            float voltage;
            float voltage_1 = startVoltage;
            float current_1;
            float power_1;
            float power_2;
            SetOutputVoltage(voltage_1);
            // TakeMeasurement overwrites voltage_1 with the read-back voltage, which equals the
            // value just set.
            TakeMeasurement(out voltage_1, out current_1);
            power_2 = power_1 = voltage_1 * current_1;
            V = new PointPairList();
            I = new PointPairList();
            P = new PointPairList();
            // Point 0 is the starting measurement, and pass i writes at x = i + 1, so each series
            // gets at most 101 points.
            V.Add(new PointPair(0, voltage_1));
            I.Add(new PointPair(0, current_1));
            P.Add(new PointPair(0, power_1));
            // At most 100 probes. The break is the only early exit.
            for (int i = 0; i < 100; i++)
            {

                // On the first pass this is a fixed 0.1 V probe; later passes use the step
                // computed at the bottom of the previous pass.
                voltage = voltage_1 + stepSizeRatio;
                SetOutputVoltage(voltage);
                TakeMeasurement(out voltage, out current);

                power_2 = voltage * current;

                // The point is recorded before the convergence check, so the final probe is
                // plotted too.
                V.Add(new PointPair(i + 1, voltage));
                I.Add(new PointPair(i + 1, current));
                P.Add(new PointPair(i + 1, power_2));




                // Example: power rising from 10 to 10.5 at 20 V with a multiplier of 2 gives 2 *
                // 0.05 * 20 = 2 V before clamping.
                stepSizeRatio = abs(STEP_SIZE_MULTIPLIER * ((power_2 - power_1) / power_1) * voltage_1);
                // The floor keeps the step from collapsing to zero when power barely moves.
                stepSizeRatio = (stepSizeRatio < MIN_STEP_RATIO * voltage_1) ? MIN_STEP_RATIO * voltage_1 : stepSizeRatio;
                // The cap is applied after the floor, so the cap wins if MAX_STEP_RATIO is below
                // MIN_STEP_RATIO. With min .3, max .1 at 20 V, the floor gives 6 V and the cap
                // then gives 2 V. At voltage_1 of 0 both bounds are 0, so the step becomes 0.
                stepSizeRatio = (stepSizeRatio > MAX_STEP_RATIO * voltage_1) ? MAX_STEP_RATIO * voltage_1 : stepSizeRatio;
                // The step direction follows the product of the two signs: a voltage rise with a
                // power rise keeps going up, and a power drop flips the direction.
                stepSizeRatio = stepSizeRatio * sign(voltage, voltage_1) * sign(power_2, power_1);
                // Stops when power changes by less than 0.25 %, so a noisy reading can end the
                // search early. With power_1 at 0 the ratio is infinite or NaN and the loop never
                // stops here.
                if (abs((power_2 - power_1) / power_1) < .0025)
                {

                    break;
                }
                // The previous values are only replaced after the step is computed, because the
                // step uses voltage_1.
                voltage_1 = voltage;
                current_1 = current;
                power_1 = voltage * current;

            }
        }

        /// <summary>
        /// Steers the voltage until the measured current is within 1 % of targetCurrent. The P
        /// series holds current minus target, not power.
        /// </summary>
        public void CurrentTracking(float startVoltage, float targetCurrent, out PointPairList V, out PointPairList I, out PointPairList P)
        {
            // The initial probe is 0.1 V and the error is current minus target, so a positive
            // error means the reading is above target.
            const int maxIterations = 101;
            PointPairList points = new PointPairList();
            float voltageStep = 0.1f;
            float current_1, current_2;
            float voltage_1 = startVoltage;
            float voltage_2;
            float currentError_1;
            float currentError_2;

            SetOutputVoltage(voltage_1);

            // As in Mppt, this measures at the voltage just set and records it as point 0.
            TakeMeasurement(out voltage_1, out current_1);
            currentError_1 = current_1 - targetCurrent;
            V = new PointPairList();
            I = new PointPairList();
            P = new PointPairList();
            V.Add(new PointPair(0, voltage_1));
            I.Add(new PointPair(0, current_1));
            P.Add(new PointPair(0, currentError_1));
            // The loop bound of 100 keeps the sbyte index below its maximum of 127.
            for (sbyte i = 0; i < 100; i++)
            {

                voltage_2 = voltage_1 + voltageStep;
                SetOutputVoltage(voltage_2);
                TakeMeasurement(out voltage_2, out current_2);
                currentError_2 = current_2 - targetCurrent;
                V.Add(new PointPair(i + 1, voltage_2));
                I.Add(new PointPair(i + 1, current_2));
                P.Add(new PointPair(i + 1, currentError_2));

                // The slope uses the absolute current change over a signed voltage change. If the
                // two voltages are equal it becomes infinite or NaN, and the clamps below do not
                // catch NaN.
                float scaledSlope = Math.Abs(current_2 - current_1) / (voltage_2 - voltage_1);

                // Scaling by 100 before squaring: a slope of 0.01 A/V becomes 1, so the step is
                // the multiplier times the current error.
                scaledSlope *= 100;
                // A flat curve gives a small slope and a large step that the cap catches, and a
                // steep one gives a tiny step that the floor catches. Example: error 0.5 A and
                // slope 0.02 A/V scale to 2, squared 4, so a multiplier of 30 gives 30 * 0.5 / 4 =
                // 3.75 V before clamping.
                voltageStep = (abs(STEP_SIZE_MULTIPLIER * currentError_2 / (scaledSlope * scaledSlope)));

                // Bounds scale with the previous voltage. Starting at 0.1 V with min .01 and max
                // .15, the step lies between 0.001 and 0.015 V, so early steps are tiny and grow
                // as the voltage rises.
                voltageStep = (voltageStep < MIN_STEP_RATIO * voltage_1) ? MIN_STEP_RATIO * voltage_1 : voltageStep;
                voltageStep = (voltageStep > MAX_STEP_RATIO * voltage_1) ? MAX_STEP_RATIO * voltage_1 : voltageStep;

                // Current above target means the point sits left of the knee, so the voltage
                // rises. At or below target, it falls.
                voltageStep = voltageStep * (currentError_2 > 0 ? 1 : -1);

                // With a 1 A target the search stops once the reading is within 0.01 A. A target
                // of 0 makes this ratio infinite or NaN, so the check never passes.
                if (Math.Abs((currentError_2 / targetCurrent)) < .01)
                {

                    break;
                }
                voltage_1 = voltage_2;
                current_1 = current_2;
                currentError_1 = current_2 - targetCurrent;

            }
        }
        /// <summary>
        /// Reads back the voltage that was just set, and draws a noisy current at that voltage from
        /// this instance's isc, voc and rshunt.
        /// </summary>
        void TakeMeasurement(out float V, out float I)
        {
            
          // Noise is added only to the current. The returned voltage is exactly the value that was
          // set.
          I=(float)GetCurrent(isc, voc, rshunt, OutputVoltage);
          V = OutputVoltage;
        }

        private void SetOutputVoltage(float v)
        {
            OutputVoltage = v;
        }

        /// <summary>
        /// A NaN input returns NaN because the comparison is false. The convergence test in Mppt
        /// then fails and the loop continues.
        /// </summary>
        float abs(float value)
        {
            return (value < 0) ? value * -1 : value;
        }

        /// <summary>
        /// Equal arguments return 1, so an unchanged power counts as a rise and the step keeps its
        /// direction.
        /// </summary>
        sbyte sign(float arg1, float arg2)
        {
            return arg1 >= arg2 ? (sbyte)1 : (sbyte)-1;
        }
    }

    public class MppExplorer : Form
    {
        /// <summary>
        /// Gates buttonGo_Click. It is false while the constructor loads defaults and true
        /// afterwards.
        /// </summary>
        private bool globalEnable;
        private System.ComponentModel.IContainer components = null;
        private ZedGraphControl zedGraphControl1;
        private Button buttonGo;
        private NumericUpDown numericUpDownVOC;
        private Label label1;
        private Label label2;
        private NumericUpDown numericUpDownISC;
        private Label label3;
        private ZedGraphControl zedGraphControl2;
        private NumericUpDown numericUpDownk;
        private NumericUpDown numericUpDownRshunt;
        private Label label4;
        private NumericUpDown numericUpDownStepSizeMultiplier;
        private NumericUpDown numericUpDownMinStepRatio;
        private NumericUpDown numericUpDownMaxStepRatio;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private NumericUpDown numericUpDownNoise;
        private CheckBox checkBoxFixedCurrent;
        private NumericUpDown numericUpDown1;
        private Label label9;

        public MppExplorer()
        {
            InitializeComponent();
            numericUpDownISC.Value=2;
		    numericUpDownVOC.Value=70;
		    numericUpDownRshunt.Value=4000;
		    numericUpDownk.Value=8;
		    // These three step values match the unchecked preset in
		    // checkBoxFixedCurrent_CheckStateChanged.
		    numericUpDownStepSizeMultiplier.Value= .155m;
		    numericUpDownMinStepRatio.Value=.01m;
		    numericUpDownMaxStepRatio.Value=.3m;
            numericUpDownNoise.Value = .01m;
            
            // This is set last, so the constructor itself triggers no run. The first graphs appear
            // on the next value change or Go click.
            globalEnable = true;
        }

        /// <summary>
        /// Each numeric box also calls this on ValueChanged. The flag stays false until the
        /// constructor has set the defaults, so runs triggered during setup are skipped.
        /// </summary>
        private void buttonGo_Click(object sender, EventArgs e)
        {
            if (!globalEnable)
                return;

            float voc = (float)numericUpDownVOC.Value;
            float isc = (float)numericUpDownISC.Value;
            float k = (float)numericUpDownk.Value;
            float rshunt = (float)numericUpDownRshunt.Value;
            float msr = (float)numericUpDownMaxStepRatio.Value;
            float min_sr = (float)numericUpDownMinStepRatio.Value;
            float ssm = (float)numericUpDownStepSizeMultiplier.Value;
            float n = (float)numericUpDownNoise.Value;
            // A fresh generator per run means instance fields never carry over between runs, while
            // the statics set below do.
            IvCurveGenerator generator = new IvCurveGenerator();
            generator.isc = isc;
            generator.voc = voc;
            // These settings are static, so they change what every IvCurveGenerator sees,
            // including the reference curve drawn below.
            IvCurveGenerator.sf = k;
            generator.rshunt = rshunt;

            IvCurveGenerator.MAX_STEP_RATIO = msr;
            IvCurveGenerator.MIN_STEP_RATIO = min_sr;
            IvCurveGenerator.STEP_SIZE_MULTIPLIER = ssm;
            IvCurveGenerator.noise = n;
            PointPairList V;
            PointPairList I;
            PointPairList P;
            // Both modes start at 0.1 V. The target current comes from numericUpDown1.
            if (checkBoxFixedCurrent.Checked)
            {
                generator.CurrentTracking(0.1f, (float)numericUpDown1.Value, out V, out I, out P);
            }
            else
            {
                generator.Mppt(0.1f, out V, out I, out P);
            }
            
            // Clearing first stops each run's curves from stacking on the previous ones.
            zedGraphControl2.GraphPane.CurveList.Clear();
            zedGraphControl2.GraphPane.AddCurve("V", V, Color.Blue);
            LineItem li = zedGraphControl2.GraphPane.AddCurve("I", I, Color.Red);
            zedGraphControl2.GraphPane.AddCurve("P", P, Color.Purple);
            // Current is plotted on the second Y axis with its minimum pinned to 0, so it stays
            // readable next to the much larger voltage and power values.
            li.IsY2Axis = true;
            zedGraphControl2.GraphPane.Y2Axis.Scale.MinAuto = false;
            zedGraphControl2.GraphPane.Y2Axis.Scale.MaxAuto = true;
            zedGraphControl2.GraphPane.Y2Axis.Scale.Min = 0;
            zedGraphControl2.GraphPane.Y2Axis.IsVisible = true;
            // AxisChange recomputes the scales for the new curves, and Refresh repaints the
            // control.
            zedGraphControl2.AxisChange();
            zedGraphControl2.Refresh();

            PointPairList iVals = new PointPairList();
            PointPairList pVals = new PointPairList();
            // Sweeps 101 points up to 105 % of voc. The voc > 0 guard stops a zero step from
            // looping forever.
            for (float i = 0; voc > 0 && i <= voc * 1.05; i += (float)(voc / 100))
            {
                // The sweep uses the same inputs as the generator, so it shows the curve the
                // search was walking, with fresh noise.
                double idle = IvCurveGenerator.GetCurrent(isc, voc, rshunt, i);
                iVals.Add(new PointPair(i, idle));
                pVals.Add(new PointPair(i, i * idle));
            }
            zedGraphControl1.GraphPane.CurveList.Clear();
            zedGraphControl1.GraphPane.AddCurve("I", iVals, Color.Red);
            zedGraphControl1.GraphPane.AddCurve("P", pVals, Color.Purple).IsY2Axis = true;
            zedGraphControl1.AxisChange();
            zedGraphControl1.Refresh();
        }

        /// <summary>
        /// ShowDialog runs its own modal message loop, so the form works without a separate
        /// Application.Run.
        /// </summary>
        public static void Main()
        {
            MppExplorer mppe = new MppExplorer();
            mppe.ShowDialog();
        }
        /// <summary>
        /// Designer components are released only on an explicit Dispose, not from finalization.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
           
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.zedGraphControl1 = new ZedGraph.ZedGraphControl();
            this.buttonGo = new System.Windows.Forms.Button();
            this.numericUpDownVOC = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDownISC = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.zedGraphControl2 = new ZedGraph.ZedGraphControl();
            this.numericUpDownk = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownRshunt = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUpDownStepSizeMultiplier = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMinStepRatio = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownMaxStepRatio = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.numericUpDownNoise = new System.Windows.Forms.NumericUpDown();
            this.checkBoxFixedCurrent = new System.Windows.Forms.CheckBox();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVOC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownISC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRshunt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStepSizeMultiplier)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinStepRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxStepRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNoise)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // zedGraphControl1
            // 
            this.zedGraphControl1.Location = new System.Drawing.Point(153, 9);
            this.zedGraphControl1.Name = "zedGraphControl1";
            this.zedGraphControl1.ScrollGrace = 0;
            this.zedGraphControl1.ScrollMaxX = 0;
            this.zedGraphControl1.ScrollMaxY = 0;
            this.zedGraphControl1.ScrollMaxY2 = 0;
            this.zedGraphControl1.ScrollMinX = 0;
            this.zedGraphControl1.ScrollMinY = 0;
            this.zedGraphControl1.ScrollMinY2 = 0;
            this.zedGraphControl1.Size = new System.Drawing.Size(537, 508);
            this.zedGraphControl1.TabIndex = 0;
            // 
            // buttonGo
            // 
            this.buttonGo.Location = new System.Drawing.Point(15, 465);
            this.buttonGo.Name = "buttonGo";
            this.buttonGo.Size = new System.Drawing.Size(120, 50);
            this.buttonGo.TabIndex = 1;
            this.buttonGo.Text = "Go";
            this.buttonGo.UseVisualStyleBackColor = true;
            this.buttonGo.Click += new System.EventHandler(this.buttonGo_Click);
            // 
            // numericUpDownVOC
            // 
            this.numericUpDownVOC.DecimalPlaces = 3;
            this.numericUpDownVOC.Location = new System.Drawing.Point(15, 25);
            this.numericUpDownVOC.Name = "numericUpDownVOC";
            this.numericUpDownVOC.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownVOC.TabIndex = 2;
            this.numericUpDownVOC.ValueChanged += new System.EventHandler(this.numericUpDownVOC_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "VOC";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(24, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "ISC";
            // 
            // numericUpDownISC
            // 
            this.numericUpDownISC.DecimalPlaces = 3;
            this.numericUpDownISC.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.numericUpDownISC.Location = new System.Drawing.Point(15, 67);
            this.numericUpDownISC.Name = "numericUpDownISC";
            this.numericUpDownISC.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownISC.TabIndex = 5;
            this.numericUpDownISC.ValueChanged += new System.EventHandler(this.numericUpDownISC_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 102);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(13, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "k";
            // 
            // zedGraphControl2
            // 
            this.zedGraphControl2.Location = new System.Drawing.Point(696, 9);
            this.zedGraphControl2.Name = "zedGraphControl2";
            this.zedGraphControl2.ScrollGrace = 0;
            this.zedGraphControl2.ScrollMaxX = 0;
            this.zedGraphControl2.ScrollMaxY = 0;
            this.zedGraphControl2.ScrollMaxY2 = 0;
            this.zedGraphControl2.ScrollMinX = 0;
            this.zedGraphControl2.ScrollMinY = 0;
            this.zedGraphControl2.ScrollMinY2 = 0;
            this.zedGraphControl2.Size = new System.Drawing.Size(592, 508);
            this.zedGraphControl2.TabIndex = 7;
            // 
            // numericUpDownk
            // 
            this.numericUpDownk.DecimalPlaces = 3;
            this.numericUpDownk.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.numericUpDownk.Location = new System.Drawing.Point(15, 118);
            this.numericUpDownk.Name = "numericUpDownk";
            this.numericUpDownk.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownk.TabIndex = 8;
            this.numericUpDownk.ValueChanged += new System.EventHandler(this.numericUpDownk_ValueChanged);
            // 
            // numericUpDownRshunt
            // 
            this.numericUpDownRshunt.DecimalPlaces = 3;
            this.numericUpDownRshunt.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownRshunt.Location = new System.Drawing.Point(15, 164);
            this.numericUpDownRshunt.Maximum = new decimal(new int[] {
            -727379969,
            232,
            0,
            0});
            this.numericUpDownRshunt.Name = "numericUpDownRshunt";
            this.numericUpDownRshunt.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownRshunt.TabIndex = 10;
            this.numericUpDownRshunt.ValueChanged += new System.EventHandler(this.numericUpDownRshunt_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 148);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Rshunt";
            // 
            // numericUpDownStepSizeMultiplier
            // 
            this.numericUpDownStepSizeMultiplier.DecimalPlaces = 3;
            this.numericUpDownStepSizeMultiplier.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            this.numericUpDownStepSizeMultiplier.Location = new System.Drawing.Point(15, 348);
            this.numericUpDownStepSizeMultiplier.Maximum = new decimal(new int[] {
            -727379969,
            232,
            0,
            0});
            this.numericUpDownStepSizeMultiplier.Name = "numericUpDownStepSizeMultiplier";
            this.numericUpDownStepSizeMultiplier.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownStepSizeMultiplier.TabIndex = 11;
            this.numericUpDownStepSizeMultiplier.ValueChanged += new System.EventHandler(this.numericUpDownStepSizeMultiplier_ValueChanged);
            // 
            // numericUpDownMinStepRatio
            // 
            this.numericUpDownMinStepRatio.DecimalPlaces = 5;
            this.numericUpDownMinStepRatio.Increment = new decimal(new int[] {
            1,
            0,
            0,
            327680});
            this.numericUpDownMinStepRatio.Location = new System.Drawing.Point(15, 392);
            this.numericUpDownMinStepRatio.Maximum = new decimal(new int[] {
            -727379969,
            232,
            0,
            0});
            this.numericUpDownMinStepRatio.Name = "numericUpDownMinStepRatio";
            this.numericUpDownMinStepRatio.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownMinStepRatio.TabIndex = 12;
            this.numericUpDownMinStepRatio.ValueChanged += new System.EventHandler(this.numericUpDownMinStepRatio_ValueChanged);
            // 
            // numericUpDownMaxStepRatio
            // 
            this.numericUpDownMaxStepRatio.DecimalPlaces = 3;
            this.numericUpDownMaxStepRatio.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownMaxStepRatio.Location = new System.Drawing.Point(15, 435);
            this.numericUpDownMaxStepRatio.Maximum = new decimal(new int[] {
            -727379969,
            232,
            0,
            0});
            this.numericUpDownMaxStepRatio.Name = "numericUpDownMaxStepRatio";
            this.numericUpDownMaxStepRatio.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownMaxStepRatio.TabIndex = 13;
            this.numericUpDownMaxStepRatio.ValueChanged += new System.EventHandler(this.numericUpDownMaxStepRatio_ValueChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 332);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(135, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "STEP_SIZE_MULTIPLIER";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 376);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(100, 13);
            this.label6.TabIndex = 15;
            this.label6.Text = "MIN_STEP_RATIO";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 419);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(103, 13);
            this.label7.TabIndex = 16;
            this.label7.Text = "MAX_STEP_RATIO";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 192);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(40, 13);
            this.label8.TabIndex = 17;
            this.label8.Text = "NOISE";
            // 
            // numericUpDownNoise
            // 
            this.numericUpDownNoise.DecimalPlaces = 3;
            this.numericUpDownNoise.Increment = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            this.numericUpDownNoise.Location = new System.Drawing.Point(15, 208);
            this.numericUpDownNoise.Maximum = new decimal(new int[] {
            -727379969,
            232,
            0,
            0});
            this.numericUpDownNoise.Name = "numericUpDownNoise";
            this.numericUpDownNoise.Size = new System.Drawing.Size(120, 20);
            this.numericUpDownNoise.TabIndex = 18;
            this.numericUpDownNoise.ValueChanged += new System.EventHandler(this.numericUpDownNoise_ValueChanged);
            // 
            // checkBoxFixedCurrent
            // 
            this.checkBoxFixedCurrent.AutoSize = true;
            this.checkBoxFixedCurrent.Location = new System.Drawing.Point(15, 252);
            this.checkBoxFixedCurrent.Name = "checkBoxFixedCurrent";
            this.checkBoxFixedCurrent.Size = new System.Drawing.Size(88, 17);
            this.checkBoxFixedCurrent.TabIndex = 19;
            this.checkBoxFixedCurrent.Text = "Fixed Current";
            this.checkBoxFixedCurrent.UseVisualStyleBackColor = true;
            this.checkBoxFixedCurrent.CheckedChanged += new System.EventHandler(this.checkBoxFixedCurrent_CheckedChanged);
            this.checkBoxFixedCurrent.CheckStateChanged += new System.EventHandler(this.checkBoxFixedCurrent_CheckStateChanged);
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.DecimalPlaces = 2;
            this.numericUpDown1.Increment = new decimal(new int[] {
            5,
            0,
            0,
            131072});
            this.numericUpDown1.Location = new System.Drawing.Point(14, 296);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(120, 20);
            this.numericUpDown1.TabIndex = 20;
            this.numericUpDown1.Value = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(11, 275);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(41, 13);
            this.label9.TabIndex = 21;
            this.label9.Text = "Current";
            // 
            // MppExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1300, 586);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.checkBoxFixedCurrent);
            this.Controls.Add(this.numericUpDownNoise);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.numericUpDownMaxStepRatio);
            this.Controls.Add(this.numericUpDownMinStepRatio);
            this.Controls.Add(this.numericUpDownStepSizeMultiplier);
            this.Controls.Add(this.numericUpDownRshunt);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.numericUpDownk);
            this.Controls.Add(this.zedGraphControl2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numericUpDownISC);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDownVOC);
            this.Controls.Add(this.buttonGo);
            this.Controls.Add(this.zedGraphControl1);
            this.Name = "MppExplorer";
            this.Text = "MppExplorer";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVOC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownISC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRshunt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownStepSizeMultiplier)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMinStepRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxStepRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownNoise)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Every numeric handler reruns the full simulation and both plots, so each spinner click
        /// costs one complete run.
        /// </summary>
        private void numericUpDownVOC_ValueChanged(object sender, EventArgs e)
        {
            buttonGo_Click(null, null);
        }

        private void numericUpDownISC_ValueChanged(object sender, EventArgs e)
        {
            buttonGo_Click(null, null);
        }

        private void numericUpDownk_ValueChanged(object sender, EventArgs e)
        {
            buttonGo_Click(null, null);
        }

        private void numericUpDownRshunt_ValueChanged(object sender, EventArgs e)
        {
            buttonGo_Click(null, null);
        }

        private void numericUpDownStepSizeMultiplier_ValueChanged(object sender, EventArgs e)
        {
            buttonGo_Click(null, null);
        }

        private void numericUpDownMinStepRatio_ValueChanged(object sender, EventArgs e)
        {
            buttonGo_Click(null, null);
        }

        private void numericUpDownMaxStepRatio_ValueChanged(object sender, EventArgs e)
        {
            buttonGo_Click(null, null);
        }

        private void numericUpDownNoise_ValueChanged(object sender, EventArgs e)
        {
            buttonGo_Click(null, null);
        }

        private void checkBoxFixedCurrent_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            buttonGo_Click(null, null);
        }

        /// <summary>
        /// Loads a step preset for each mode. Each assignment raises ValueChanged, so the graphs
        /// are redrawn several times in a row.
        /// </summary>
        private void checkBoxFixedCurrent_CheckStateChanged(object sender, EventArgs e)
        {
            // Each assignment raises ValueChanged only if the value differs. The intermediate runs
            // use a mix of old and new settings until the last line. The unchecked branch restores
            // the constructor's values.
            if (checkBoxFixedCurrent.Checked)
            {
                numericUpDownMaxStepRatio.Value = .15M;
                numericUpDownMinStepRatio.Value = .01M;
                numericUpDownStepSizeMultiplier.Value = 30;                
            }
            else
            {
                numericUpDownMaxStepRatio.Value = .3M;
                numericUpDownMinStepRatio.Value = .01M;
                numericUpDownStepSizeMultiplier.Value = .155M;
            }
        }
    }

}
