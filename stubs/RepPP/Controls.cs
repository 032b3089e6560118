// Stand-in for the Rep++ framework (RepPP.dll): the bound controls. Each binds by rowset name + field name to a
// FieldDef and shows / edits the current line of the def's active rowset.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace RepPP
{
	/// <summary>The design-time link of a form with Rep++: nothing to do at run time.</summary>
	public class RepPPInfo : Component
	{
		public RepPPInfo() { }
		public RepPPInfo(IContainer container) { container.Add(this); }
	}

	/// <summary>A field editor: an edit, a combo (the field's choice list), a check box or a date picker.</summary>
	public class RepPPField : UserControl
	{
		private string m_strRowsetName = "", m_strFieldName = "";
		private CtlType m_eType = CtlType.Edit;
		private Control m_ctl;
		private FieldDef m_fieldDef;
		private bool m_bUpdating;

		public RepPPField()
		{
			Size = new Size(120, 21);
			BuildControl();
		}

		public string RowsetName { get { return m_strRowsetName; } set { m_strRowsetName = value; Unbind(); } }
		public string FieldName { get { return m_strFieldName; } set { m_strFieldName = value; Unbind(); } }
		public CtlType ControlType { get { return m_eType; } set { if (m_eType != value) { m_eType = value; BuildControl(); RefreshDisplay(); } } }
		public bool AutoComplete { get; set; }
		public bool AutoDropDown { get; set; }
		public bool AutoHScroll { get; set; }
		public bool AutoVScroll { get; set; }
		public new BorderStyle BorderStyle { get; set; }
		public ComboBoxStyle ComboBoxStyle { get; set; }
		public int DropDownWidth { get; set; }
		public int MaxDropDownItems { get; set; }
		public bool HideSelection { get; set; }
		public bool LeftText { get; set; }
		public bool Multiline { get; set; }
		public Placement Placement { get; set; }
		public ScrollBars ScrollBars { get; set; }
		public int SelectedIndex { get; set; }
		public HorizontalAlignment TextAlign { get; set; }
		public bool BindVisible { get; set; }
		public bool BindEnabled { get; set; }
		/// <summary>The inner editor (TextBox, ComboBox, CheckBox or DateTimePicker).</summary>
		public Control InnerControl { get { return m_ctl; } }

		public FieldDef FieldDef
		{
			get
			{
				if (m_fieldDef == null)
				{
					Application app = Application.GetApplication();
					RowsetDef def = app == null ? null : app.RowsetDefs[m_strRowsetName];
					m_fieldDef = def == null ? null : def.FieldDefs[m_strFieldName];
					if (m_fieldDef != null) m_fieldDef.RowsetDef.DisplayChanged += OnDisplayChanged;
				}
				return m_fieldDef;
			}
		}

		public Field Field
		{
			get { return FieldDef == null || FieldDef.RowsetDef.ActiveRowset == null ? null : FieldDef.RowsetDef.ActiveRowset.Fields[m_strFieldName]; }
		}

		private void Unbind()
		{
			if (m_fieldDef != null) m_fieldDef.RowsetDef.DisplayChanged -= OnDisplayChanged;
			m_fieldDef = null;
			if (m_eType == CtlType.ComboBox || m_eType == CtlType.ListBox) BuildControl();
			RefreshDisplay();
		}

		private void BuildControl()
		{
			if (m_ctl != null) { Controls.Remove(m_ctl); m_ctl.Dispose(); }
			CtlType eType = m_eType;
			if ((eType == CtlType.ComboBox || eType == CtlType.ListBox) && FieldDef != null && !FieldDef.HasChoiceList) eType = CtlType.Edit;
			switch (eType)
			{
				case CtlType.ComboBox:
				case CtlType.ListBox:
				case CtlType.ctlAutoComplCombo:
					ComboBox cb = new ComboBox();
					cb.DropDownStyle = m_eType == CtlType.ctlAutoComplCombo ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
					cb.SelectedIndexChanged += (s, e) => { OnUserChange(); if (SelectedIndexChanged != null && !m_bUpdating) SelectedIndexChanged(this, e); };
					cb.DropDown += (s, e) => { if (FieldDef != null) FillItems(cb, FieldDef.ChoiceList); };
					cb.KeyPress += OnKeyPress;
					cb.TextChanged += (s, e) => { if (cb.DropDownStyle == ComboBoxStyle.DropDown) OnUserChange(); };
					m_ctl = cb;
					break;
				case CtlType.CheckBox:
					CheckBox chk = new CheckBox();
					chk.CheckedChanged += (s, e) => OnUserChange();
					m_ctl = chk;
					break;
				case CtlType.DateTime:
					DateTimePicker dtp = new DateTimePicker();
					dtp.ValueChanged += (s, e) => OnUserChange();
					m_ctl = dtp;
					break;
				default:
					TextBox tb = new TextBox();
					tb.KeyPress += OnKeyPress;
					tb.TextChanged += (s, e) => OnUserChange();
					m_ctl = tb;
					break;
			}
			m_ctl.Dock = DockStyle.Fill;
			Controls.Add(m_ctl);
		}

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			RefreshDisplay();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_fieldDef != null) m_fieldDef.RowsetDef.DisplayChanged -= OnDisplayChanged;
			base.Dispose(disposing);
		}

		private void OnKeyPress(object sender, KeyPressEventArgs e)
		{
			if (FieldDef == null || char.IsControl(e.KeyChar)) return;
			if (FieldDef.DataType == "int" && sender is TextBox && !char.IsDigit(e.KeyChar)) { e.Handled = true; return; }
			FieldGenEventArgs args = new FieldGenEventArgs(FieldDef, FldEvent.Validate);
			args.Character = e.KeyChar;
			if (!FieldDef.RowsetDef.Application.RaiseFldValidChr(args)) e.Handled = true;
		}

		private void OnDisplayChanged(object sender, EventArgs e) { RefreshDisplay(); }

		/// <summary>Shows the field's value of the active rowset's current line.</summary>
		public void RefreshDisplay()
		{
			FieldDef def = FieldDef;
			if (def == null || m_bUpdating) return;
			m_bUpdating = true;
			try
			{
				string strValue = def.Value;
				Rowset rs = def.RowsetDef.ActiveRowset;
				m_ctl.Enabled = rs != null && rs.CurrentLine >= 0 && !def.IsReadOnly;
				if (BindVisible) Visible = def.IsVisible;
				if (m_ctl is ComboBox)
				{
					ComboBox cb = (ComboBox)m_ctl;
					ChoiceList list = def.ChoiceList;
					FillItems(cb, list);
					int i = list.FindCode(strValue);
					if (i < 0 && strValue != "" && cb.DropDownStyle != ComboBoxStyle.DropDown) i = cb.Items.Add(strValue);
					if (i >= 0) cb.SelectedIndex = i;
					else if (cb.DropDownStyle == ComboBoxStyle.DropDown) cb.Text = strValue;
					else cb.SelectedIndex = -1;
				}
				else if (m_ctl is CheckBox) ((CheckBox)m_ctl).Checked = strValue == "T" || strValue == "1";
				else if (m_ctl is DateTimePicker)
				{
					DateTime d;
					if (DateTime.TryParse(strValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) ((DateTimePicker)m_ctl).Value = d;
				}
				else if (m_ctl.Text != strValue) m_ctl.Text = strValue;
			}
			finally { m_bUpdating = false; }
		}

		private void FillItems(ComboBox cb, ChoiceList list)
		{
			bool bUpdating = m_bUpdating;
			m_bUpdating = true;
			string strText = cb.Text;
			cb.BeginUpdate();
			cb.Items.Clear();
			foreach (string strDesc in list.Descriptions) cb.Items.Add(strDesc);
			cb.EndUpdate();
			if (cb.DropDownStyle == ComboBoxStyle.DropDown) cb.Text = strText;
			else cb.SelectedIndex = cb.Items.IndexOf(strText);
			m_bUpdating = bUpdating;
		}

		/// <summary>What the user typed or chose goes into the field.</summary>
		private void OnUserChange()
		{
			FieldDef def = FieldDef;
			if (def == null || m_bUpdating || def.RowsetDef.ActiveRowset == null) return;
			string strValue;
			if (m_ctl is ComboBox)
			{
				ComboBox cb = (ComboBox)m_ctl;
				strValue = cb.SelectedIndex >= 0 && cb.SelectedIndex < def.ChoiceList.Count && cb.Text == def.ChoiceList.GetDesc(cb.SelectedIndex)
					? def.ChoiceList.GetCode(cb.SelectedIndex) : cb.Text;
			}
			else if (m_ctl is CheckBox) strValue = ((CheckBox)m_ctl).Checked ? "T" : "F";
			else if (m_ctl is DateTimePicker) strValue = ((DateTimePicker)m_ctl).Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			else strValue = m_ctl.Text;
			if (strValue == def.Value) return;
			m_bUpdating = true;
			try { def.Value = strValue; }
			catch (FormatException) { strValue = null; }
			finally { m_bUpdating = false; }
			if (strValue == null) RefreshDisplay();
			else OnValueChanged();
		}

		public event EventHandler ValueChanged;
		public event EventHandler CheckedChanged;
		public event EventHandler SelectedIndexChanged;
		protected virtual void OnValueChanged()
		{
			if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
			if (CheckedChanged != null) CheckedChanged(this, EventArgs.Empty);
			OnTextChanged(EventArgs.Empty);
		}

		/// <summary>Sets the text of the editor as if typed.</summary>
		public override string Text { get { return m_ctl.Text; } set { if (m_ctl != null) m_ctl.Text = value; } }
	}

	/// <summary>The prompt of a field (or the text of an atom).</summary>
	public class RepPPStat : Label
	{
		public bool BindVisible { get; set; }
		public string RowsetName { get; set; }
		public string FieldName { get; set; }
		public string AtomName { get; set; }
		public AtomType AtomType { get; set; }
		public CtlType ControlType { get; set; }
		public bool Prefix { get; set; }
		public new HorizontalAlignment TextAlign { get; set; }

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Application app = Application.GetApplication();
			if (app == null) return;
			if (!string.IsNullOrEmpty(AtomName)) { Text = app.GetAtomText(AtomName, AtomType); return; }
			RowsetDef def = app.RowsetDefs[RowsetName ?? ""];
			FieldDef f = def == null ? null : def.FieldDefs[FieldName ?? ""];
			if (f != null) Text = f.Prompt;
		}
	}

}

