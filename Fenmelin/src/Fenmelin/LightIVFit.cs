/*
 * Fits a measured IV sweep piecewise with DataFit regressions to get Isc, Rsc, Voc, Roc, VMaxP,
 * PMax and IMaxP, and then derives fill factor and efficiency from them. The constructor scans the
 * raw lists once to find sign-change indices and the power extreme. These seed both the regression
 * windows and the starting parameter values. Fit runs the four regressions in a fixed order,
 * because getIMaxP evaluates its quadratic at the VMaxP that getVMaxP leaves in the field. Each
 * step stores its results through getOrCreateParameter into the shared _parameters list. Failures
 * are logged and collected so that later steps still run.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text;

namespace Fenmelin
{
  /// <summary>
  /// Defines the algorithm used to fit to a Light IV curve using the DataFit library
  /// </summary>
  public class LightIVFit : DataAnalyzer
  {
    /// <summary>
    /// Power at each sample, computed from the constructor's float lists; getVMaxP reads it both to
    /// bound its window and to fill it.
    /// </summary>
    double[]
      PowerCurve;
    /// <summary>
    /// Pmax_0 starts as the first sample's power and is replaced by any more extreme value during
    /// the constructor scan; Efficiency and FF are written only by Fit.
    /// </summary>
    double
      Pmax_0,
      Efficiency,
      FF;

    /// <summary>
    /// parameters used by the Fit method
    /// Light Intensity is constant here and must be set before calling fit, if lightIntensity is not above 10, Efficiency is not calculated.
    /// </summary>
    public double
        LightIntensity,
        AreaValue;
    /// <summary>
    /// Index of the power extreme; it stays 0 when the first sample is already the extreme, and it
    /// centres the VMaxP and IMaxP windows.
    /// </summary>
    int
        Pmax_idx;

    /// <summary>
    /// Names ending in _0 hold the constructor's raw estimates, and the bare names hold fitted
    /// values that stay 0 if a regression is not solved.
    /// </summary>
    double
      Isc_0,
      Isc;
    /// <summary>
    /// First index where the voltage changes sign relative to the first sample; 0 means no crossing
    /// was found.
    /// </summary>
    int
      Isc_idx;
    double
      Voc_0,
      Voc;
    /// <summary>
    /// First index where the current changes sign relative to the first sample, or the last index
    /// when none does.
    /// </summary>
    int
      Voc_idx;
    double
      IMaxP_0,
      VMaxP_0,
      Rsc,
      Roc;
    double
        VMaxP,
        PMax,
        IMaxP;


    /// <summary>
    /// Clears _parameters and seeds it with the raw estimates; any exception is logged and
    /// swallowed, so construction completes even on bad input.
    /// </summary>
    public LightIVFit(List<float> voltageList, List<float> currentList, List<AnalysisParameter> paramDB)
      : base(voltageList, currentList, paramDB)
    {
      try {
      _parameters = new List<AnalysisParameter>();
        AnalyzerName = "Light IV";
      //create results
      PowerCurve = new double[currentList.Count];

      // Starting the running extreme at the first sample's power means the scan only moves it when
      // a later point is more extreme.
      if(currentList.Count > 0)
        Pmax_0 = currentList[0] * voltageList[0];

      int sign_voltage = 1;
      int sign_current = 1;
      int sign_power = 1;

      for (int i = 0; i < currentList.Count; i++)
      {
        // Each sign is taken from the first sample, and a positive value flips it so that the
        // product below turns positive only after a zero crossing. For example, voltageList[0] =
        // -0.2 keeps sign_voltage at 1, so Isc_idx becomes the first i with voltage above 0.
        if (i == 0)
        {
          if (voltageList[0] > 0)
            sign_voltage = -1;
          if (currentList[0] > 0)
            sign_current = -1;
          // With a non-positive first current the scan keeps the most negative power, and with a
          // positive one it keeps the largest.
          if (currentList[0] > 0)
            sign_power = -1;
        }

        // Index 0 can never pass the test, so a zero index doubles as "not found yet" and only the
        // first crossing is kept.
        if (Isc_idx == 0)
        {
          if (voltageList[i] * sign_voltage > 0)
          {
            Isc_idx = i;
            Isc_0 = currentList[i];
          }
        }

        if (Voc_idx == 0)
        {
            if (currentList[i] * sign_current > 0)
          {
            Voc_idx = i;
            Voc_0 = voltageList[i];
          }
        }

        PowerCurve[i] = currentList[i] * voltageList[i];
        if (Pmax_0 * sign_power > PowerCurve[i] * sign_power)
        {
          Pmax_0 = PowerCurve[i];
          Pmax_idx = i;
          IMaxP_0 = currentList[i];
          VMaxP_0 = voltageList[i];
        }
      }

      // With no current crossing, the last sample is used instead; the > -1 check covers an empty
      // list, where Count - 1 is -1.
      if (Voc_idx == 0)
      {
        Voc_idx = currentList.Count - 1;
        if (Voc_idx > -1)
          Voc_0 = voltageList[Voc_idx];
      }
      // This fallback tests the value, not the index, so it also fires when the crossing sample's
      // current is exactly 0, and then it uses index 0.
      if (Isc_0 == 0)
      {
        Isc_idx = 0;
        Isc_0 = currentList[0];
      }

      // The estimates are keyed by name and index; the fitting helpers later set FittedValue on
      // parameters fetched by these same names.
      initializeParameter("PMax", Pmax_0, Pmax_idx);
      initializeParameter("Isc", Isc_0, Isc_idx);
      initializeParameter("Voc", Voc_0, Voc_idx);
      initializeParameter("IMaxP", IMaxP_0, Pmax_idx);
      initializeParameter("VMaxP", VMaxP_0, Pmax_idx);
      } catch(Exception e)
      {
          new FenmelinException(e);
      }
    }

    /// <summary>
    /// The setter also registers a fixed, non-fitted "Light Intensity" parameter holding the value;
    /// writing the public field directly skips that step.
    /// </summary>
    public double Light_Intensity
    {
        get
        {
            return LightIntensity;
        }
        set
        {
            AnalysisParameter param = getOrCreateParameter("Light Intensity");
            param.InitalGuess = value;
            param.useFitting = false;
            LightIntensity = value;
        }
    }

      /// <summary>
      /// Same pattern as Light_Intensity, applied to the "Area" parameter.
      /// </summary>
      public double Area
      {
          get
          {
              return AreaValue;
          }
          set
          {
              AnalysisParameter param = getOrCreateParameter("Area");
              param.InitalGuess = value;
              param.useFitting = false;
              AreaValue = value;
          }
      }

    /// <summary>
    /// calculates  parameters.
    /// </summary>
    /// <remarks>This method uses the DataFit library to interactively find coefficients of best fit.</remarks> 
    public override List<AnalysisParameter> Fit()
    {
        // Each helper runs in its own try so one failed regression does not stop the rest; their
        // messages are joined here and thrown together at the end.
        string errors = string.Empty;

        try
      {
        getIscRsc();
      }
      catch (Exception e)
      {
          new FenmelinException(e);
          errors += string.Format("{0}\n", e.Message.ToString());
      }

      try
      {
        getVocRoc();
      }
      catch (Exception e)
      {
          new FenmelinException(e);
          errors += string.Format("{0}\n", e.Message.ToString());
      }

      // getVMaxP must run before getIMaxP, which evaluates its fit at the VMaxP field.
      try {
        getVMaxP();
      }
      catch (Exception e)
      {
          new FenmelinException(e);
          errors += string.Format("{0}\n", e.Message.ToString());
      }
      try {
        getIMaxP();
      }
      catch (Exception e)
      {
          new FenmelinException(e);
          errors += string.Format("{0}\n", e.Message.ToString());
      }
      try {
          // Efficiency is PMax as a percentage of intensity times area, and it is 0 unless
          // intensity exceeds 10 and area is positive. For example, PMax 0.5, intensity 100 and
          // area 0.01 give |0.5 / 1| * 100 = 50.
          if(LightIntensity > 10 && Area > 0)
              Efficiency = Math.Abs(PMax / (LightIntensity * Area)) * 100.0;
          else
              Efficiency = 0;
      }
      catch (Exception e) {
          new FenmelinException(e);
          errors += "Error calculating Efficiency\n";
      }

      getOrCreateParameter("Efficiency").FittedValue = Efficiency;

      // For example, IMaxP 0.9, VMaxP 0.5, Isc 1 and Voc 0.6 give 0.45 / 0.6 = 0.75; a zero Isc or
      // Voc yields infinity or NaN rather than an exception.
      FF = Math.Abs((IMaxP * VMaxP) / (Isc * Voc));


      getOrCreateParameter("Fill Factor").FittedValue = FF;

      // The throw comes after every parameter has been stored, so results from the steps that
      // succeeded stay in _parameters even though the list is not returned.
      if(errors != string.Empty)
          throw new Exception(string.Format("Fitting Errors occurred:\n\n{0}\n",errors));

      return _parameters;
    }

    /// <summary>
    /// Recomputes power from the two dataArray rows instead of returning PowerCurve; the length of
    /// row 0 sets the count.
    /// </summary>
    public List<double> getPowerCurve()
    {
      List<double> power = new List<double>();

      for (int i = 0; i < dataArray[0].GetLength(0); i++)
      {
        power.Add(dataArray[0][i] * dataArray[1][i]);
      }
      return power;
    }

    /// <summary>
    /// Performs the non-linear least squares fitting using the DataFit library to get Isc and Rsc 
    /// </summary>
    /// <returns>the r^2 of this fit</returns>
    public double getIscRsc()
    {
      double r2 = 0;

      try
      {
        // The window ends halfway from Isc_idx to Pmax_idx, or at the end of the data when the row
        // is no longer than Pmax_idx / 2, and it starts at 80% of Isc_idx. For example, Isc_idx 10
        // and Pmax_idx 40 give rows 8 to 24.
        int linearUpper = (dataArray[0].GetLength(0) > (Pmax_idx / 2) ? ((Pmax_idx - Isc_idx) / 2) + Isc_idx : dataArray[0].GetLength(0));
        int linearLower = Isc_idx == 0 ? Isc_idx : (int)Math.Floor((double)Isc_idx * 0.8);

        Array linearDataArray = Array.CreateInstance(typeof(double), linearUpper - linearLower, 2);

        Rsc = 0;
        // An empty window skips the regression and returns 0.
        if ((linearUpper - linearLower) <= 0)
        {
          if (((double)dataArray[0][0]) < 2)
          {
            AnalysisParameter param = getOrCreateParameter("Isc");
            Isc = ((double)dataArray[0][1]);
            param.FittedValue = Isc;
          }
          return 0;
        }

        int ii = 0;
        for (int i = linearLower; i < linearUpper; i++)
        {
          linearDataArray.SetValue(dataArray[0][i], ii, 0);
          linearDataArray.SetValue(dataArray[1][i], ii, 1);
          ii++;
        }
        
        DataFitX2.DataCollection linearData = new DataFitX2.DataCollection();
        linearData.ImportSeriesFromArray(ref linearDataArray, ref nameArray);
        // nameArray must name the series Voltage and Current; Voltage is the regression X and
        // Current is the Y.
        linearData["Voltage"].RegressionKey = "X";
        linearData["Current"].RegressionKey = "Y";

        DataFitX2.ModelDefinition linearModelDef = new DataFitX2.ModelDefinition();
        linearModelDef.Description = "Light IV ISC, RSC";
        // A straight line whose intercept is Isc; only Isc gets an initial estimate, taken from
        // the constructor scan.
        linearModelDef.F1 = "((x * RSc) + Isc)";
        linearModelDef.Y = "F1";

        DataFitX2.NonlinearRegression linearModel = new DataFitX2.NonlinearRegression();
        linearModel.DefineUserModelSub(linearModelDef);
        linearModel.RegressionParameters["Isc"].InitialEstimate = Isc_0;
        
        linearModel.MaxIterations = 100;
        linearModel.MaxUnchangedIterations = 10;
        linearModel.RegressionTolerance = 0.0000000001;
        linearModel.FitCollection(linearData);
        
        // Rsc is stored as the magnitude of the inverse slope, so a slope of -0.002 gives 500. An
        // unsolved fit writes the DataFit log to log.txt in the working directory and leaves r2 at
        // 0.
        if (linearModel.IsSolved == true)
        {
          AnalysisParameter param = getOrCreateParameter("Isc");
          Isc = linearModel.RegressionParameters["Isc"].Value;
          param.FittedValue = Isc;

          param = getOrCreateParameter("Rsc");
          Rsc = Math.Abs(1 / linearModel.RegressionParameters["Rsc"].Value);
          param.FittedValue = Rsc;

          r2 = linearModel.R2;
        }
        else
        {
          linearModel.SaveLog("log.txt");
        }
      }
      catch (Exception e)
      {
          new FenmelinException(e);
          // The prefix added here is what Fit collects into its error text.
          throw new Exception("Exception finding ISC RSC: " + e.Message + "\n\n");
      }
      return r2;
    }

    /// <summary>
    /// Performs the non-linear least squares fitting using the DataFit library to get Voc and Roc 
    /// </summary>
    /// <returns>the r^2 of this fit</returns>
    public double getVocRoc()
    {
      double r2 = 0;

      try
      {
        // When Voc_idx is the last index, which includes the constructor's no-crossing fallback,
        // no fit runs and Voc is read straight from dataArray[1].
        if (Voc_idx == dataArray[0].Length - 1)
        {
          AnalysisParameter param = getOrCreateParameter("Voc");
          Voc = dataArray[1][Voc_idx];
          param.FittedValue = Voc;
          return 0;
        }

        // The window starts halfway back toward Pmax_idx and extends past Voc_idx by 20% of that
        // span, or by at least 4 rows, capped at the data length. For example, Voc_idx 60 and
        // Pmax_idx 40 give a lower bound of 50 and an extension of max(2, 4) = 4, so rows 50 to 63
        // are used.
        int linearLower = Voc_idx - Math.Abs((int)((Voc_idx - Pmax_idx) / 2));
        int linearUpper = ((int)Math.Ceiling((double)(Voc_idx - linearLower) * 0.2) + Voc_idx) > (Voc_idx + 4) ? ((int)Math.Ceiling((double)(Voc_idx - linearLower) * 0.2) + Voc_idx) : Voc_idx + 4;   //this means at least 5 data points; 1 used to calculate Voc (before) + 4 used to fit
        linearUpper = linearUpper > dataArray[0].GetLength(0) ? dataArray[0].GetLength(0) : linearUpper;

        Array linearDataArray = Array.CreateInstance(typeof(double), linearUpper - linearLower, 2);

        Roc = 0;
        int ii = 0;
        for (int i = linearLower; i < linearUpper; i++)
        {
          linearDataArray.SetValue(dataArray[0][i], ii, 0);
          linearDataArray.SetValue(dataArray[1][i], ii, 1);
          ii++;
        }

        DataFitX2.DataCollection linearData = new DataFitX2.DataCollection();
        linearData.ImportSeriesFromArray(ref linearDataArray, ref nameArray);
        // The axes are swapped relative to getIscRsc: current is X, so the constant term Voc is
        // the voltage at zero current and Roc is the slope there.
        linearData["Voltage"].RegressionKey = "Y";
        linearData["Current"].RegressionKey = "X";

        DataFitX2.ModelDefinition linearModelDef = new DataFitX2.ModelDefinition();
        linearModelDef.Description = "Light IV VOC, ROC";
        linearModelDef.F1 = "((a * (x ^ 2)) + (Roc * x) + Voc)";
        linearModelDef.Y = "F1";

        DataFitX2.NonlinearRegression linearModel = new DataFitX2.NonlinearRegression();
        linearModel.DefineUserModelSub(linearModelDef);
        linearModel.RegressionParameters["Voc"].InitialEstimate = Voc_0;
        
        linearModel.MaxIterations = 100;
        linearModel.MaxUnchangedIterations = 10;
        linearModel.RegressionTolerance = 0.0000000001;
        linearModel.FitCollection(linearData);
        
        if (linearModel.IsSolved == true)
        {
          // Voc keeps its sign; only the stored Roc parameter is made non-negative, while the Roc
          // field keeps the raw value.
          Voc = linearModel.RegressionParameters["Voc"].Value;
          Roc = linearModel.RegressionParameters["Roc"].Value;
          getOrCreateParameter("Voc").FittedValue = Voc;
          getOrCreateParameter("Roc").FittedValue = Math.Abs(Roc);
          r2 = linearModel.R2;
        }
        else
        {
          linearModel.SaveLog("log.txt");
        }
      }
      catch (Exception e)
      {
        // This path does not log the error itself; Fit's catch logs the wrapped exception.
        throw new Exception("Exception finding VOC ROC: " + e.Message + "\n\n");
      }
      return r2;
    }

    /// <summary>
    /// Performs the non-linear least squares fitting using the DataFit library to find P(max)
    /// </summary>
    /// <returns>the r^2 of this fit</returns>
    public double getVMaxP()
    {
      double r2 = 0;

      try
      {
        // sign is -1 when the extreme lies above the first sample's power. Walking outward from
        // Pmax_idx, each loop then stops at the first point that is less extreme than 80% of
        // Pmax_0. For example, a peak of 2 gives the stop test "power below 1.6".
        int sign = 1;
        if (PowerCurve[Pmax_idx] > PowerCurve[0])
          sign = -1;

        int pCurveLeft = 0;
        int pCurveRight = 0;

        for (int i = Pmax_idx; i >= 0; i--)
        {
          if ((sign * PowerCurve[i]) > (sign * Pmax_0 * 0.8))
          {
            pCurveLeft = i;
            break;
          }
        }

        for (int i = Pmax_idx; i <= PowerCurve.GetUpperBound(0); i++)
        {
          if ((sign * PowerCurve[i]) > (sign * Pmax_0 * 0.8))
          {
            pCurveRight = i;
            break;
          }
        }

        // A right-hand search that never stops leaves pCurveRight at 0 and ends here; the method
        // returns -1 instead of an r2, with VMaxP and PMax unchanged.
        if (pCurveRight <= pCurveLeft)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < PowerCurve.Length; i++)
            {
                sb.Append(PowerCurve[i]).Append("\r\n");
            }
          return -1;
        }
        
        Array pCurve = Array.CreateInstance(typeof(double), pCurveRight - pCurveLeft, 2);
        Array names = Array.CreateInstance(typeof(string), 2);
        names.SetValue("Voltage", 0);
        names.SetValue("Power", 1);
        int ii = 0;
        // The right bound is exclusive, so the point that ended the right-hand search is not
        // fitted.
        for (int i = pCurveLeft; i < pCurveRight; i++)
        {
            pCurve.SetValue(dataArray[1][i], ii, 0);
            pCurve.SetValue(PowerCurve[i], ii, 1);
          ii++;
        }

        DataFitX2.DataCollection pData = new DataFitX2.DataCollection();
        pData.ImportSeriesFromArray(ref pCurve, ref names);
        pData["Voltage"].RegressionKey = "X";
        pData["Power"].RegressionKey = "Y";

        DataFitX2.ModelDefinition pModelDef = new DataFitX2.ModelDefinition();
        pModelDef.Description = "Light IV VMaxP";
        pModelDef.F1 = "(((a * x ^ 3)/3) + ((b * x ^ 2)/2) + (c*V) + d)";
        pModelDef.Y = "F1";

        DataFitX2.NonlinearRegression pModel = new DataFitX2.NonlinearRegression();
        pModel.DefineInternalModel(3);

        pModel.MaxIterations = 100;
        pModel.MaxUnchangedIterations = 10;
        pModel.RegressionTolerance = 0.0000000001;
        pModel.FitCollection(pData);

          if (pModel.IsSolved == true)
          {
              double regressionParamA = pModel.RegressionParameters["a"].Value;
              double regressionParamB = pModel.RegressionParameters["b"].Value;
              double regressionParamC = pModel.RegressionParameters["c"].Value;
              double regressionParamD = pModel.RegressionParameters["d"].Value;

              // Scaling a by 3 and b by 2 turns the cubic's coefficients into those of its
              // derivative, 3a x^2 + 2b x + c. VMaxP is the root of that derivative chosen by
              // sign, and PMax evaluates a x^3 + b x^2 + c x + d at it. A negative discriminant
              // makes Math.Sqrt return NaN, which then carries into both values.
              regressionParamA *= 3;
              regressionParamB *= 2;
              VMaxP = (-regressionParamB + (sign * (Math.Sqrt(regressionParamB * regressionParamB - 4 * regressionParamA * regressionParamC)))) / (2 * regressionParamA);
              PMax = ((regressionParamA / 3) * (VMaxP * VMaxP * VMaxP)) + ((regressionParamB / 2) * (VMaxP * VMaxP)) + (regressionParamC * VMaxP) + regressionParamD;

              getOrCreateParameter("VMaxP").FittedValue = VMaxP;
              getOrCreateParameter("PMax").FittedValue = PMax;
              r2 = pModel.R2;
          }
          else
          {
              // An unsolved fit writes the DataFit log to a fixed absolute path and leaves VMaxP
              // as it was, and getIMaxP then uses that value.
              pModel.SaveLog(@"C:\log.txt");
          }
      }
      catch (Exception e)
      {
          new FenmelinException(e);
          throw new Exception("Exception finding VMaxP: " + e.Message + "\n\n");
      }
      return r2;
    }

    /// <summary>
    /// Performs the DataFit library to get the second degree polynomial fit I(Vmp)
    /// </summary>
    /// <returns>the r^2 of this fit</returns>
    public double getIMaxP()
    {
      double r2 = 0;
      try
      {
        // Takes up to five rows on each side of Pmax_idx, with the upper bound exclusive and
        // clipped to the data; for example, Pmax_idx 3 gives rows 0 to 7.
        int linearUpper = (dataArray[0].GetLength(0) > (Pmax_idx + 5) ? (Pmax_idx + 5) : dataArray[0].GetLength(0));
        int linearLower = (Pmax_idx - 5 < 0) ? 0 : Pmax_idx - 5;
        Array linearDataArray = Array.CreateInstance(typeof(double), linearUpper - linearLower, 2);
        
        Rsc = 0;
        int ii = 0;
        for (int i = linearLower; i < linearUpper; i++)
        {
          linearDataArray.SetValue(dataArray[0][i], ii, 0);
          linearDataArray.SetValue(dataArray[1][i], ii, 1);
          ii++;
        }

        DataFitX2.DataCollection linearData = new DataFitX2.DataCollection();
        linearData.ImportSeriesFromArray(ref linearDataArray, ref nameArray);
        linearData["Voltage"].RegressionKey = "X";
        linearData["Current"].RegressionKey = "Y";

        DataFitX2.ModelDefinition linearModelDef = new DataFitX2.ModelDefinition();
        linearModelDef.Description = "Light IV IMaxP";
        linearModelDef.F1 = "(a*x^2 +b*x + c)";
        linearModelDef.Y = "F1";

        DataFitX2.NonlinearRegression linearModel = new DataFitX2.NonlinearRegression();
        linearModel.DefineUserModelSub(linearModelDef);

        linearModel.MaxIterations = 100;
        linearModel.MaxUnchangedIterations = 10;
        linearModel.RegressionTolerance = 0.0000000001;
        linearModel.FitCollection(linearData);

        if (linearModel.IsSolved == true)
        {
          double a = linearModel.RegressionParameters["a"].Value;
          double b = linearModel.RegressionParameters["b"].Value;
          double c = linearModel.RegressionParameters["c"].Value;

          // IMaxP is the fitted quadratic evaluated at getVMaxP's VMaxP rather than at a sampled
          // point; a VMaxP of 0 gives just c.
          IMaxP = (a * VMaxP * VMaxP) + (b * VMaxP) + c;

          getOrCreateParameter("IMaxP").FittedValue = IMaxP;
          r2 = linearModel.R2;
        }
        else
        {
          linearModel.SaveLog("log.txt");
        }
      }
      catch (Exception e)
      {
        throw new Exception("Exception finding IMaxP: " + e.Message + "\n\n");
      }
      return r2;
    }
  }
}
