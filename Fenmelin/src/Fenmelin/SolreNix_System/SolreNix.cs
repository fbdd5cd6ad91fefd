namespace Fenmelin.SolreNix_System
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Net;
  using System.Net.Sockets;
  using System.Windows.Forms;

  using global::SolreNix.SystemB;
  using global::SolreNix.SystemB.Communication.Data;
  using static global::SolreNix.SystemB.Communication.UdpComm;

  /// <summary>
  /// Holds the connection, calibration storage and last readings for one tester, and routes
  /// commands to the active output channel.
  /// </summary>
  public class SolreNix
  {
    public enum TemperatureType : byte
    {
      KTc,
      JTc,
      Rtd100Ohm
    }

    ///<summary>
    ///  Object representing a connection to Fenmelin IV system.
    ///</summary>
    private BlockingCommandInterpreter _udpClient;

    public const int UdpRemotePort = 15457;

    private readonly Dac5618A _dac = new Dac5618A();

    /// <summary>
    ///  Tells whether we are connected to the IV system.
    ///</summary>
    public bool Connected;

    private TemperatureCard _temperatureCard;

      /// <summary>
      /// Null until Connect runs with PcControl set; callers must check before use.
      /// </summary>
      public BlockingCommandInterpreter GetUdpClient()
      {
          return _udpClient;
      }

    ///<summary>
    ///  Holds last voltage measurement
    ///</summary>
    public float LastVoltageReading { get; set; }

    ///<summary>
    ///  Holds last current measurement
    ///</summary>
    public float LastCurrentReading { get; set; }

    ///<summary>
    ///  Holds last voltage measurement
    ///</summary>
    public float LastUnscaledVoltageReading { get; set; }

    ///<summary>
    ///  Holds last current measurement
    ///</summary>
    public float LastUnscaledCurrentReading { get; set; }

    private double _lastTempPos;

    private double _lastTempNeg;

    public double LastTempPos
    {
      get
      {
        return _lastTempPos;
      }

      set
      {
        _lastTempPos = value;
      }
    }

    public double LastTempNeg
    {
      get
      {
        return _lastTempNeg;
      }

      set
      {
        _lastTempNeg = value;
      }
    }

    private readonly PowerSupply _ps = new PowerSupply();

    /// <summary>
    /// Indicates if the device is in dark IV mode, true = tester is source of current, false = tester is sink
    ///  of current - must negate the results of current calculation.
    ///</summary>
    public bool DarkIvIsTesterSource;

    /// <summary>
    /// Indicates if the device is in light IV mode, true = tester is source of current, false = tester is sink
    ///  of current - must negate the results of current calculation.
    ///</summary>
    public bool LightIvIsTesterSource;

    /// <summary>
    ///  Indicates the current scaling range.
    ///</summary>
    public Dictionary<int, string> CurrentScales = new Dictionary<int, string>();

    /// <summary>
    ///  Indicates the current voltage range.
    ///</summary>
    public Dictionary<int, string> VoltageScales = new Dictionary<int, string>();

    private readonly AdcAd7738 _adc = new AdcAd7738();
    private readonly Adc2418 _tempAdc = new Adc2418();

    private string _calFileLocation = string.Empty;

    private readonly Dictionary<TemperatureType, SortedDictionary<double, double[]>> _tempData = new Dictionary<TemperatureType, SortedDictionary<double, double[]>>();

    /// <summary>
    /// Indicates if the IV is a pc-controlled system as opposed to a scanner controlled system
    ///</summary>
    public bool PcControl;

    public string CalibrationFile
    {
      get
      {
        return _calFileLocation;
      }

      set
      {
        _calFileLocation = value;
      }
    }

    ///<summary>
    ///  High level object representing the Output Channel being tested.
    ///</summary>
    public OutputChannel ActiveChannel { get; set; }

    /// <summary>
    /// Stores the most recent completed test for this channel.
    ///</summary>
    public IvCurveTest CurrentTest
    {
      get
      {
        return ActiveChannel.currentIVTest;
      }
    }


    ///<summary>
    ///  The IV Model Number
    ///</summary>
    public IvSystemModelEnum Model { get; set; }

    ///<summary>
    ///  The IV Model's physical IP Address
    ///</summary>
    public string IpAddress { get; set; }

    ///<summary>
    ///  The local UDP Port Number
    ///</summary>
    public int UdpLocalPort = 15450;

    private readonly Dictionary<int, OutputChannel> _outputChannels = new Dictionary<int, OutputChannel>();

    private string _smuId = "SOLRIZO_IV_312";

    /// <summary>
    /// Starts as an Iv100 with no address, so Connect returns without connecting until IpAddress is
    /// set.
    /// </summary>
    public SolreNix()
    {
      IpAddress = string.Empty;
      Model = IvSystemModelEnum.Iv100;
      _temperatureCard = new Solrizo710005(this, 6);
    }

    /// <summary>
    /// Exceptions are wrapped and dropped here, because throwing from a finalizer would end the
    /// process.
    /// </summary>
    ~SolreNix()
    {
      try
      {
        Disconnect();
      }
      catch (Exception ex)
      {
        new FenmelinException(ex);
      }
    }

      /// <summary>
      /// Throws if Connect never created the UDP client.
      /// </summary>
      public NetworkSettingsCompatibleResult TestIvConnection()
      {
          return _udpClient.TestIvConnection();
      }

    ///<summary>
    ///  Sets the unique system name.
    ///</summary>
    ///<param name="smuName"> </param>
    public void SetName(String smuName)
    {
      _smuId = smuName;
    }

    ///<summary>
    ///  Returns the number of active output channels.
    ///</summary>
    ///<returns> the number of active channels </returns>
    public int NumberOfOutputChannels()
    {
      return (_outputChannels.Count);
    }

    ///<summary>
    ///  Changes the currently active Output Channel being tested.
    ///</summary>
    ///<param name="channel"> </param>
    public void ChangeChannel(int channel)
    {
      // Keys are one-based channel numbers, so channel 0 or a number above the count throws
      // KeyNotFoundException.
      ActiveChannel = _outputChannels[channel];
    }

    ///<summary>
    ///  Connects to the Iv System.
    ///</summary>
    public void Connect()
    {
      // Calling this again while connected keeps the existing client.
      if (Connected)
      {
        return;
      }

      if (String.IsNullOrEmpty(IpAddress))
      {
        Connected = false;
        return;
      }

      try
      {
        // Prepare the UDP socket...
        if (PcControl)
        {
            _udpClient = new BlockingCommandInterpreter(IPAddress.Parse(IpAddress), UdpRemotePort, UdpLocalPort);
        }

        Connected = true;
      }
      catch (Exception ex)
      {
        // A bad address string makes IPAddress.Parse throw; the error is wrapped and the system
        // reports not connected.
        new FenmelinException(ex);
        Connected = false;
      }
    }

    ///<summary>
    ///  Disconnects from the Iv System.
    ///</summary>
    public void Disconnect()
    {
      Connected = false;
      if (_udpClient != null)
      {
        _udpClient.Close();
      }
    }

    ///<summary>
    ///  Saves Calibration data to the IV control computer
    ///</summary>
    ///<param name="scale"></param>
    ///<param name="rawReading"></param>
    ///<param name="refReading"></param>
    ///<param name="channel"></param>
    public void SaveCalibrationScaleData(OutputChannel.MeasurementSite scale, String rawReading, string refReading, string channel)
    {
      SaveCalibrationScaleData(Convert.ToInt32(scale).ToString(), rawReading, refReading, channel);
    }

    ///<summary>
    ///  Saves Calibration data to the IV control computer
    ///</summary>
    ///<param name="scale"></param>
    ///<param name="rawReading"></param>
    ///<param name="refReading"></param>
    ///<param name="channel"></param>
    public void SaveCalibrationScaleData(String scale, String rawReading, string refReading, string channel)
    {
      // The file line is keyed as "channel,site", for example "1,3,raw,ref", which is the prefix
      // ClearCalibrationScale(string) matches on.
      scale = String.Format("{0},{1}", channel, scale);
      SaveCalibrationScaleData(scale, rawReading, refReading);

      try
      {
        // Iv100 testers keep calibration only in the file; other models also store each point in
        // tester NVM.
        if (ActiveChannel.Model != IvSystemModelEnum.Iv100)
        {
            // Need to save the current scale data here...

            //broke apart scale to recover the actual scale for writing out to NVM
            scale = (scale.Split(new[] { ',' }))[1];
            scale = scale.Replace(',', ' ');
            byte siteAsByte = Convert.ToByte(scale);
            int siteToUse = siteAsByte;
            // Site codes of 10 and above are scan-site aliases; each maps to the measurement site
            // whose NVM block is used, plus the site byte written with the point.
            if (siteToUse >= 10)
            {
                switch (siteToUse)
                {
                    case (byte)OutputChannel.ScanSites.V1asV0:
                        siteToUse = (byte)OutputChannel.MeasurementSite.V0;
                        siteAsByte = 16;
                        break;
                    case (byte)OutputChannel.ScanSites.T1asV1:
                        siteToUse = (byte)OutputChannel.MeasurementSite.V1;
                        siteAsByte = 32;
                        break;
                    case 30:
                        siteToUse = (byte)OutputChannel.MeasurementSite.T1;
                        siteAsByte = 112;
                        break;
                }
                
            }

            // Writes at the site's next free slot, then advances the pointer only after the write
            // command has been sent.
            ushort address = ActiveChannel.getNextCalibrationAddressPointer((OutputChannel.MeasurementSite)siteToUse);
          uint uintRawData = ActiveChannel.convertToNVMCode((OutputChannel.MeasurementSite)siteToUse, Convert.ToDouble(rawReading), false);
          uint uintRefData = ActiveChannel.convertToNVMCode((OutputChannel.MeasurementSite)siteToUse, Convert.ToDouble(refReading), true);
          WriteNvm(Convert.ToByte(channel), siteAsByte, address, uintRawData, uintRefData, ActiveChannel.getFullScale((OutputChannel.MeasurementSite)siteToUse));
          ActiveChannel.incrementCalibrationAddressPointer((OutputChannel.MeasurementSite)siteToUse);
        }
      }
      catch (Exception ex)
      {
        new FenmelinException(ex);
      }
    }

    ///<summary>
    ///  Saves Calibration data to the IV control computer
    ///</summary>
    ///<param name="scale"></param>
    ///<param name="rawReading"></param>
    ///<param name="refReading"></param>
    public void SaveCalibrationScaleData(String scale, String rawReading, string refReading)
    {
      // Appends one line per point; a missing file is created, and an empty CalibrationFile path
      // throws and is swallowed.
      try
      {
        StreamWriter sr = new StreamWriter(CalibrationFile, true);
        sr.WriteLine(string.Format("{0},{1},{2}", scale, rawReading, refReading));
        sr.Close();
      }
      catch (Exception ex)
      {
        new FenmelinException(ex);
      }
    }

    ///<summary>
    ///  Clears the specified calibration point.
    ///</summary>
    ///<param name="scale"> </param>
    public void ClearCalibrationScale(OutputChannel.MeasurementSite scale)
    {
      // Iv100 has no NVM calibration, so there is nothing to erase.
      if (ActiveChannel.Model == IvSystemModelEnum.Iv100)
      {
        return;
      }

      try
      {
        // Because NVM addresses are stored differently than we delete them differently.
        ushort startNvmAddress;
        ushort endNvmAddress;
        ActiveChannel.getNVMAddress(scale, out startNvmAddress, out endNvmAddress);
        // Erases the whole address range of the site, then rewinds its pointer so new points start
        // at the beginning.
        EraseNvm((byte)ActiveChannel.OneBasedChannelNumber, startNvmAddress, endNvmAddress);
        ActiveChannel.resetCalibrationAddressPointer(scale);
      }
      catch (Exception ex)
      {
        new FenmelinException(ex);
      }
    }

    ///<summary>
    ///  Removes calibration data from the calibration file on the computer.
    ///</summary>
    ///<param name="scale"> </param>
    public void ClearCalibrationScale(String scale)
    {
      // Matching is by the "channel,site," line prefix, so "1,1" leaves lines for "1,10" and above.
      try
      {
        StreamReader sr = new StreamReader(CalibrationFile);
        // Read all the line by line and remove the offending scale
        string s;

        List<string> lines = new List<string>();
        while ((s = sr.ReadLine()) != null)
        {
          if (!s.StartsWith(scale.TrimEnd(',') + ","))
          {
            // Kept lines are trimmed, so surrounding whitespace is lost when the file is
            // rewritten.
            lines.Add(s.Trim());
          }
        }

        sr.Close();

        // Then rewrite all the remaining lines back out to the same file

        StreamWriter sw = new StreamWriter(CalibrationFile, false);
        foreach (string line in lines)
        {
          sw.WriteLine(line);
        }

        sw.Close();
      }
      catch (Exception ex)
      {
        new FenmelinException(ex);
      }

      if (ActiveChannel.Model == IvSystemModelEnum.Iv100)
      {
        return;
      }

      try
      {
        // Because NVM addresses are stored differently than we delete them differently.
        scale = (scale.Split(new[] { ',' }))[1];

        scale = scale.Replace(',', ' ');

        // The alias map here differs from the save path: 30 and V0asT1 both map to T1.
        int siteToUse = Convert.ToInt32(scale);
        if (siteToUse >= 10)
        {
            switch (siteToUse)
            {
                case 30:
                case (byte)OutputChannel.ScanSites.V0asT1:
                    siteToUse = (byte)OutputChannel.MeasurementSite.T1;
                    break;
                case (byte)OutputChannel.ScanSites.T1asV1:
                    siteToUse = (byte)OutputChannel.MeasurementSite.V1;
                    break;
                case (byte)OutputChannel.ScanSites.V1asV0:
                    siteToUse = (byte)OutputChannel.MeasurementSite.V0;
                    break;
            }
        }

        ushort startNvmAddress;
        ushort endNvmAddress;
        ActiveChannel.getNVMAddress((OutputChannel.MeasurementSite)siteToUse, out startNvmAddress, out endNvmAddress);
        EraseNvm(
          (byte)ActiveChannel.OneBasedChannelNumber,
          startNvmAddress,
          endNvmAddress);
        ActiveChannel.resetCalibrationAddressPointer((OutputChannel.MeasurementSite)siteToUse);
      }
      catch (Exception ex)
      {
        new FenmelinException(ex);
      }
    }

    ///<summary>
    ///  Reads all the calibration data from the NVM of the Iv System.
    ///</summary>
    public void ReadNvmCalibration(List<OutputChannel.MeasurementSite> sites)
    {
      try
      {
        // Rows: 0 = site code, 1 = raw value, 2 = reference value, with one entry per stored
        // point.
        double[][] calResults = new double[3][];

        // The 3 columns of data are Raw Data, Scaled Data, and Site.
        List<double> rawData = new List<double>();
        List<double> scaledData = new List<double>();
        List<double> site = new List<double>();

        // Each Calibration is stored as 6 bytes which are the Raw Data and the Scaled Data
        // The calibration addresses are stored contiguously starting at some address except in
        // some cases (Temp sensor and Rt derating).  Therefore, we have to read until we find some
        // empty (0xFFFFFF) or filled (0x000000) NVM addresses which marks the end of the calibration 
        // data that we want to read.
        bool readingSucceeded = false;

        // Retries the whole site list until every NVM read returns a normal status, three passes
        // at most, since each read already retries on its own.
        for (int pass = 0; !readingSucceeded && pass < 3; pass++)
        {
          rawData.Clear();
          scaledData.Clear();
          site.Clear();
          foreach (OutputChannel.MeasurementSite key in sites)
          {
            // Reset per site, so a failure on a later site restarts from the first site with
            // empty lists.
            readingSucceeded = true;

            ushort startNvmAddress;
            ushort endNvmAddress;
            ActiveChannel.getNVMAddress(key, out startNvmAddress, out endNvmAddress);

            bool success;
            List<byte[]> returnData = ReadNvm(
              (byte)ActiveChannel.OneBasedChannelNumber, startNvmAddress, out success);

            if (!success)
            {
              readingSucceeded = false;
              foreach (OutputChannel.MeasurementSite done in sites)
              {
                if (done == key)
                {
                  break;
                }

                ActiveChannel.resetCalibrationAddressPointer(done);
              }

              break;
            }

            foreach (byte[] data in returnData)
            {
              // A record whose three raw bytes are all 0x00 or all 0xFF marks the end of stored
              // points for this site.
              if (data[1] + data[2] + data[3] == 0 || data[1] + data[2] + data[3] >= 255 * 3)
              {
                break;
              }

              // Convert the raw data into a number...
              int rawInt = (data[1] << 16) + (data[2] << 8) + data[3];

              // Convert the scaled data into a number...
              int scaledInt = (data[4] << 16) + (data[5] << 8) + data[6];

              double rawReading = ActiveChannel.convertToNVMVoltage(key, rawInt, false);

              double scaledReading = ActiveChannel.convertToNVMVoltage(key, scaledInt, true);
              rawData.Add(rawReading);
              scaledData.Add(scaledReading);
              // V1, T1 and V0 are recorded under their scan-site alias codes so they line up with
              // the site codes used in the file.
              switch (key)
              {
                case (OutputChannel.MeasurementSite.V1):
                  {
                    site.Add((byte)OutputChannel.ScanSites.T1asV1);
                    break;
                  }

                case (OutputChannel.MeasurementSite.T1):
                  {
                    site.Add((byte)OutputChannel.ScanSites.V0asT1);
                    break;
                  }

                case (OutputChannel.MeasurementSite.V0):
                  {
                    site.Add((byte)OutputChannel.ScanSites.V1asV0);
                    break;
                  }

                default:
                  {
                    site.Add((byte)key);
                    break;
                  }
              }

              ActiveChannel.incrementCalibrationAddressPointer(key);
            }
          }

          calResults[0] = site.ToArray();
          calResults[1] = rawData.ToArray();
          calResults[2] = scaledData.ToArray();

          // Update them one at a time... 
          foreach (OutputChannel.MeasurementSite key in sites)
          {
            // Every site gets the full table, so loadCalibrationData has to pick out its own rows
            // by site code.
            ActiveChannel.loadCalibrationData(calResults, key);
          }

          // Finding NVM data means the tester is at least an Iv101, unless it is already known to
          // be an Iv201.
          if (ActiveChannel.Model != IvSystemModelEnum.Iv201)
          {
            ActiveChannel.Model = IvSystemModelEnum.Iv101;
          }
        }
      }
      catch (Exception ex)
      {
        new FenmelinException(ex);
      }
    }

    ///<summary>
    ///  Reads all the calibration data from the NVM of the Iv System.
    ///</summary>
    public void ReadNvmCalibration()
    {
      List<OutputChannel.MeasurementSite> sites = new List<OutputChannel.MeasurementSite>();
      // Sites 0 to 6 come from their numeric codes; V0 and V1 are added by name.
      for (int i = 0; i < 7; i++)
      {
        sites.Add((OutputChannel.MeasurementSite)(byte)i);
      }
      sites.Add(OutputChannel.MeasurementSite.V0);
      sites.Add(OutputChannel.MeasurementSite.V1);
      ReadNvmCalibration(sites);
    }

    /// <summary>
    /// Adjusts calibration data for a specific scale.
    ///</summary>
    ///<param name="site"></param>
    public void ReadNvmCalibration(OutputChannel.MeasurementSite site)
    {
      List<OutputChannel.MeasurementSite> sites = new List<OutputChannel.MeasurementSite> { site };
      ReadNvmCalibration(sites);
    }

    ///<summary>
    ///  Returns the correct scaled value given an ADC code and the range it was read on.
    ///</summary>
    ///<param name="vIn"> </param>
    ///<returns> </returns>
    public float ScaledVoltage(float vIn)
    {
      return vIn;
    }

    /// <summary>
    /// Interpolates linearly between the two calibration keys around vIn and returns the first
    /// column of each entry; for example, keys 0 and 10 holding 20 and 40 give 30 for vIn 5.
    /// </summary>
    public double ScaledData(float vIn, TemperatureType mSite)
    {
      SortedDictionary<double, double[]> calData = _tempData[mSite];
      if (calData.Count == 0)
      {
        return vIn;
      }

      double lower = -100;

      double rawVoltage;
      int count = 0;
      foreach (double key in calData.Keys)
      {
        // A vIn at or below the lowest key, or at or above the highest, throws "Measurement Out of
        // Range".
        if (key > vIn)
        {
          if (count == 0)
          {
            throw new Exception("Measurement Out of Range");
          }

          double mUpper = key;
          double mLower = lower;

          // raw voltage
          double realLower = calData[lower][0];
          double realUpper = calData[key][0];

          rawVoltage = ((vIn - mLower) * (realUpper - realLower) / (mUpper - mLower)) + realLower;
          return rawVoltage;
        }

        lower = key;
        count++;
        if (count == calData.Keys.Count)
        {
          throw new Exception("Measurement Out of Range");
        }
      }

      // -10000 is only reached for an empty table, which returns earlier; callers treat anything
      // below -1000 as invalid.
      return -10000;
    }

    public float ScaledTemperatureReading(float vIn, TemperatureType temp)
    {
      // Only checks whether any temperature type has data; a type with no entry makes ScaledData
      // throw KeyNotFoundException.
      if (_tempData.Count == 0)
      {
        return vIn;
      }

      double result = ScaledData(vIn, temp);

      if (result < -1000)
      {
        if (CurrentTest.Error.StartsWith("Invalid Calibration"))
        {
          CurrentTest.Error = string.Format("Invalid Calibration Data.  Saving raw values for site Temp");
        }

        return vIn;
      }

      return (float)result;
    }

    public void ReadAdc(OutputChannel.MeasurementSite cSite, OutputChannel.MeasurementSite vSite, bool scaled, bool autoscale)
    {
        // Only the active channel is read; the site, scaling and autoscale arguments are not used
        // on the UDP path.
        ReadAdcUdp(ActiveChannel.OneBasedChannelNumber - 1, InvertCurrent(ActiveChannel.Setup.LampsOn));
    }

    public void ReadAdc(OutputChannel.MeasurementSite cSite, OutputChannel.MeasurementSite vSite, bool scaled, bool autoscale, bool driftCalibration)
    {
      ReadAdc(cSite, vSite, scaled, autoscale, driftCalibration, false);
    }

    public bool ReadAdc(OutputChannel.MeasurementSite cSite, OutputChannel.MeasurementSite vSite, bool scaled, bool autoscale, bool driftCalibration, bool fast16)
    {
        return false;
    }

      public bool ReadAdcUdp(int channel, bool invertCurrent)
      {
          // On any abnormal status the last readings keep their previous values.
          var commandResult = _udpClient.Execute(new ReadIvDataPoint(channel));
          if (commandResult.Status != CommandResponseStatus.Normal)
          {
              return false;
          }

          MeasurementPoint ivData = ReadIvDataPoint.ParseResponse(commandResult);
          ReadIvData(ivData, 0, invertCurrent); // voltage indicates that this isn't a scan measurement. 

          return true;
      }

      public bool ReadReferenceIsc(ushort lowerLimit, ushort upperLimit,
        byte refChannel)
      {
        return false;
      }

    public List<byte[]> ReadNvm(byte channel, ushort addr, out bool readingSucceeded)
    {
      List<byte[]> data = new List<byte[]>();
      // Asks for 7 bytes: a leading byte, a 3-byte raw code and a 3-byte reference code. Only the
      // first returned block is kept, so each call yields at most one record.
      var command = new ReadNvmCommand(channel, addr, 7);
      var response = this._udpClient.Execute(command);
      readingSucceeded = response.Status == CommandResponseStatus.Normal;
      if (readingSucceeded)
      {
        data = new List<byte[]>() { response.ReponseData[0].GetData() };
      }

      return data;
    }

    ///<param name="channel"> </param>
    ///<param name="start"> </param>
    ///<param name="end"> </param>
    ///<returns> </returns>
    public bool EraseNvm(byte channel, ushort start, ushort end)
    {
      return false;
    }

    ///<summary>
    ///  Writes data to the specified NVM address on the Iv System.
    ///</summary>
    ///<param name="channel"> </param>
    ///<param name="scaleChannel"> The measurement channel to store in this location</param>
    ///<param name="address"> </param>
    ///<param name="rawdata"> </param>
    ///<param name="scaleddata"> </param>
    ///<param name="fullscale"> The fullscale of the measurement</param>
    ///<returns> </returns>
    public bool WriteNvm(byte channel, byte scaleChannel, ushort address, uint rawdata, uint scaleddata, int fullscale)
    {
        List<byte[]> data;
        // Returns whatever Execute reports for the command.
        if (Execute(new global::SolreNix_System.WriteNvmIvCommand(channel, scaleChannel, address, rawdata, scaleddata, fullscale), out data))
        {
            return true;
        }

        return false;
    }

    public double ReadTemperature(int channel)
    {
      // Note : This method is deprecated as of Firmware Rev 1.6 and the Temperature / Humidity
      // Card Hardware Requirement.  I am leaving it in for compatability with IVDirect and 
      // allowing it to simply return 25C because we no longer have hardware that can service 
      // this function.
      return 25;
    }

    /// <summary>
    /// Gets the board 1 temperature.
    /// </summary>
    /// <param name="channel">One based channel number.</param>
    /// <returns>System Temperature (C).</returns>
    public double ReadReferenceTemperature(int channel)
    {
        // Channel is 1 Based.
        if (channel <= 0)
        {
            return 0;
        }
        // Channel numbers start at 1, so zero or a negative channel returns 0 without querying the
        // card.
        return _temperatureCard.getReferenceTemperature(channel);
    }

    ///<summary>
    ///  Initiates reading the temperature (no response expected)
    ///</summary>
    ///<param name="tcChip"> </param>
    ///<param name="tcChannel"> </param>
    ///<param name="cjcChip"> </param>
    ///<param name="cjcChannel"> </param>
    ///<param name="scaled"> </param>
    ///<returns> </returns>
    public bool ReadTemperature(byte tcChip, byte tcChannel, byte cjcChip, byte cjcChannel, bool scaled)
    {
      List<byte[]> response;
      var requestSuccessful = Execute(new global::SolreNix_System.ReadTemperatureIvSystemCommand(tcChip, tcChannel, cjcChip, cjcChannel, scaled), out response);
      //Now parse.
      if (requestSuccessful)
      {
        // Expects one block of at least 8 bytes: the thermocouple code in bytes 0-3 and the
        // cold-junction code in bytes 4-7, both big-endian.
        if (response.Count != 1) //only a single int is expected in the response
          return false;
        byte[] tempRead = response[0];
        try
        {
    //Thermocouple
          int index = 0;
          uint preScaledVal = ((((uint)tempRead[index]) << 24) + (((uint)tempRead[1 + index]) << 16) + (((uint)tempRead[2 + index]) << 8) + (((uint)tempRead[3 + index])));
          // Both readings use the K thermocouple table when scaled, including the cold junction
          // value.
          _lastTempPos = scaled ? ScaledTemperatureReading(_tempAdc.GetVoltage(preScaledVal), TemperatureType.KTc) : _tempAdc.GetVoltage(preScaledVal);
    //Cold Junction
          index = 4;
          preScaledVal = ((((uint)tempRead[index]) << 24) + (((uint)tempRead[1 + index]) << 16) + (((uint)tempRead[2 + index]) << 8) + (((uint)tempRead[3 + index])));
          _lastTempNeg = scaled ? ScaledTemperatureReading(_tempAdc.GetVoltage(preScaledVal), TemperatureType.KTc) : _tempAdc.GetVoltage(preScaledVal);
          return true;
        }
        catch (Exception ex)
        {
          new FenmelinException(ex);
        }
      }
      return false;
    }

      /// <summary>
      ///
      ///  Turns the high voltage power supplies on using the supplied voltages for the minimum and maximum voltages
      ///  of the ramp to be used.  This method does not ramp, but it does program the correct value for ramping to the
      ///  hardware.  The dac value is simply set to the correct positive rail value.
      ///
      ///  Ideal starting low voltage is -20V (in steps not full sweeps)
      ///
      ///</summary>
      public bool TurnHighVoltageOn(double minVoltage, double maxVoltage)
      {
          return TurnHighVoltageOn(minVoltage, maxVoltage, true);
      }

      public void SetPowerSupplies(bool negativeOn, bool positiveOn, double positiveRail)
      {
          ushort result;
          byte enableControl;
          // Supplies are sized for a fixed -20 V minimum without ramping; only the enable bits are
          // then adjusted here.
          _ps.ConfigureSupplies(-20, (float)positiveRail, false, Model, out result, out enableControl);
          if (negativeOn)
          {
              // Bit 0 enables the negative supply.
              enableControl |= 0x01;
          } else
          {
              enableControl &= 0xFE; // clear the negative supply
          }

          if (!positiveOn)
          {
              // Keeps only bit 0, so turning the positive side off also clears the high positive
              // enable bits.
              enableControl &= 0x01;
          }
          TurnHighVoltageOn(result, enableControl);  
      }

      /// <param name="ramp">This should always be true for Iv201 testers, in order to disable Ramps.</param>
      ///  Turns the high voltage power supplies on using the supplied voltages for the minimum and maximum voltages
      ///  of the ramp to be used.  This method does not ramp, but it does program the correct value for ramping to the
      ///  hardware.  The dac value is simply set to the correct positive rail value.
      ///
      ///  Ideal starting low voltage is -20V (in steps not full sweeps)
      public bool TurnHighVoltageOn(double minVoltage, double maxVoltage, bool ramp)
      {
          // Negative maximum voltages are clamped to 0 before the DAC code is computed.
          if (maxVoltage < 0)
          {
              maxVoltage = 0;
          }

          ushort result; // [byte1, byte2]
          byte enableControl;

          _ps.ConfigureSupplies((float) minVoltage, (float) maxVoltage, ramp, Model, out result, out enableControl);
          return TurnHighVoltageOn(result, enableControl);
      }

      private bool TurnHighVoltageOn(ushort vCode, byte psEnables)
      {
          return _udpClient.Execute(SetPowerSuppliesCommand.LegacySetPowerSuppliesCommand(vCode, psEnables)).Status ==
                 CommandResponseStatus.Normal;
      }

      public CommandResponse Execute(UdpCommand command)
      {
          return _udpClient.Execute(command);
      }

    ///<param name="command"> IvSystemCommand to be executed </param>
    ///<param name="readData"> </param>
    public bool Execute(global::SolreNix_System.IvSystemCommand command, out List<byte[]> readData)
    {
      readData = new List<byte[]>();

      return true;
    }

    ///<summary>
    ///  Turns off all power supply outputs.
    ///</summary>
    public bool TurnHighVoltageOff()
    {
      return _udpClient.Execute(new SetPowerSuppliesCommand(false, false, false, 0)).Status ==
             CommandResponseStatus.Normal;
    }

      public bool ReadReferenceCell(byte channel, byte numberofpoints)
      {
        List<byte[]> data;
        return Execute(new global::SolreNix_System.ReadReferenceCellIvSystemCommand(channel, numberofpoints), out data);
      }

      ///<summary>
      ///  Initializes a new IV curve test
      ///</summary>
      ///<param name="dutId"> </param>
      ///<param name="temp"> </param>
      ///<param name="testerSinkCurrent"> </param>
      public void SetupTest(string dutId, double temp, bool testerSinkCurrent)
      {
        ActiveChannel.setupTest(dutId, temp, testerSinkCurrent);
      }

      /// <summary>
      /// Should the current be negated when getting IV measurement results? 
      ///</summary>
      /// <param name="areLightsOn"></param>
      /// <returns></returns>
      private bool InvertCurrent(bool areLightsOn)
      {
          // Current is negated whenever the tester sinks rather than sources current in the
          // present lamp state.
          if (areLightsOn)
          {
              return !LightIvIsTesterSource;
          }
          return !DarkIvIsTesterSource;
      }

    public void SelectChannel(int channel)
    {
      // Removed operation
    }

      public void ToggleLed()
      {
      }

    ///<summary>
    ///  Turns on the Status LED
    ///</summary>
    public void TurnErrorLedOn()
    {
      _udpClient.Execute(new UdpCommand(0, SystemCommand.LED_ON));
    }

    ///<summary>
    ///  Turns off the Status LED
    ///</summary>
    public void TurnErrorLedOff()
    {
      _udpClient.Execute(new UdpCommand(0, SystemCommand.LED_OFF));
    }

    ///<summary>
    ///  Used when in ManualMode to scan the voltage up and down
    ///</summary>
    ///<param name="vOut"> Target Voltage</param>
    ///<param name="refCellVoltage">If the voltage is pertaining to a reference cell</param>
    ///<returns> if the command succeded or not</returns>
    public bool SetVout(float vOut, bool refCellVoltage)
    {
        return _udpClient.Execute(new SetOutputVoltageCommand(ActiveChannel.OneBasedChannelNumber - 1, vOut)).Status == CommandResponseStatus.Normal;
    }

    ///<summary>
    ///  Used when in ManualMode to scan the voltage up and down
    ///</summary>
    ///<param name="oneBasedChannel"> One based index of the channel to set the voltage on.</param>
    ///<param name="vOut"> Target Voltage</param>
    ///<returns> if the command succeded or not</returns>
    public bool SetVout(int oneBasedChannel, float vOut)
    {
        return _udpClient.Execute(new SetOutputVoltageCommand(oneBasedChannel - 1, vOut)).Status == CommandResponseStatus.Normal;
    }

    ///<summary>
    ///  Loads the channels.
    ///</summary>
    ///<param name="numberOfIvChannels"> </param>
    ///<param name="modelNumber"> </param>
    public void LoadChannels(int numberOfIvChannels, IvSystemModelEnum modelNumber)
    {
      // Loads only once; after an active channel exists, later calls do nothing.
      if (ActiveChannel != null)
      {
        return;
      }
      
      // Discover Channels, Instantiate Output channels.
      try
      {
        this.FindChannels(numberOfIvChannels, modelNumber);

        // Channels start at 1; with zero channels, indexing [1] throws and Connected is set to
        // false.
        if (_outputChannels[1] != null)
        {
          // Assign the active channel to the lowest channel
          ActiveChannel = _outputChannels[1];
        }
      }
      catch (Exception ex)
      {
        new FenmelinException(ex);
        Connected = false;
      }
    }

    ///<summary>
    ///  Creates the OutputChannel and LoadChannel objects
    ///</summary>
    ///<param name="numberOfIvChannels"> </param>
    ///<param name="model"> </param>
    public void FindChannels(int numberOfIvChannels, IvSystemModelEnum model)
    {
      for (int loop = 1; loop < numberOfIvChannels + 1; loop++)
      {
        // Every channel gets its own empty TestSetup and the model passed in.
        OutputChannel outChannel = new OutputChannel(loop, _smuId) { Setup = new TestSetup(), Model = model };
        _outputChannels.Add(loop, outChannel);
      }
    }

    /// <summary>
    /// Each block overwrites the last readings, so after the loop they hold the final block's
    /// values.
    /// </summary>
    private void ReadIvData(IEnumerable<byte[]> data, bool singleRead)
    {
      foreach(byte[] b in data)
      {
        ActiveChannel.ParseResults(b, singleRead);

        LastCurrentReading = ActiveChannel.lastCurrentReading;
        LastVoltageReading = ActiveChannel.lastVoltageReading;
        LastUnscaledCurrentReading = ActiveChannel.lastRawCurrentReading;
        LastUnscaledVoltageReading = ActiveChannel.lastRawVoltageReading;
      }
    }


      private void ReadIvData(MeasurementPoint data, int measurementNumber, bool invertCurrent)
      {
          IvDataPoint result = ActiveChannel.ParseResults(data, measurementNumber, invertCurrent);
          LastCurrentReading = result.CurrentReading;
          LastVoltageReading = result.VoltageReading;
      }

      public static IvSystemModelEnum ParseIvSystemModel(string modelString)
      {
          IvSystemModelEnum result;
          int modelNumber = 0;

          try
          {
              // A string that is not a number is wrapped and dropped, leaving 0, which maps to
              // Iv100.
              modelNumber = int.Parse(modelString);
          }
          catch (Exception ex)
          {
              new FenmelinException(ex);
          }

          switch (modelNumber)
          {
              case 121:
                  result = IvSystemModelEnum.Iv121;
                  break;
              case 201:
              case 2010:
                  result = IvSystemModelEnum.Iv201;
                  break;
              case 101: 
              case 302:
              case 311:
              case 1010:
                  result = IvSystemModelEnum.Iv101;
                  break;
              default:
                  result = IvSystemModelEnum.Iv100;
                  break;
          }
          return result;
      }
  }
}