namespace RepPP.Toolkit
{
	/// <summary>The full name of a field: rowset def name and field name; a change rebinds the control that owns it.</summary>
	public class FldFullName
	{
		private string m_strRowsetName, m_strFieldName;
		internal Action<FldFullName> Changed;
		public FldFullName(string strRowsetName, string strFieldName) { m_strRowsetName = strRowsetName; m_strFieldName = strFieldName; }
		public string RowsetName { get { return m_strRowsetName; } set { m_strRowsetName = value; if (Changed != null) Changed(this); } }
		public string FieldName { get { return m_strFieldName; } set { m_strFieldName = value; if (Changed != null) Changed(this); } }
	}
}

namespace RepPP.Toolkit.FldControlUtil
{
	public interface IFldControl
	{
		RepPP.Toolkit.FldFullName FieldFullName { get; }
	}
}

namespace RepPP.Toolkit.Window
{
	/// <summary>The prompt of a field.</summary>
	public class FldLabel : RepPPStat, RepPP.Toolkit.FldControlUtil.IFldControl
	{
		private RepPP.Toolkit.FldFullName m_name;
		public RepPP.Toolkit.FldFullName FieldFullName
		{
			get { return m_name; }
			set { m_name = value; value.Changed = n => { RowsetName = n.RowsetName; FieldName = n.FieldName; }; value.Changed(value); }
		}
	}

