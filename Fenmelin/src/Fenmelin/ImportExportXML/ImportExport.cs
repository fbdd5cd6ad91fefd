/*
 * Copies register values between a Modbus RTU device and an XML file of register elements under a
 * registers root. Export asks for a target path. A worker thread then reads each register,
 * choosing the read by the runtime type of its DefaultValue, and saves the document when done.
 * Import asks for a file and turns each node into a register and a typed value. It writes each
 * value to the device and reads it back, counting a missing read or a mismatch as an error. For
 * both, a watcher thread polls the progress window's cancel state and sets a shared canceled flag
 * that the worker checks after each register.
 */
using Fenmelin.Modbus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Fenmelin.ImportExportXML {
    public class ImportExport {

        public ModbusRTUClient client;
        /// <summary>
        /// Dialog filter in description|pattern pairs, used by both the save and the open dialog.
        /// </summary>
        public string fileFilter = "Xml Files (*.xml)|*.xml|All Files (*.*)|*.*";
        public List<ModbusRegister> exportRegisters;
        public List<ModbusRegister> registers;


        public ImportExport(ModbusRTUClient client) {
            this.client = client;
        }

        /// <summary>
        /// Reads every register in export.registers from the device and appends each value to the
        /// registers root. Unreadable values are written as the text NaN and counted as errors. The
        /// dialog is modal, so this call returns only after the progress window closes.
        /// </summary>
        public void export(ExportRegisters export) {
            List<ModbusRegister> registers = export.registers;
            // Shared through the closure with the worker thread, which alone increments it.
            int errors = 0;
            XmlDocument xml = new XmlDocument();
            // Import selects /registers/register, so this root name must match it.
            XmlElement registersNode = xml.CreateElement("registers");
            xml.AppendChild(registersNode);
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = fileFilter;

            if (DialogResult.OK != sfd.ShowDialog()) { //Early exit if user doesn't choose a dataToExport file
                return;
            }
            bool canceled = false;
            // The progress window is sized by register count, and each register written to the
            // file advances it one step.
            ImpExpProgress progressBar = new ImpExpProgress(registers.Count);
            progressBar.Text = "Export Progress";
            Thread backgroundThread = new Thread(() => {
                foreach (var reg in registers) {
                    string nodeStrValue = "";
                    try {
                        // The case is picked by the full type name of the default value's runtime
                        // type, not by any declared type.
                        switch (reg.DefaultValue.GetType().ToString()) {
                            case "System.String":
                                // A string register is read as one byte block of reg.Length
                                // registers.
                                List<byte[]> utf8Bytes = client.ReadRegister<byte[]>((ushort)reg.Address, (ushort)reg.Length);
                                if (utf8Bytes.Count == 1) {
                                    byte[] utf8Encoded = utf8Bytes[0];
                                    // Each register holds two bytes, so a good read of a Length 4
                                    // register has exactly 8 bytes. Any other size is recorded as
                                    // NaN.
                                    if (utf8Encoded.Length != reg.Length * 2) {
                                        nodeStrValue = "NaN";
                                        errors++;
                                    } else {
                                        // The bytes are reversed before UTF-8 decoding.
                                        // getCleanString then cuts the text at the first
                                        // non-printable character, such as trailing zero padding.
                                        nodeStrValue = getCleanString(
                                            Encoding.UTF8.GetString(utf8Encoded
                                            .Reverse().ToArray()));
                                    }
                                } else {
                                    nodeStrValue = "NaN";
                                    errors++;
                                } break;
                            case "System.Single":
                                List<float> floatArr = client.ReadRegister<float>((ushort)reg.Address, (ushort)reg.Length);
                                if (floatArr.Count == 1) {
                                    float floatNum = floatArr[0];
                                    nodeStrValue = floatNum.ToString();
                                } else {
                                    nodeStrValue = "NaN";
                                    errors++;
                                } break;
                            case "System.Int16":
                                List<short> int16Arr = client.ReadRegister<short>((ushort)reg.Address, (ushort)reg.Length);
                                if (int16Arr.Count == 1) {
                                    short int16Num = int16Arr[0];
                                    nodeStrValue = int16Num.ToString();
                                } else {
                                    nodeStrValue = "NaN";
                                    errors++;
                                } break;
                            case "System.UInt16":
                                List<ushort> uInt16Arr = client.ReadRegister<ushort>((ushort)reg.Address, (ushort)reg.Length);
                                if (uInt16Arr.Count == 1) {
                                    ushort uInt16 = uInt16Arr[0];
                                    nodeStrValue = uInt16.ToString();
                                } else {
                                    nodeStrValue = "NaN";
                                    errors++;
                                } break;
                            case "System.UInt32":
                                List<uint> uInt32Arr = client.ReadRegister<uint>((ushort)reg.Address, (ushort)reg.Length);
                                if (uInt32Arr.Count == 1) {
                                    uint uInt32 = uInt32Arr[0];
                                    nodeStrValue = uInt32.ToString();
                                } else {
                                    nodeStrValue = "NaN";
                                    errors++;
                                } break;
                            case "System.Int32":
                                List<int> int32Arr = client.ReadRegister<int>((ushort)reg.Address, (ushort)reg.Length);
                                if (int32Arr.Count == 1) {
                                    int int32 = int32Arr[0];
                                    nodeStrValue = int32.ToString();
                                } else {
                                    nodeStrValue = "NaN";
                                    errors++;
                                } break;
                            case "System.Byte[]":
                                List<byte[]> ByteArrList = client.ReadRegister<byte[]>((ushort)reg.Address, (ushort)reg.Length);
                                if (ByteArrList.Count == 1) {
                                    // BitConverter.ToString gives hyphen-separated hex of the
                                    // reversed bytes, for example {0x0A, 0xFF} becomes "0A-FF".
                                    // Import splits on '-' to read it back.
                                    nodeStrValue = BitConverter.ToString(ByteArrList[0].Reverse().ToArray());
                                } else {
                                    nodeStrValue = "NaN";
                                    errors++;
                                } break;
                            case "System.Byte":
                                List<byte> byteArr = client.ReadRegister<byte>((ushort)reg.Address, (ushort)reg.Length);
                                if (byteArr.Count == 1) {
                                    byte b = byteArr[0];
                                    nodeStrValue = b.ToString();
                                } else {
                                    nodeStrValue = "NaN";
                                    errors++;
                                } break;
                            default: //Set as floats by default
                                List<float> defaultArr = client.ReadRegister<float>((ushort)reg.Address, (ushort)reg.Length);
                                if (defaultArr.Count == 1) {
                                    float num = defaultArr[0];
                                    nodeStrValue = num.ToString();
                                } else {
                                    nodeStrValue = "NaN";
                                    errors++;
                                } break;
                        }
                        // Cancellation is checked after the device read, so the register being
                        // read when cancel was pressed is dropped from the file.
                        if (!canceled) {
                            // ExportValue adds the node for this register under the root, with
                            // nodeStrValue as its value.
                            reg.ExportValue(registersNode, nodeStrValue);
                            // The progress form belongs to the UI thread, so updates are
                            // marshalled through Invoke.
                            progressBar.Invoke(new Action(() => {
                                progressBar.UpdateProgress();
                            }));
                        } else {
                            break;
                        }
                    } catch (Exception) {
                        errors++;
                    }
                }

                // A canceled export closes nothing here and saves no file. Only a finished loop
                // writes the document.
                if (!canceled) {
                    progressBar.Invoke(new Action(() => {
                        progressBar.Close();
                    }));
                    // The file is saved only after the window has closed.
                    xml.Save(sfd.FileName);
                    MessageBox.Show(errors == 0 ? "Export Successfully Completed" : "Export completed with " + errors + " error(s)", "Export Completed", MessageBoxButtons.OK, errors == 0 ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                }
            });
            // Spins without sleeping while the worker is alive. When it sees a cancel request, it
            // shows the message and then sets the flag the worker reads.
            Thread cancelTask = new Thread(() => {
                while (backgroundThread.IsAlive) {
                    if (progressBar.cancelPending()) {
                        MessageBox.Show("Export canceled", "Export Status", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        canceled = true;
                        break;
                    }
                }
            });
            // The worker's first Invoke may come before ShowDialog has made the window.
            IntPtr progressWindow = progressBar.Handle;
            // The worker starts first, so the watcher sees it alive.
            backgroundThread.Start();
            cancelTask.Start();
            // Blocks the calling thread until the worker closes the window.
            progressBar.ShowDialog();
        }

        /// <summary>
        /// Uses an xml file to genereate a register map then swap the current register's values with those in the file.
        /// </summary>
        /// <param name="imp">
        /// The register map used to resolve the addresses found in the file.
        /// </param>
        public void import(ImportRegisters imp) {
            import(imp, new ImportRegistersIgnore(new Dictionary<int, string>()));
        }

        /// <summary>
        /// Does the same as the method above but passes an addition dictionary of ignored registers.
        /// </summary>
        public void import(ImportRegisters imp, ImportRegistersIgnore impIgnore) {
            // Reads the chosen XML file, then writes each register value found in it to the device
            // on a worker thread. Nodes whose register address is in impIgnore are skipped.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = fileFilter;

            if (DialogResult.OK != ofd.ShowDialog()) //Early exit if user doesn't choose a dataToExport file
              {
                // Declining the dialog shows a notice and returns before any thread is started.
                MessageBox.Show("Import Cancelled.", "Cancelled Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            XmlDocument doc = new XmlDocument();
            try {
                // Any failure to load or parse the file ends the import with a message. Nothing
                // has been written to the device at that point.
                doc.Load(ofd.FileName);
            } catch {
                MessageBox.Show("Error reading XML file.");
                return;
            }

            // Only register elements that sit directly under the registers root are processed.
            XmlNodeList nodes = doc.SelectNodes("/registers/register");
            int errors = 0;
            bool canceled = false;
            bool warn = false;
            // Collects the names of skipped registers as "name, " pieces. The trailing separator
            // is removed before display.
            string ignoredRegs = "";
            Dictionary<int, string> ignoreMap = impIgnore.ignoredRegisterMap;
            // Sized by node count. Every node advances it, whether it failed, was skipped or was
            // written.
            ImpExpProgress progressBar = new ImpExpProgress(nodes.Count);
            progressBar.Text = "Import Progress";
            Thread backgroundThread = new Thread(() => {
                foreach (XmlNode node in nodes) {
                    // A null value means the node's text could not be turned into a value for the
                    // register's type. That node counts as an error and is not written.
                    Tuple<ModbusRegister, object> result = ModbusRegister.ImportValue(node, imp);
                    if (result.Item2 == null) {
                        errors++;
                        progressBar.Invoke(new Action(() => {
                            progressBar.UpdateProgress();
                        }));
                        continue;
                    } else if (ignoreMap.ContainsKey(result.Item1.Address)) {
                        warn = true;
                        ignoredRegs += ignoreMap[result.Item1.Address] + ", ";
                        progressBar.Invoke(new Action(() => {
                            progressBar.UpdateProgress();
                        }));
                        continue;
                    }
                    // As in export, the write and verify path is chosen by the runtime type of the
                    // register's DefaultValue.
                    var resultType = result.Item1.DefaultValue.GetType();
                    ushort address = (ushort)result.Item1.Address;
                    switch (resultType.ToString()) {
                        case "System.String":
                            // String values arrive as ASCII bytes. The read-back is reversed,
                            // decoded as ASCII and cleaned before comparing it with the file text.
                            byte[] stringVal = (byte[])result.Item2;
                            client.WriteRegister(address, stringVal);
                            var getImportedVal = client.ReadRegister<byte[]>(address, (ushort)result.Item1.Length);
                            if (getImportedVal.Count == 1) {
                                byte[] fromArduino = getImportedVal[0];
                                string fromXml = System.Text.Encoding.ASCII.GetString((byte[])result.Item2);
                                string fromArduinoTranslate = getCleanString(
                                        System.Text.Encoding.ASCII.GetString(fromArduino.Reverse().ToArray()));
                                if (fromXml != fromArduinoTranslate) {
                                    errors++;
                                }
                            } else {
                                errors++;
                            } break;
                        case "System.Single":
                            float floatVal = (float)result.Item2;
                            client.WriteRegister(address, floatVal);
                            // Floats are read back as two registers.
                            var getImportFloatVal = client.ReadRegister<float>(address, (ushort)2);
                            if (getImportFloatVal.Count == 1) {
                                // Only the whole-number parts are compared: writing 12.7 and
                                // reading 12.69 gives 12 and 12, so no error. If either side is
                                // NaN, no error is counted.
                                if (Math.Floor(getPreciseNum(getImportFloatVal[0])) != Math.Floor(getPreciseNum(floatVal))
                                        && !float.IsNaN(getImportFloatVal[0]) && !float.IsNaN(floatVal)) {
                                    errors++;
                                }
                            } else {
                                errors++;
                            } break;
                        case "System.Int16":
                            short shortVal = (short)result.Item2;
                            client.WriteRegister(address, shortVal);
                            // 16-bit values are read back as one register and must match exactly.
                            var getImportShortVal = client.ReadRegister<short>(address, (ushort)1);
                            if (getImportShortVal.Count == 1) {
                                if (getImportShortVal[0] != shortVal) {
                                    errors++;
                                }
                            } else {
                                errors++;
                            } break;
                        case "System.UInt16":
                            ushort uShortVal = (ushort)result.Item2;
                            client.WriteRegister(address, uShortVal);
                            var getImportUShortVal = client.ReadRegister<ushort>(address, (ushort)1);
                            if (getImportUShortVal.Count == 1) {
                                if (getImportUShortVal[0] != uShortVal)
                                    errors++;
                            } else {
                                errors++;
                            } break;
                        case "System.UInt32":
                            uint uintVal = (uint)result.Item2;
                            client.WriteRegister(address, uintVal);
                            // 32-bit values are read back as two registers and must match exactly.
                            var getImportUintVal = client.ReadRegister<uint>(address, (ushort)2);
                            if (getImportUintVal.Count == 1) {
                                if (getImportUintVal[0] != uintVal)
                                    errors++;
                            } else {
                                errors++;
                            } break;
                        case "System.Int32":
                            int intVal = (int)result.Item2;
                            client.WriteRegister(address, intVal);
                            var getImportIntVal = client.ReadRegister<int>(address, (ushort)2);
                            if (getImportIntVal.Count == 1) {
                                if (getImportIntVal[0] != intVal)
                                    errors++;
                            } else {
                                errors++;
                            } break;
                        case "System.Byte[]":
                            byte[] byteArray = (byte[])result.Item2;
                            client.WriteRegister(address, byteArray);
                            var getImportByteArr = client.ReadRegister<byte[]>(address, (ushort)result.Item1.Length);
                            if (getImportByteArr.Count == 1) {
                                // The byte-array read-back is compared as read, without the
                                // reversal that export and the string path apply.
                                if (!byteArray.SequenceEqual(getImportByteArr[0]))
                                    errors++;
                            } else {
                                errors++;
                            } break;
                        case "System.Byte":
                            byte byteVal = (byte)result.Item2;
                            client.WriteRegister(address, byteVal);
                            var getImportByte = client.ReadRegister<byte>(address, (ushort)1);
                            if (getImportByte.Count == 1) {
                                if (getImportByte[0] != byteVal)
                                    errors++;
                            } else {
                                errors++;
                            } break;
                    }
                    // Cancellation is checked after the write, so the current register has already
                    // been changed on the device when the loop stops.
                    if (canceled) {
                        MessageBox.Show("Import canceled after " + progressBar.getNodesImported() + " register values were updated with " + errors + " error(s)",
                            "Import Canceled", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        break;
                    }
                    // This progress step also marks a successful write, so it is taken only for
                    // registers that reached the switch.
                    progressBar.Invoke(new Action(() => {
                        progressBar.UpdateProgress();
                    }));
                }
                if (!canceled) {
                    // Invoke needs the window handle, so the close is skipped if the window has no
                    // handle.
                    if (progressBar.IsHandleCreated) {
                        progressBar.Invoke(new Action(() => {
                            progressBar.Close();
                        }));
                    }
                    // The plain summary is shown when nothing was skipped or when there were
                    // errors. The skipped-register notice appears only when some registers were
                    // skipped and there were no errors.
                    if (!warn || errors > 0) {
                        MessageBox.Show(errors == 0 ? "Import Successfully Completed" : "Import completed with " + errors + " error(s)", "Import Completed", MessageBoxButtons.OK, errors == 0 ? MessageBoxIcon.Information : MessageBoxIcon.Error);
                    } else {
                        string pre = Environment.NewLine + Environment.NewLine;
                        // warn is set only after a name and ", " have been appended, so the string
                        // has at least two characters. For example, "A, B, " becomes "A, B".
                        ignoredRegs = ignoredRegs.Remove(ignoredRegs.Length - 2, 2);
                        MessageBox.Show("Writing to the following registers is not permitted during imports: " + ignoredRegs + " " + pre +
                        " All other registers succesfully imported." + pre +
                "If updating Modbus or Analog settings, please navigate to the 'settings' tab and " +
                "update them via the RC18 Configuration Manager Interface", "Import Completed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            });
            // Unlike export, this watcher shows no message. The worker reports the cancel itself
            // on its next check.
            Thread cancelTask = new Thread(() => {
                while (backgroundThread.IsAlive) {
                    if (progressBar.cancelPending()) {
                        canceled = true;
                        break;
                    }
                }
            });
            // Show is non-modal, so import returns at once while the threads run. Showing the
            // window first creates the handle that the worker's Invoke calls need.
            progressBar.Show();
            backgroundThread.Start();
            cancelTask.Start();
        }



        /// <summary>
        /// Resolves the node's address attribute through schema.registerMap and parses its value
        /// attribute for that register's Type. An address not in the map throws from the dictionary
        /// lookup. For a type with no case here, the value is left null.
        /// </summary>
        public static Tuple<ModbusRegister, object> ImportValue(XmlNode node, ImportRegisters schema) {
            ModbusRegister reg = schema.registerMap[int.Parse(node.Attributes["address"].Value)];
            object val = null;
            string strVal = node.Attributes["value"].Value;
            switch (reg.Type.ToString()) {
                case "System.String":
                    // ASCII encoding replaces each character outside 7-bit ASCII with '?'.
                    val = System.Text.Encoding.ASCII.GetBytes(strVal);
                    break;
                case "System.Byte[]":
                    // Export writes the bytes as hex pairs, for example "0A-FF".
                    try { val = strVal.Split('-').Select(s => Convert.ToByte(s, 16)).ToArray(); }
                    catch (Exception) { val = null; }
                    break;
                case "System.Int16":
                    short shortVal;
                    // This parsing and the ToString calls in export both use the current culture's
                    // number format. Text that does not parse becomes null.
                    if (short.TryParse(strVal, out shortVal)) {
                        val = shortVal;
                    } else
                        val = null;
                    break;
                case "System.UInt16":
                    ushort uShortVal;
                    if (ushort.TryParse(strVal, out uShortVal)) {
                        val = uShortVal;
                    } else
                        val = null;
                    break;
                case "System.UInt32":
                    uint uintVal;
                    if (uint.TryParse(strVal, out uintVal)) {
                        val = uintVal;
                    } else
                        val = null;
                    break;
                case "System.Single":
                    float floatVal;
                    if (float.TryParse(strVal, out floatVal)) {
                        val = floatVal;
                    } else
                        val = null;
                    break;
            }
            return new Tuple<ModbusRegister, object>(reg, val);
        }

        private float getPreciseNum(float num) {
            // Zero, NaN and infinities are returned unchanged.
            if (num == 0 || float.IsNaN(num) || float.IsInfinity(num)) {
                return num;
            }
            while (num < 1000 && num > 1000) {
                num *= 10;
            }
            return num;
        }

        /// <summary>
        /// Returns the leading run of printable ASCII characters (space through '~'), stopping at
        /// the first character outside that range. For example, "ABC\0\0" gives "ABC", and "A\0B"
        /// gives only "A".
        /// </summary>
        private string getCleanString(string str) {
            string output = "";
            for (int i = 0; i < str.Length; i++) {
                if (str[i] < ' ' || str[i] > '~') {
                    break;
                } else {
                    output += str[i];
                }
            }
            return output;
        }
    }
}
