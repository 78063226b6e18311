using System;
using System.Windows.Forms;
using System.Drawing;

namespace SysFramework.Widgets.BriroNex.TabPages.Presenter
{
	internal class MailImportancePresenter : ViewPresenter
	{
		private const string CLASS_NAME = "MailImportancePresenter";
		private Logger.ExceptionLogger m_objLogFile;
		internal override object InitViewDetails(object p_objectToView)
		{
			// The object is passed through unchanged; no view details are built here.
			return p_objectToView;
		}
		internal void AddColumnsToDataGridView(string ColumnName, string HeaderText, bool Visible, ColumnType colType, ref SysFramework.Tools.SysDataGridView.SysDataGridView p_dataGridView)
		{
			// For Each column identified, create and add a new DataGridViewColumn.
			try
			{
				// Only one branch runs per call. ColumnType.Object matches none of them, so that
				// value adds no column and raises no error.
				if (colType == ColumnType.TextBox)
				{
					DataGridViewColumn column = new DataGridViewTextBoxColumn();
					//Set the properties.
					column.Name = ColumnName;
					column.HeaderText = HeaderText;
					column.Visible = Visible;
					column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
					//Add Columns to grid view
					p_dataGridView.Columns.Add(column);
					p_dataGridView.Update();
				}
				else if (colType == ColumnType.Checkbox)
				{
					DataGridViewCheckBoxColumn columnCheckBox = new DataGridViewCheckBoxColumn();
					//Set the properties.
					columnCheckBox.Name = ColumnName;
					columnCheckBox.HeaderText = HeaderText;
					columnCheckBox.Visible = Visible;
					// 17 pixels leaves room for the check glyph only. Header text will not fit at
					// this width.
					columnCheckBox.Width = 17; //change width if have header text to be shown.
					//Add Columns to grid view
					p_dataGridView.Columns.Add(columnCheckBox);
					p_dataGridView.Update();
				}
				else if (colType == ColumnType.Image)
				{
					DataGridViewImageColumn columnImage = new DataGridViewImageColumn();
					//Set the properties.
					columnImage.Name = ColumnName;
					columnImage.HeaderText = HeaderText;
					columnImage.Visible = Visible;
					columnImage.Width = 17; //change width if have header text to be shown.
					columnImage.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
					//Add Columns to grid view
					p_dataGridView.Columns.Add(columnImage);
					p_dataGridView.Update();
				}
				else if (colType == ColumnType.DropDownList)
				{
					DataGridViewComboBoxColumn columnDLL = new DataGridViewComboBoxColumn();
					//Set the properties.
					columnDLL.Name = ColumnName;
					columnDLL.HeaderText = HeaderText;
					columnDLL.Visible = Visible;
					// Values entered in the combo box cell are treated as strings.
					columnDLL.ValueType = typeof(string);
					columnDLL.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
					//Add Columns to grid view
					p_dataGridView.Columns.Add(columnDLL);
					p_dataGridView.Update();
				}
				else if (colType == ColumnType.Link)
				{
					DataGridViewLinkColumn columnLink = new DataGridViewLinkColumn();
					//Set the properties.
					columnLink.Name = ColumnName;
					columnLink.HeaderText = HeaderText;
					columnLink.Visible = Visible;
					//Add Columns to grid view
					p_dataGridView.Columns.Add(columnLink);
					p_dataGridView.Update();
				}
				else if (colType == ColumnType.DateTime)
				{
					DataGridViewColumn column = new DataGridViewTextBoxColumn();
					//Set the properties.
					column.Name = ColumnName;
					column.HeaderText = HeaderText;
					column.Visible = Visible;
					// With a DateTime ValueType, edited values are parsed and formatted as dates
					// rather than plain text.
					column.ValueType = typeof(DateTime);
					//Add Columns to grid view
					p_dataGridView.Columns.Add(column);
					p_dataGridView.Update();
				}
			}
			catch (Exception e)
			{
				// Failures are logged and swallowed, so the caller cannot tell whether the column
				// was added.
				m_objLogFile.LogError(CLASS_NAME, "AddColumnsToDataGridView", e);
			}
		}

		public MailImportancePresenter()
		{
			// The logger is created here, so it is set before AddColumnsToDataGridView can reach
			// its catch block.
			m_objLogFile = new Logger.ExceptionLogger(CLASS_NAME);
		}

		internal enum ColumnType
		{
			TextBox,
			Checkbox,
			Image,
			DropDownList,
			DateTime,
			Link,
			Object
		}
	}
}
