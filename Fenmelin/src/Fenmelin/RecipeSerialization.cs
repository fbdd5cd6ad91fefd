/*
 * Saves a Recipe and its tasks to an XML file and reads such a file back into new Recipe, Task and
 * profile objects. SerializeRecipe writes a recipe element with its name and a tasks list. Each
 * task holds its settings, an optional light profile name, an optional temperature profile and one
 * iv element per IV profile channel. loadSerializedRecipe walks that layout and uses
 * readLightingProfile, readTemperatureProfile and ReadIVProfile for the profile elements. Both
 * directions catch every exception, wrap it in a FenmelinException and report failure only through
 * a false or null result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace Fenmelin
{
    class RecipeSerialization
    {
        
        /// <summary>
        /// Returns false on any failure. The FenmelinException is built but not thrown, and a
        /// writer that failed part way is not closed.
        /// </summary>
        public static bool SerializeRecipe(Recipe recipeToSave, string fileName)
        {
            // Set to true only after Close succeeds, so an exception at any earlier step leaves
            // the result false.
            bool success = false;
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings() { Indent = true };
                // Creates the file, or overwrites it if it already exists.
                XmlWriter writer = XmlWriter.Create(fileName, settings);
                writer.WriteStartDocument();
                //write a start tag for recipe
                writer.WriteStartElement("recipe");
                //add a name attribute to tag recipe
                writer.WriteStartAttribute("name");
                writer.WriteString(recipeToSave.Name);
                writer.WriteEndAttribute();

                //open a tasks tag
                writer.WriteStartElement("tasks");
                //loop through the tasks
                foreach (Task task in recipeToSave.GetTasks())
                {
                    //start a new task node
                    writer.WriteStartElement("task");
                    //add the name attribute to the task
                    writer.WriteStartAttribute("name");
                    writer.WriteString(task.Name);
                    writer.WriteEndAttribute();

                    //description name
                    writer.WriteElementString("description", task.Description);
                    // Values are written with ToString, and the loader reads them back with
                    // TimeSpan.Parse, Enum.Parse on the upper-cased text, and Convert.ToBoolean,
                    // so each element name here must match a case in loadSerializedRecipe.
                    writer.WriteElementString("tasklogging", task.LoggingTimeInterval.ToString());
                    writer.WriteElementString("taskstartmode", task.TaskStartMode.ToString());
                    writer.WriteElementString("taskstarttiming", task.TaskStartupTime.ToString());
                    writer.WriteElementString("taskrunmode", task.TaskRunMode.ToString());
                    writer.WriteElementString("taskruntiming", task.TaskRunTime.ToString());
                    writer.WriteElementString("arelightson", task.AreLightsOn.ToString());
                    writer.WriteElementString("cooldownstart", task.StartCoolDown.ToString());

                    //if the lightprofile is not null, save it
                    if (task.LightProfile != null)
                    {
                        //write the start of the node
                        writer.WriteStartElement("lightprofile");
                        //write the node attribute
                        writer.WriteStartAttribute("name");
                        // Only the light profile's name is stored; readLightingProfile rebuilds
                        // the profile from that name alone.
                        writer.WriteString(task.LightProfile.Name);
                        writer.WriteEndAttribute();
                        writer.WriteEndElement();
                    }
                    if (task.TempProfile != null)
                    {
                        writer.WriteStartElement("temperatureprofile");
                        writer.WriteStartAttribute("name");
                        writer.WriteString(task.TempProfile.Name);
                        writer.WriteEndAttribute();
                        writer.WriteElementString("setpoint", task.TempProfile.Setpoint.ToString());
                        writer.WriteElementString("setpointtolerance", task.TempProfile.SetpointTolerance.ToString());
                        // The ramp, startpoint and ramptime elements are written only for a ramp.
                        // The reader treats a missing ramp element as false and then does not look
                        // for the other two.
                        if (task.TempProfile.IsRamp)
                        {
                            writer.WriteElementString("ramp", task.TempProfile.IsRamp.ToString());
                            writer.WriteElementString("startpoint", task.TempProfile.Startpoint.ToString());
                            writer.WriteElementString("ramptime", task.TempProfile.RampTime.ToString());
                        }
                        writer.WriteEndElement();
                    }

                    //get the ivprofile list
                    List<IVProfile> ivProfiles = task.GetAllIV();
                    //if the count is 0, just skip it
                    if (ivProfiles.Count > 0)
                    {
                        //write out the main iv node
                        writer.WriteStartElement("ivprofile");
                        //for each node
                        foreach (IVProfile profile in ivProfiles)
                        {
                            //write the node
                            writer.WriteStartElement("iv");
                            //write the attribute
                            writer.WriteStartAttribute("channel");
                            // Each IV profile becomes one iv element keyed by its channel
                            // attribute; the order of channels follows GetAllIV.
                            writer.WriteString(profile.Channel.ToString());
                            writer.WriteEndAttribute();

                            //write out the values
                            writer.WriteElementString("startvoltage", profile.StartVoltage.ToString());
                            writer.WriteElementString("endvoltage", profile.EndVoltage.ToString());

                            writer.WriteElementString("currentlimitsinking", profile.CurrentLimitSinking.ToString());
                            writer.WriteElementString("currentlimitsourcing", profile.CurrentLimitSourcing.ToString());
                            // Some element names differ from the property names: NumberOfPoints is
                            // stored as numberofsteps and AveragingTime as averagingmode.
                            // ReadIVProfile reads them under the same names.
                            writer.WriteElementString("numberofsteps", profile.NumberOfPoints.ToString());
                            writer.WriteElementString("timebetween", profile.TimeBetween.ToString());
                            writer.WriteElementString("averagingmode", profile.AveragingTime.ToString());
                            // Numbers use the current culture's ToString and are read back with
                            // Convert, which also uses the current culture.
                            writer.WriteElementString("currentscale", profile.CurrentScale.ToString());
                            writer.WriteElementString("voltagescale", profile.VoltageScale.ToString());
                            writer.WriteElementString("lowestautoscale", profile.LowestAutoscale.ToString());
                            writer.WriteElementString("testersink", profile.IsTestSink.ToString());
                            writer.WriteElementString("mpptsweeppercentage", profile.MpptSweepPercent.ToString());
                            writer.WriteElementString("modulearea", profile.ModuleArea.ToString());
                            writer.WriteElementString("analysis", profile.IvAnalysis.ToString());
                            writer.WriteElementString("mode", profile.IvMode.ToString());
                            writer.WriteElementString("trackingmodevalue", profile.TrackingModeValue.ToString());
                            writer.WriteElementString("intervalsweeps", profile.DoIntervalIvSweeps.ToString());
                            writer.WriteElementString("sweepinterval", profile.IvSweepInterval.ToString());
                            writer.WriteElementString("samplesperupdate", profile.SamplesPerUpdate.ToString());
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
                writer.Close();
                success = true;
            }
            catch (Exception e)
            {
                new FenmelinException(e);
            }
            return success;
        }

        //creates an open file dialog so the user can select a recipe to open. 
        //returns true when recipe has been loaded. 
        public static bool loadRecipeFile()
        {
            // Stays false when the dialog is cancelled or when loading returns null.
            bool success = false;
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                // The loaded recipe is not kept; only whether loadSerializedRecipe returned a
                // recipe is reported.
                success = loadSerializedRecipe(fileDialog.FileName) != null;
            }
            return success;
        }

        //loads the task at fileName, puts it in the list. 
        public static Recipe loadSerializedRecipe(string fileName)
        {
            // Stays null when the root has no tasks element, so such a file returns null just like
            // a failed load.
            Recipe requestedRecipe = null;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(fileName);
                //get the file root node
                XmlElement root = xmlDoc.DocumentElement;

                //get the taskNode
                foreach (XmlNode tasksNode in root.SelectNodes("./tasks"))
                {
                    // A new Recipe is created for each tasks element, so with several of them only
                    // the last is returned. A root without a name attribute throws, and the method
                    // returns null.
                    requestedRecipe = new Recipe(root.Attributes["name"].Value);
                    //for each task node
                    foreach (XmlNode task in tasksNode.SelectNodes("./task"))
                    {
                        Task t = new Task();
                        //for each element in taskNode
                        foreach (XmlNode node in task.ChildNodes)
                        {
                            // Matching is by element name and unknown elements are ignored, so
                            // child order does not matter. A missing element leaves that Task
                            // property at whatever value a new Task has.
                            switch (node.LocalName)
                            {
                                #region name
                                case "description":
                                    t.Description = node.InnerText;
                                    break;
                                #endregion

                                #region loggingtimeinterval
                                case "tasklogging":
                                    t.LoggingTimeInterval = TimeSpan.Parse(node.InnerText);
                                    break;
                                #endregion

                                #region modes
                                case "taskstartmode":
                                    // The text is upper-cased before Enum.Parse, so it must equal
                                    // a Mode member name in upper case. Unparsable text throws and
                                    // fails the whole load.
                                    t.TaskStartMode = (Mode)Enum.Parse(typeof(Mode), node.InnerText.ToUpper());
                                    break;
                                case "taskstarttiming":
                                    t.TaskStartupTime = TimeSpan.Parse(node.InnerText);
                                    break;
                                case "taskrunmode":
                                    t.TaskRunMode = (Mode)Enum.Parse(typeof(Mode), node.InnerText.ToUpper());
                                    break;
                                case "taskruntiming":
                                    t.TaskRunTime = TimeSpan.Parse(node.InnerText);
                                    break;
                                #endregion

                                #region arelightson
                                case "arelightson":
                                    t.AreLightsOn = Convert.ToBoolean(node.InnerText);
                                    break;
                                #endregion

                                #region startcooldown
                                case "cooldownstart":
                                    t.StartCoolDown = Convert.ToBoolean(node.InnerText);
                                    break;

                                #endregion

                                #region lightprofiles
                                case "lightprofile":
                                    LightingProfile lp = readLightingProfile(node);
                                    t.LightProfile = lp;
                                    break;
                                #endregion

                                #region tempprofiles
                                case "temperatureprofile":
                                    TemperatureProfile tp = readTemperatureProfile(node);
                                    t.TempProfile = tp;
                                    break;
                                #endregion

                                #region ivprofiles
                                case "ivprofile":
                                    // Every iv entry becomes a separate profile on the task, and
                                    // repeated ivprofile elements keep appending to the same task.
                                    foreach (IVProfile iv in ReadIVProfile(node))
                                    {
                                        t.AddProfile(iv);

                                    }
                                    break;
                                #endregion
                            }
                        }
                        //add the task to the list
                        requestedRecipe.AddTask(t);
                    }
                }
            }
            catch (Exception e)
            {
                // The wrapped exception is not thrown; null is the only failure signal, and any
                // partly built recipe is dropped.
                new FenmelinException(e);
                return null;
            }
            return requestedRecipe;
        }
        
        //given the light profile name, create the profile
        private static LightingProfile readLightingProfile(XmlNode lightProfileXMLNode)
        {
            string name = "";
            // The name attribute is required; without it this throws and the whole recipe load
            // returns null.
            name = lightProfileXMLNode.Attributes["name"].Value;
            return new LightingProfile(name);
        }


        //given the temperature profile name, load and return the profile
        private static TemperatureProfile readTemperatureProfile(XmlNode tempProfileXMLNode)
        {
            string name = "";
            name = tempProfileXMLNode.Attributes["name"].Value;
            TemperatureProfile profile = new TemperatureProfile(name);
            // setpoint is required. setpointtolerance is optional and defaults to 2 when the
            // element is absent.
            profile.Setpoint = Convert.ToDouble(tempProfileXMLNode.SelectSingleNode("./setpoint").InnerText);
            XmlNode tolerance = tempProfileXMLNode.SelectSingleNode("./setpointtolerance");
            if (tolerance != null)
            {
                profile.SetpointTolerance = Convert.ToDouble(tolerance.InnerText);
            }
            else
            {
                profile.SetpointTolerance = 2;
            }
            // The ramp is off unless a ramp element exists and reads as true. Only then must
            // startpoint and ramptime be present, or the lookup throws.
            profile.IsRamp = tempProfileXMLNode.SelectSingleNode("./ramp") != null && Convert.ToBoolean(tempProfileXMLNode.SelectSingleNode("./ramp").InnerText);
            if (profile.IsRamp)
            {
                profile.Startpoint = Convert.ToDouble(tempProfileXMLNode.SelectSingleNode("./startpoint").InnerText);
                profile.RampTime = TimeSpan.Parse(tempProfileXMLNode.SelectSingleNode("./ramptime").InnerText);
            }

            return profile;
        }

        //generic profile loader, where fileName is the path to the file
        private static IEnumerable<IVProfile> ReadIVProfile(XmlNode ivprofileXmlNode)
        {
            //return this
            List<IVProfile> readInIV = new List<IVProfile>();

            //for each channel in the node
            foreach (XmlNode channelNode in ivprofileXmlNode.SelectNodes("./iv"))
            {
                // Every child element except modulearea is required. A missing one makes
                // SelectSingleNode return null, the InnerText access throws, and the caller's
                // catch turns the whole recipe into null.
                IVProfile tempIVProfile = new IVProfile();
                //for each iv node
                tempIVProfile.Channel = Convert.ToInt32(channelNode.Attributes["channel"].Value);
                tempIVProfile.StartVoltage = Convert.ToDouble(channelNode.SelectSingleNode("./startvoltage").InnerText);
                tempIVProfile.EndVoltage = Convert.ToDouble(channelNode.SelectSingleNode("./endvoltage").InnerText);
                tempIVProfile.CurrentLimitSinking = Convert.ToDouble(channelNode.SelectSingleNode("./currentlimitsinking").InnerText);
                tempIVProfile.CurrentLimitSourcing = Convert.ToDouble(channelNode.SelectSingleNode("./currentlimitsourcing").InnerText);
                tempIVProfile.NumberOfPoints = Convert.ToInt32(channelNode.SelectSingleNode("./numberofsteps").InnerText);
                tempIVProfile.TimeBetween = TimeSpan.Parse(channelNode.SelectSingleNode("./timebetween").InnerText);
                tempIVProfile.AveragingTime = Convert.ToInt32(channelNode.SelectSingleNode("./averagingmode").InnerText);
                tempIVProfile.CurrentScale = Convert.ToInt32(channelNode.SelectSingleNode("./currentscale").InnerText);
                tempIVProfile.VoltageScale = Convert.ToInt32(channelNode.SelectSingleNode("./voltagescale").InnerText);
                tempIVProfile.LowestAutoscale = Convert.ToInt32(channelNode.SelectSingleNode("./lowestautoscale").InnerText);
                tempIVProfile.IsTestSink = Convert.ToBoolean(channelNode.SelectSingleNode("./testersink").InnerText);
                tempIVProfile.MpptSweepPercent = Convert.ToDouble(channelNode.SelectSingleNode("./mpptsweeppercentage").InnerText);
                tempIVProfile.IvAnalysis = channelNode.SelectSingleNode("./analysis").InnerText;
                tempIVProfile.IvMode = channelNode.SelectSingleNode("./mode").InnerText;
                tempIVProfile.TrackingModeValue = Convert.ToDouble(channelNode.SelectSingleNode("./trackingmodevalue").InnerText);
                tempIVProfile.DoIntervalIvSweeps = Convert.ToBoolean(channelNode.SelectSingleNode("./intervalsweeps").InnerText);
                tempIVProfile.IvSweepInterval = TimeSpan.Parse(channelNode.SelectSingleNode("./sweepinterval").InnerText);
                tempIVProfile.SamplesPerUpdate = Convert.ToInt32(channelNode.SelectSingleNode("./samplesperupdate").InnerText);
                // modulearea is optional; when it is absent, ModuleArea keeps the value a new
                // IVProfile has.
                XmlNode areaNode = channelNode.SelectSingleNode("./modulearea");
                if (areaNode != null)
                {
                    tempIVProfile.ModuleArea = Convert.ToDouble(areaNode.InnerText);
                }
                readInIV.Add(tempIVProfile);

            }
            // The list is fully built before it returns, so any parse error is raised inside this
            // call, where loadSerializedRecipe's try block catches it.
            return readInIV;
        }
     
    }
}
