/*
 * Reads groups of devices from an XML file into configuration objects: each group element becomes
 * one instance holding its RDE entries, optional washer IO entries, a reference RDE and timing
 * settings. GetConfigurations loads the fixed file path and then builds a name lookup by address
 * for each group. Loading checks device addresses against a static set that is reset per load, so
 * duplicates are found across all groups in the file. Timing attributes are reduced to an
 * acquisition interval and a count of averages, whose product GetSamplingInterval returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Net;

namespace Fenmelin.SMS
{
	public class SmsConfiguration
	{
		public static string rde_groups_file_name = @"c:\fenmelin\rde_logger_groups.xml";
		public static string DataDumpFilePath = null;
        public static string AcquisitionDatabaseConnectionString;
        /// <summary>
        /// Addresses already claimed during the current load. It is reset at the start of
        /// LoadSystemsFromXml and shared by every group, RDE and washer IO entry.
        /// </summary>
        private static HashSet<IPAddress> _devices = new HashSet<IPAddress>();

		/// <summary>
		/// Currently we just support one sync database. Eventually, we should be able to support multiple synchronization databases
		/// </summary>		
		public string SynchronizationDatabaseConnectionString;
		public string MainGraphTitle;
		public bool AcquirePowerIndex;
		public double? PauseStorageIrradianceThreshold;
		public TimeSpan? AcquisitionInterval;
        public int NumberOfAveragesPerSample = 1;
	    public static TimeSpan? DataSynchronizationInterval;

		public RdeUserConfig ReferenceRde;
		public string SmsName;
		public string SmsDescription;
		public List<RdeUserConfig> AllRdes = new List<RdeUserConfig>();

		public Dictionary<string, string> RdeNamesByIpAddress = new Dictionary<string, string>();

        public TimeSpan GetSamplingInterval()
        {
            // The interval is truncated to whole milliseconds before it is multiplied, so a
            // 1-minute acquisition with 12 averages gives 60000 × 12 ms, which is 12 minutes. This
            // throws if AcquisitionInterval is null, which ConfigureTiming never leaves it for a
            // configuration built by LoadSystemsFromXml.
            return new TimeSpan(0, 0, 0, 0, (int)AcquisitionInterval.Value.TotalMilliseconds * NumberOfAveragesPerSample);
        }
        
		public static List<SmsConfiguration> GetConfigurations()
		{
		    var result = LoadSystemsFromXml(rde_groups_file_name);

		    foreach (var config in result)
		    {
		        foreach (var rdeUserConfig in config.AllRdes)
		        {
		            // A later RDE with the same address string overwrites the earlier name.
		            config.RdeNamesByIpAddress[rdeUserConfig.IpAddress] = rdeUserConfig.Name;
		        }
		    }

		    return result;
		}

		public static List<SmsConfiguration> LoadSystemsFromXml(string fileName)
		{
		    _devices = new HashSet<IPAddress>();
		    double pauseStorageThreshold;
		    TimeSpan aTimeSpan;
		    var errorMessage = "Error loading system configuration from " + fileName;
			var systemList = new List<SmsConfiguration>();
			var xDoc = new XmlDocument();
			// With no resolver, external resources referenced by the document are not fetched
			// during Load.
			xDoc.XmlResolver = null;

            try
            {
                xDoc.Load(fileName);
            }
            catch(Exception ex)
            {
                MessageBox.Show(string.Format("Could not load {0}. Please make sure file exists and is accessible", fileName));
                new FenmelinException(ex);
                // A file that cannot be read yields null, unlike the empty list returned for a
                // document without a root.
                return null;
            }

			XmlElement root = xDoc.DocumentElement;
			if (root == null)
			{
                new FenmelinException(errorMessage);
                MessageBox.Show(errorMessage);
				return systemList;
			}

			var groupNodeList = root.SelectNodes("/groups/group");
            if (groupNodeList == null)
            {
                new FenmelinException(errorMessage);
                MessageBox.Show(errorMessage);
                return systemList;
            }

			foreach (XmlNode systemNode in groupNodeList) 
			{
                try
                {
                    var config = new SmsConfiguration();
				    config.SmsName = SystemInitializer.GetAttribute(systemNode, "name");
				    config.SmsDescription = SystemInitializer.GetAttribute(systemNode, "description");
				    // This test is case-insensitive and gives false when the attribute is absent.
				    // The RDE flags below need exactly lowercase "true".
				    config.AcquirePowerIndex = "true".Equals((SystemInitializer.GetAttribute(systemNode, "acquire_power_index") ?? "false").ToLower());
				    // Missing or non-numeric values become null rather than zero.
				    config.PauseStorageIrradianceThreshold 
						    = (double.TryParse(SystemInitializer.GetAttribute(systemNode, "pause_storage_irradiance_threshold"), out pauseStorageThreshold)) ? pauseStorageThreshold : (double?)null;

                    // Either attribute may be absent or unparsable. ConfigureTiming picks defaults
                    // based on which ones are present.
                    config.ConfigureTiming(
                                (TimeSpan.TryParse(SystemInitializer.GetAttribute(systemNode, "acquisition_interval"), out aTimeSpan)) ? aTimeSpan : (TimeSpan?)null,
                                (TimeSpan.TryParse(SystemInitializer.GetAttribute(systemNode, "sampling_interval"), out aTimeSpan)) ? aTimeSpan : (TimeSpan?)null
                    );

				    /* Load rdes */
				    var orderCounter = 0; 
				    // orderCounter is shared with washer IO entries, while rdeOrderCounter counts
				    // RDEs only. An RDE with one washer IO followed by a second RDE gives Order 0,
				    // 1, 2 and RdeOrder 0, 1.
				    var rdeOrderCounter = 0;
				    foreach (XmlNode node in systemNode.SelectNodes("./rde"))
				    {
				        var aRdeConfig = new RdeUserConfig()
				        {
				            IsReference = SystemInitializer.GetAttribute(node, "reference").Equals("true"),
				            IpAddress = SystemInitializer.GetAttribute(node, "ip_address"),
				            Name = SystemInitializer.GetAttribute(node, "name"),
				            Description = SystemInitializer.GetAttribute(node, "description"),
				            IsFake = "true".Equals(SystemInitializer.GetAttribute(node, "is_fake")),
				            AcquirePower = "true".Equals(SystemInitializer.GetAttribute(node, "acquire_power")),
				            Order = orderCounter++,
				            RdeOrder = rdeOrderCounter++
				        };

				        // If several washer_io children exist, each one uses an order number and
				        // registers its address, but only the last is kept.
				        WasherIoConfig washerIoConfig = null;
				        foreach (
				            XmlNode washerIoNode in node.SelectNodes("./washer_io"))
				        {
				            // Errors here, including an unparsable address or a duplicate, are
				            // handed to FenmelinException, and the loop continues with the next
				            // washer_io.
				            try
				            {
				                washerIoConfig = new WasherIoConfig();
				                washerIoConfig.IpAddress = SystemInitializer.GetAttribute(washerIoNode, "ip_address");
				                washerIoConfig.Order = orderCounter++;

				                var deviceAddress = IPAddress.Parse(washerIoConfig.IpAddress);
				                if (_devices.Contains(deviceAddress))
				                    throw new Exception(string.Format("Duplicate device IP Address found: {0}!", deviceAddress));

				                _devices.Add(deviceAddress);
				                washerIoConfig.IsFake = ("true".Equals(SystemInitializer.GetAttribute(washerIoNode, "is_fake")));
				            }
				            catch (Exception ex)
				            {
				                new FenmelinException(ex);
				            }
				        }
				        aRdeConfig.WasherIoConfig = washerIoConfig;

				        // The washer IO address is registered first, so an RDE that shares its own
				        // washer's address is reported as a duplicate. The RDE is still added
				        // either way.
				        try
				        {
				            var deviceAddress = IPAddress.Parse(aRdeConfig.IpAddress);
				            if (_devices.Contains(deviceAddress))
				                throw new Exception(string.Format("Duplicate device IP Address found: {0}!", deviceAddress));
				            
				            _devices.Add(deviceAddress);
				        }
				        catch (Exception ex)
				        {
				            new FenmelinException(ex);
				        }

				        config.AllRdes.Add(aRdeConfig);
				        if (aRdeConfig.IsReference)
				        {
				            // Only the first RDE flagged as reference is kept.
				            if (config.ReferenceRde == null)
				            {
				                config.ReferenceRde = aRdeConfig;
				            }
				            else
				            {
				                new FenmelinException("More than one reference RDE found. Using first found, ignoring rest.");
				            }
				        }
				    }
				    systemList.Add(config);
				}
				catch (Exception e)
				{
					// Any exception that escapes a group drops that whole group, and later groups
					// still load.
					MessageBox.Show("Invalid configuration:\n" + e);
				}
			}
			return systemList;
		}

	    /// <summary>
	    /// Derives AcquisitionInterval and NumberOfAveragesPerSample so that their product matches
	    /// or just exceeds the requested sampling interval. With neither value it uses 1 minute ×
	    /// 12 averages. With only sampling it takes one acquisition per sample at that interval.
	    /// With only acquisition it uses one average.
	    /// </summary>
	    private void ConfigureTiming(TimeSpan? acquisitionInterval, TimeSpan? samplingInterval)
	    {
            var defaultAcqInterval = new TimeSpan(0, 1, 0);
            var defaultNumOfAverages = 12;

            if (!acquisitionInterval.HasValue && !samplingInterval.HasValue)
            {
                AcquisitionInterval = defaultAcqInterval; // faster acquisition and default sampling interval
                NumberOfAveragesPerSample = defaultNumOfAverages;

                return;
            }

            if (!acquisitionInterval.HasValue)
            {
                AcquisitionInterval = samplingInterval;
                NumberOfAveragesPerSample = 1;

                return;
            }

            if (!samplingInterval.HasValue)
            {
                NumberOfAveragesPerSample = 1;
            }
            else
            {
                var numAverages = samplingInterval.Value.TotalMilliseconds / acquisitionInterval.Value.TotalMilliseconds;
                // Rounding up keeps the sampling interval from being shorter than requested.
                // Acquisition 00:01:00 and sampling 00:05:30 give 5.5, so 6 averages and a
                // 6-minute GetSamplingInterval.
                NumberOfAveragesPerSample = (int) Math.Ceiling(numAverages);
            }

	        AcquisitionInterval = acquisitionInterval;
	    }
	}
}
