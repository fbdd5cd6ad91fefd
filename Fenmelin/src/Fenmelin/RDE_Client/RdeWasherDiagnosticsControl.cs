/*
 * Reads a fixed list of device registers through the base control and shows each one as a named
 * row in the grid. Registers are formatted according to their kind: temperatures, flags, DIP bits,
 * timestamps, unit-suffixed numbers, or drop-down cells backed by MultiState mappings. Configure
 * decides which hardware groups are hidden, and engineering access decides whether more rows
 * appear and whether values can be edited. The grid is rebuilt whenever the control becomes
 * visible and after Update writes the editable rows back to the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Fenmelin.Modbus;

namespace Fenmelin.RDE_Client
{
	public partial class RdeWasherDiagnosticsControl : Rde300Control
	{
		/// <summary>
		/// Registers whose value cells are left editable and that buttonUpdate_Click writes back to
		/// the device.
		/// </summary>
		private HashSet<Fenmelin.Modbus.Rde300Registers.RegisterAddress> _updatableFields;
		private RdeApplicationConfiguration _appConfig;

		// These contain the mapping between the register values and the displayed strings.
		// They are initlaized in the constructor.
		private class MultiState
		{
			public Dictionary<ushort, string> Values;
			public Dictionary<string, ushort> Indices;

			/// <summary>
			/// Indices is the reverse of Values, turning a display string back into the register
			/// value. ToDictionary throws if two entries share a display string, and any later
			/// addition must go into both dictionaries.
			/// </summary>
			public MultiState(Dictionary<ushort, string> values)
			{
				Values = values;
				Indices = Values.ToDictionary(s => s.Value, s => s.Key);
			}

		}

		private class TriState : MultiState
		{
			public TriState()
				: base(new Dictionary<ushort, string>
				{
					{ 0, "Automatic" },
					{ 1, "Forced Off"},
					{ 2, "Forced On" }
				})
			{ }
		}

		private class BiState : MultiState
		{
			public BiState()
				: base(new Dictionary<ushort, string>
				{
					{ 0, "Off" },
					{ 1, "On"}
				})
			{ }
		}

		private class TankHeaterState : MultiState
		{
			public TankHeaterState()
				: base(new Dictionary<ushort, string>
				{
					{ 0, "Automatic (Using PCB Temp)" },
					{ 1, "Forced On" },
					{ 2, "Forced Off"}
				})
			{ }
		}

		/// <summary>
		/// These instances are shared by every refresh, so entries added to them at run time stay
		/// for the life of the control.
		/// </summary>
		TriState _triState = new TriState();
		BiState _biState = new BiState();
		TankHeaterState _tankHeaterState = new TankHeaterState();

		public RdeWasherDiagnosticsControl(Fenmelin.Modbus.Rde300Client client, RdeApplicationConfiguration appConfig)
			: base(client)
		{
			InitializeComponent();
			_updatableFields = new HashSet<Fenmelin.Modbus.Rde300Registers.RegisterAddress>
			{
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WasherPumpMode,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.RtcCompensation
			};
			_appConfig = appConfig;
			if (_appConfig.EngineeringAccess == false)
			{
				// washer values can only be changed with engineering access
				this.buttonUpdate.Visible = false;
			}

			// Refreshes the grid each time the control is shown, so its values are current
			// whenever it is opened.
			VisibleChanged += (a, b) =>
				{
					if (Visible)
					{
						buttonRefresh_Click(a, b);
					}
				};
		}

		private static bool IsTriStateEnableRegister(Fenmelin.Modbus.Rde300Registers.RegisterAddress address)
		{
			var r = new HashSet<Fenmelin.Modbus.Rde300Registers.RegisterAddress>
			{
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WasherPumpMode
			};
			return r.Contains(address);
		}

		/// <summary>
		/// TankHeaterState is in this set, so its row is shown with the two-entry On/Off mapping
		/// rather than the tank heater one.
		/// </summary>
		private static bool IsBiStateRegister(Fenmelin.Modbus.Rde300Registers.RegisterAddress address)
		{
			var r = new HashSet<Fenmelin.Modbus.Rde300Registers.RegisterAddress>
			{
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WasherCycleRunning,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.TankHeaterState, 
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.RefCellHeaterState,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WasherPumpState
			};
			return r.Contains(address);
		}
		/// <summary>
		/// All three default to true, so every group is shown until Configure is called. Each
		/// refresh reads these flags again.
		/// </summary>
		bool HasWasher = true;
		bool HasRefCellHeater = true;
		bool Has12Volts = true;
		public void Configure(bool hasWasher, bool hasRefCellHeater, bool has12Volts)
		{
			HasWasher = hasWasher;
			HasRefCellHeater = hasRefCellHeater;
			Has12Volts = has12Volts;
		}
		/// <summary>
		/// Rebuilds the grid from scratch on each call: it clears the rows, reads every listed
		/// register in one call, and then adds one row per register that is not filtered out.
		/// </summary>
		private void buttonRefresh_Click(object sender, EventArgs e)
		{
			dataGridViewValues.Rows.Clear();

			var reg = new Fenmelin.Modbus.Rde300Registers();

			Fenmelin.Modbus.Rde300Registers.RegisterAddress[] registers = new Fenmelin.Modbus.Rde300Registers.RegisterAddress[] 
			{
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.PcbTemperature,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.RtcCompensation,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.DipSwitchSettings,

				Fenmelin.Modbus.Rde300Registers.RegisterAddress.FluidLevel,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WasherFluidFlow,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WasherCycleRunning,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WasherPumpState,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.TankTemperature,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.TankHeaterState,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.RefCellHeaterState,

				Fenmelin.Modbus.Rde300Registers.RegisterAddress.TwelveVoltError,

				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WashCycleLastCompletedTime,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WashCycleLastElapsedTime,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.VolumeWashed

			};

			Rde300Registers.RegisterAddress[] washerRegisters = new Fenmelin.Modbus.Rde300Registers.RegisterAddress[]
			{
				// washer
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.FluidLevel,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.VolumeWashed,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WasherFluidFlow,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WasherCycleRunning,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WasherPumpState,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.TankHeaterState,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.TankTemperature,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WashCycleLastCompletedTime,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.WashCycleLastElapsedTime
			};

			Rde300Registers.RegisterAddress[] refCellHeaterRegisters = new Fenmelin.Modbus.Rde300Registers.RegisterAddress[]
			{ Fenmelin.Modbus.Rde300Registers.RegisterAddress.RefCellHeaterState };

			Rde300Registers.RegisterAddress[] twelveVoltRegisters = new Fenmelin.Modbus.Rde300Registers.RegisterAddress[]
			{
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.TwelveVoltCurrentSense,
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.TwelveVoltError
			};

			// Rows in this set are shown only with engineering access. The set is rebuilt on every
			// refresh, so the firmware check below does not carry over between refreshes.
			HashSet<Fenmelin.Modbus.Rde300Registers.RegisterAddress> notYetImplemented = new HashSet<Fenmelin.Modbus.Rde300Registers.RegisterAddress>
			{
				Fenmelin.Modbus.Rde300Registers.RegisterAddress.TwelveVoltCurrentSense
			};

			var units = new Dictionary<Fenmelin.Modbus.Rde300Registers.RegisterAddress, string>
			{
				{Fenmelin.Modbus.Rde300Registers.RegisterAddress.VolumeWashed, " ml" },
				{Fenmelin.Modbus.Rde300Registers.RegisterAddress.WasherFluidFlow, " ml/s" },
				{Fenmelin.Modbus.Rde300Registers.RegisterAddress.TwelveVoltCurrentSense, " V" },
				{Fenmelin.Modbus.Rde300Registers.RegisterAddress.TankTemperature, " \u00B0C" },
				{Fenmelin.Modbus.Rde300Registers.RegisterAddress.WashCycleLastElapsedTime, " s" },
			};

			HandleRdeAction(() =>
			{
				var fwVersion = ft.ReadFirmwareVersion();
				// Splits the dotted version into integers. For example, "3.0.0.3400" gives
				// [3,0,0,3400], which hides TankTemperature for users without engineering access.
				// Convert.ToInt32 throws on any part that is not numeric.
				var fw = fwVersion.Split('.').Select(n => { return Convert.ToInt32(n); }).ToArray();
				if (fw.Length > 3 && fw[0] >= 3 && fw[3] < 3443)
					notYetImplemented.Add(Fenmelin.Modbus.Rde300Registers.RegisterAddress.TankTemperature);

				var values = ft.ReadRegisters(0, registers);

				// The filters run in order, and any match skips the register without adding a row.
				foreach (var reg_addr in registers)
				{
					if (!_appConfig.EngineeringAccess && notYetImplemented.Contains(reg_addr))
						continue;
					if (!Has12Volts && twelveVoltRegisters.Contains(reg_addr))
						continue;
					if (!HasRefCellHeater && refCellHeaterRegisters.Contains(reg_addr))
						continue;
					if (!HasWasher && washerRegisters.Contains(reg_addr))
						continue;

					var value = values[reg_addr];

					var rowIndex = dataGridViewValues.Rows.Add();
					// The row Tag holds the register address that buttonUpdate_Click casts back,
					// so every row must be added here.
					dataGridViewValues.Rows[rowIndex].Tag = reg_addr;
					dataGridViewValues[ColumnHeader.Index, rowIndex].Value = reg.RegisterMap[0][reg_addr].Name;
					dataGridViewValues[ColumnValue.Index, rowIndex].ReadOnly = !_updatableFields.Contains(reg_addr);
					// Picks the mapping for drop-down cells. Registers in neither set get null and
					// fall through to the text formatting below.
					MultiState multi = IsBiStateRegister(reg_addr) ? (MultiState)_biState : IsTriStateEnableRegister(reg_addr) ? (MultiState)_tankHeaterState : null;
					if (multi != null)
					{
						PopulateMultiStateCell(multi, rowIndex, (ushort)value);
						// Adds value 3 to the shared tank heater mapping on newer firmware. Both
						// dictionaries are checked separately, so the entry is added once and they
						// stay in step.
						if (fw.Length > 3 && fw[0] >= 3 && fw[3] > 3443 && _tankHeaterState != null && _tankHeaterState.Indices != null)
						{
							if (!_tankHeaterState.Indices.ContainsValue(3))
								_tankHeaterState.Indices.Add("Automatic (Using Tank Temp)", 3);
							if (!_tankHeaterState.Values.ContainsKey(3))
								_tankHeaterState.Values.Add(3, "Automatic (Using Tank Temp)");
						}
					}
					else if (Fenmelin.Modbus.Rde300Registers.RegisterAddress.WashCycleLastCompletedTime == reg_addr)
					{
						dataGridViewValues[ColumnValue.Index, rowIndex].Value = Rde300Client.FromUnixTime((uint)value).ToString();
					}
					else if (Fenmelin.Modbus.Rde300Registers.RegisterAddress.DipSwitchSettings == reg_addr)
					{
						dataGridViewValues[ColumnValue.Index, rowIndex].Value = string.Format("DIP 1: {0}, DIP 2: {1}", printDip(value, 1), printDip(value, 2));
					}
					else if (Fenmelin.Modbus.Rde300Registers.RegisterAddress.FluidLevel == reg_addr)
					{
						// Zero means OK, and any other value is reported as a problem.
						dataGridViewValues[ColumnValue.Index, rowIndex].Value = ((ushort)value == 0) ? "OK" : "Fluid Low";
					}
					else if (Fenmelin.Modbus.Rde300Registers.RegisterAddress.TwelveVoltError == reg_addr)
					{
						dataGridViewValues[ColumnValue.Index, rowIndex].Value = ((ushort)value == 0) ? "OK" : "Error";
					}
					else if (Fenmelin.Modbus.Rde300Registers.RegisterAddress.PcbTemperature == reg_addr)
					{
						// Clamps the reading to the range -273.15 to 1000 and rounds it to a whole
						// degree. For example, a reading of 1500 is shown as "1000 °C ".
						dataGridViewValues[ColumnValue.Index, rowIndex].Value = $"{Math.Min(Math.Max(-273.15f, (float)value), 1000f):0 °C} ";
					}
					else if (Fenmelin.Modbus.Rde300Registers.RegisterAddress.TankTemperature == reg_addr)
					{
						var tt = (float)value;
						var rep = "";
						// Comparisons with NaN are false, so a NaN reading skips the range test
						// and is reported as Disconnected.
						if (tt < -100 || tt > 100)
							rep = "Out of Range";
						else if (float.IsNaN(tt))
							rep = "Disconnected";
						else
							rep = $"{tt:0 °C} ";
						dataGridViewValues[ColumnValue.Index, rowIndex].Value = rep;
					}
					else
					{
						dataGridViewValues[ColumnValue.Index, rowIndex].Value = value;
						if (units.ContainsKey(reg_addr))
						{
							var cell = dataGridViewValues[ColumnValue.Index, rowIndex];
							// Appends the unit to the value's string form. For example, 12 for
							// WasherFluidFlow becomes "12 ml/s".
							cell.Value = cell.Value?.ToString() + units[reg_addr];
						}

					}
				}
			});
		}

		/// <summary>
		/// The bit mask picks out one switch. For example, a value of 2 gives OFF for DIP 1 (mask
		/// 1) and ON for DIP 2 (mask 2). The value must be a boxed ushort, or the unboxing cast
		/// throws.
		/// </summary>
		private string printDip(object value, byte mask)
		{
			return ((ushort)value & mask) > 0 ? "ON" : "OFF";
		}

		/// <summary>
		/// Replaces the row's text cell with a combo box listing the mapping's display strings, and
		/// tags it with the mapping so Update can turn the chosen string back into a number.
		/// </summary>
		private void PopulateMultiStateCell(MultiState prototype, int row, ushort value)
		{
			var cell = new DataGridViewComboBoxCell();
			cell.Items.AddRange(prototype.Values.Values.ToArray());
			dataGridViewValues[ColumnValue.Index, row] = cell;
			cell.Tag = prototype;
			// A register value with no entry in the mapping leaves the cell empty instead of
			// throwing.
			if (prototype.Values.ContainsKey(value))
			{
				dataGridViewValues[ColumnValue.Index, row].Value = prototype.Values[value];
			}
			else
			{
				dataGridViewValues[ColumnValue.Index, row].Value = null;
			}
			// without engineering access the washer-related values are not editable
			if (!_appConfig.EngineeringAccess || dataGridViewValues[ColumnValue.Index, row].ReadOnly)
			{
				// Hiding the drop-down button makes a read-only combo cell look like plain text.
				cell.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
			}
		}

		/// <summary>
		/// Writes each editable row back to the device and then re-reads everything, so the grid
		/// shows what the device actually holds.
		/// </summary>
		private void buttonUpdate_Click(object sender, EventArgs e)
		{
			foreach (DataGridViewRow row in dataGridViewValues.Rows)
			{
				var address = (Fenmelin.Modbus.Rde300Registers.RegisterAddress)row.Tag;

				if (_updatableFields.Contains(address))
				{
					HandleRdeAction(() =>
					{
						// Writes are made in Engineering mode. If the device was in Automatic it
						// is switched over, and the finally block switches it back even when a
						// write throws.
						var mode = ft.ReadSystemMode();
						if (mode == RDE.RDEMode.Automatic)
						{
							ft.SetSystemMode(RDE.RDEMode.Engineering);
						}

						try
						{
						var value = dataGridViewValues[ColumnValue.Index, row.Index].Value;

						// Only string cell values are written. Combo cells hold their display
						// string, and edited text cells hold the typed text.
						if (value is string)
						{
							string str = (string)value ?? "";

							// are we looking at a multistate? 
							var multiState = (MultiState)dataGridViewValues[ColumnValue.Index, row.Index].Tag;
							if (multiState != null)
							{
								// Throws if the string is not in the mapping. An empty combo cell
								// holds null, not a string, so it is skipped by the check above.
								ushort intValue = multiState.Indices[str];
								ft.WriteRegister(0, address, intValue);
							}
							if (Fenmelin.Modbus.Rde300Registers.RegisterAddress.RtcCompensation == address)
							{
								short rtcAdj = 0;
								// Text that is not a 16-bit signed integer is ignored and nothing
								// is written. For example, "-12" is written, but "abc" or "40000"
								// is not.
								if (Int16.TryParse(str, out rtcAdj))
								{
									ft.WriteRegister(0, address, rtcAdj);
								}
							}
						}

						}
						finally
						{
							if (mode == RDE.RDEMode.Automatic)
							{
								ft.SetSystemMode(RDE.RDEMode.Automatic);
							}
						}
					});
				}
			}

			dataGridViewValues.Rows.Clear();
			// Re-reads from the device so values it rejected or changed are shown as stored.
			buttonRefresh_Click(null, null);
		}
	}
}
