/*
 * Static WinForms helpers for three jobs: swapping input controls for read-only labels, turning
 * conversion failures into a FenmelinException with a fixed message, and applying UI changes on
 * the control's own thread. Each Update helper checks InvokeRequired. Off the UI thread, it queues
 * a call to itself with the same arguments through BeginInvoke and returns at once, so the change
 * happens later. On the UI thread it applies the change immediately. The grid helpers work only
 * with a single selected row or cell.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Fenmelin.UI
{
	public static class UiUtils
	{
		#region User Input Helpers
		
		/// <summary>
		/// Helper for formatting combobox 
		/// </summary>
		/// <param name="s"></param>
		public static void ReadOnlyComboBox(Control s)
		{
			// Hides the control and shows a label in its place, so the control must already have a
			// Parent. Its Tag is overwritten with the label, and the label follows later Text and
			// selection changes.
			Label l = new Label();
			l.Top = s.Top + 4;
			l.Left = s.Left;
			l.AutoSize = true;
			s.Parent.Controls.Add(l);
			s.Visible = false;
			s.Enabled = false;
			s.Tag = l;
			l.Text = s.Text;
			s.TextChanged += delegate(object source, EventArgs args) { l.Text = s.Text; };
			// Mono raises only SelectedIndexChanged when a hidden combo box's text picks an item.
			var comboBox = s as ComboBox;
			if (comboBox != null) comboBox.SelectedIndexChanged += delegate(object source, EventArgs args) { l.Text = s.Text; };
		}

		/// <summary>
		/// Same swap as ReadOnlyComboBox, but the label sits 2 pixels lower and tracks Value
		/// instead of Text.
		/// </summary>
		public static void ReadonlyNumericUpDown(this NumericUpDown s)
		{
			Label l = new Label();
			l.Top = s.Top + 2;
			l.Left = s.Left;
			s.Parent.Controls.Add(l);
			s.Visible = false;
			s.Enabled = false;
			s.Tag = l;
			l.AutoSize = true;
			l.Text = s.Value.ToString();
			s.ValueChanged += delegate(object source, EventArgs args) { l.Text = s.Value.ToString(); };
		}

		public static void ReadonlyTextBox(TextBox toLockDown)
		{
			// A TextBox is not a ComboBox, so only the TextChanged hook is attached.
			UiUtils.ReadOnlyComboBox(toLockDown);
		}

		/// <summary>
		/// A wrapper for any conversion delegate that simplifies the result-checking
		/// to roll conversion exception strings up into application warnings.
		/// </summary>
		/// <param name="action"></param>
		/// <param name="conversionExceptionMessage"></param>
		public static void ValidateUserInput(Action action, string conversionExceptionMessage)
		{
			// Any exception from the action is replaced by a FenmelinException that carries only
			// the given message.
			try
			{
				action();
			}
			catch
			{
				// The original exception and its details are dropped; only the given message is
				// carried.
				throw new FenmelinException(conversionExceptionMessage);
			}
		}

		public static void ValidateUserInput(Action<String> action, String input, string missingExceptionMessage, string conversionExceptionMessage)
		{
			// Null or empty input raises the missing message before action runs. Whitespace counts
			// as present and reaches action.
			if (input == null || input == String.Empty) throw new FenmelinException(missingExceptionMessage);
			try
			{
				action(input);
			}
			catch
			{
				throw new FenmelinException(conversionExceptionMessage);
			}
		}

		#endregion
		#region UI Updates

		private delegate void UpdateControlTextDelegate(Control control, string text);
		/// <summary>
		/// Off the UI thread, the action is queued and this returns before it runs. On the UI
		/// thread it runs synchronously.
		/// </summary>
		public static void DoAction(Control control, Action a)
		{
			if (control.InvokeRequired)
			{
				// The cast selects the BeginInvoke(Delegate) overload for the Action.
				control.BeginInvoke((Delegate)a);
			}
			else
			{
				a();
			}
		}


		public static void UpdateControlText(Control control, string text)
		{
			if (control.InvokeRequired)
			{
				// The queued call runs on the UI thread, where InvokeRequired is false, so it
				// reaches the assignment branch.
				control.BeginInvoke(new UpdateControlTextDelegate(UpdateControlText), control, text);
			}
			else
			{
				control.Text = text;
			}
		}

		private delegate void UpdateButtonCheckedDelegate(CheckBox control, bool isChecked);
		public static void UpdateButtonChecked(CheckBox control, bool isChecked)
		{
			if (control.InvokeRequired)
			{
				control.BeginInvoke(new UpdateButtonCheckedDelegate(UpdateButtonChecked), control, isChecked);
			}
			else
			{
				control.Checked = isChecked;
			}
		}

		private delegate void UpdateControlVisibilityDelegate(Control control, bool visibility);
		public static void UpdateControlVisibility(Control control, bool visibility)
		{
			if (control.InvokeRequired)
			{
				control.BeginInvoke(new UpdateControlVisibilityDelegate(UpdateControlVisibility), control, visibility);
			}
			else
			{
				control.Visible = visibility;
			}
		}

		private delegate void UpdateControlEnabledDelegate(Control control, bool enabled);
		public static void UpdateControlEnabled(Control control, bool enabled)
		{
			if (control.InvokeRequired)
			{
				control.BeginInvoke(new UpdateControlEnabledDelegate(UpdateControlEnabled), control, enabled);
			}
			else
			{
				control.Enabled = enabled;
			}
		}

		private delegate void UpdateFormDelegate(Form form, Action action);
		/// <summary>
		/// Same pattern as DoAction, keyed on the form's thread.
		/// </summary>
		public static void UpdateForm(Form form, Action action)
		{
			if (form.InvokeRequired)
			{
				form.BeginInvoke(new UpdateFormDelegate(UpdateForm), form, action);
			}
			else
			{
				action();
			}

		}


		#region Progress Bar Controls


		public delegate void UpdateProgressBarDelegate(ProgressBar bar, int minimum, int maximum, int current);
		public static void UpdateProgressBar(ProgressBar bar, int minimum, int maximum, int current)
		{
			if (bar.InvokeRequired)
			{
				bar.BeginInvoke(new UpdateProgressBarDelegate(UpdateProgressBar), bar, minimum, maximum, current);
			}
			else
			{
				// Minimum and Maximum are set before Value, because ProgressBar throws
				// ArgumentOutOfRangeException when Value falls outside the range. Update then
				// repaints the bar at once.
				bar.Visible = true;
				bar.Minimum = minimum;
				bar.Maximum = maximum;
				bar.Value = current;
				bar.Update();
			}
		}
		public delegate void HideProgressBarDelegate(ProgressBar bar);
		public static void HideProgressBar(ProgressBar bar)
		{
			if (bar.InvokeRequired) { bar.BeginInvoke(new HideProgressBarDelegate(HideProgressBar), bar); }
			else
			{
				bar.Visible = false;
				bar.Update();
			}
		}
		#endregion

		private delegate void UpdateToolStrip(ToolStripLabel label, string text);
		public static void UpdateToolStripLabel(ToolStripLabel control, string text)
		{
			// A null label, or one not currently placed on a strip, is silently ignored.
			if (control == null) return;
			ToolStrip strip = control.GetCurrentParent();
			if (strip == null) return;
			// ToolStripLabel is not a Control, so thread checks and marshalling go through its
			// parent strip.
			if (strip.InvokeRequired)
			{
				strip.BeginInvoke(new UpdateToolStrip(UpdateToolStripLabel), control, text);
			}
			else
			{
				control.Text = text;
			}

		}

		public delegate void UpdateInvokable(Action<Control> doAction);

		/// <summary>
		/// Returns the Tag of the single selected row, or null when GetSelectedRow finds none.
		/// </summary>
		public static object GetTag(DataGridView control)
		{
			int? rowQuestion = GetSelectedRow(control);
			if (rowQuestion.HasValue)
			{
				int row = rowQuestion.Value;
				return control.Rows[row].Tag;
			}
			return null;
		}

		/// <summary>
		/// A single selected row gives its index. A single selected cell overrides that with the
		/// cell's row index. Anything else gives null: with two cells selected and no full row, the
		/// result is null.
		/// </summary>
		public static Nullable<int> GetSelectedRow(DataGridView control)
		{
			int row = -1;
			if (control.SelectedRows.Count == 1)
			{
				row = control.SelectedRows[0].Index;
			}

			if (control.SelectedCells.Count == 1)
			{
				row = control.SelectedCells[0].RowIndex;
			}

			if (row == -1) return null;
			return row;

		}


		/// <summary>
		/// This Clears the text of the inputted controls
		/// </summary>
		/// <param name="controls"></param>
		public static void ClearText(params Control[] controls)
		{
			// Refresh repaints each control immediately. There is no marshalling here, so this
			// must be called on the UI thread.
			controls.ToList<Control>().ForEach(s =>
			{
				s.Text = "";
				s.Refresh();
			});

		}
		#endregion

	}
}