	/// <summary>A field shown as a combo of its choice list; ItemSelected when the user picks one.</summary>
	public class FldLabelComboBox : RepPPField
	{
		public delegate void ItemSelectedHandler(object sender, EventArgs e);
		public event ItemSelectedHandler ItemSelected;

		public FldLabelComboBox() { ControlType = CtlType.ComboBox; }

		public RepPP.Toolkit.FldFullName FieldFullName
		{
			set { RowsetName = value.RowsetName; FieldName = value.FieldName; }
		}

		protected override void OnValueChanged()
		{
			base.OnValueChanged();
			if (ItemSelected != null) ItemSelected(this, EventArgs.Empty);
		}
	}

	/// <summary>A date field edited with a date picker.</summary>
	public class FldDateTimePicker : RepPPField, RepPP.Toolkit.FldControlUtil.IFldControl
	{
		private RepPP.Toolkit.FldFullName m_name;
		public FldDateTimePicker() { ControlType = CtlType.DateTime; }
		private DateTimePicker Picker { get { return (DateTimePicker)InnerControl; } }
		public string CustomFormat { get { return Picker.CustomFormat; } set { Picker.CustomFormat = value; } }
		public DateTimePickerFormat Format { get { return Picker.Format; } set { Picker.Format = value; } }
		public bool ShowCheckBox { get { return Picker.ShowCheckBox; } set { Picker.ShowCheckBox = value; } }
		public DateTime MaxDate { get { return Picker.MaxDate; } set { Picker.MaxDate = value; } }
		public DateTime MinDate { get { return Picker.MinDate; } set { Picker.MinDate = value; } }
		public DateTime Value { get { return Picker.Value; } set { Picker.Value = value; } }
		public bool IsNull { get; set; }
		public RepPP.Toolkit.FldFullName FieldFullName
		{
			get { return m_name; }
			set { m_name = value; value.Changed = n => { RowsetName = n.RowsetName; FieldName = n.FieldName; }; value.Changed(value); }
		}
	}
}
