// Stand-in for the DevExpress WinForms controls, written for this project: only the members the
// program uses. The data grid: a GridControl showing its GridView through a DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// Grid that shows the list in the DataMember property of the current item of its BindingSource
    /// DataSource, in a DataGridView docked inside it (its Controls), with the columns of MainView.
    /// When the BindingSource gets a new data source, the grid shows the new list. Cells edit the
    /// list's objects themselves, and typing in the last, empty row adds a new object to the list.
    /// </summary>
    public class GridControl : Control, ISupportInitialize
    {
        private readonly GridHost grid;
        private readonly Label captionLabel;
        private object dataSource;
        private IList list;
        private PropertyDescriptorCollection itemProperties;
        private int editedRow = -1;
        private Dictionary<PropertyDescriptor, object> originalValues;
        private object pendingNew;
        private bool validating;
        private TextBox maskedEditor;
        private Form form;

        public GridControl()
        {
            grid = new GridHost(this)
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                MultiSelect = false,
                BackgroundColor = SystemColors.Window
            };
            captionLabel = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleCenter, Visible = false };
            Controls.Add(grid);
            Controls.Add(captionLabel);
            grid.CellValueNeeded += (sender, e) => e.Value = GetCellValue(e.RowIndex, e.ColumnIndex);
            grid.CellValuePushed += (sender, e) => SetCellValue(e.RowIndex, e.ColumnIndex, e.Value);
            grid.EditingControlShowing += OnEditingControlShowing;
            grid.RowPostPaint += PaintNewItemRowText;
            Size = new Size(400, 200);
        }

        /// <summary>Raised for keys pressed in the grid (not in a cell editor); Handled stops the grid's own handling.</summary>
        public event KeyEventHandler ProcessGridKey;

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                if (value is BindingSource source)
                    source.DataSourceChanged += OnSourceChanged;
                Rebind();
            }
        }

        public string DataMember { get; set; } = "";

        public BaseView MainView { get; set; }

        /// <summary>The view with focus: always the main view.</summary>
        public BaseView FocusedView
        {
            get { return MainView; }
        }

        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();

        /// <summary>Reads the list again from DataSource/DataMember and shows its current contents.</summary>
        public void RefreshDataSource()
        {
            Rebind();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            SyncColumns();
            Rebind();
        }

        private GridView View
        {
            get { return MainView as GridView; }
        }

        private bool ShowsNewItemRow
        {
            get
            {
                GridView view = View;
                return list != null && !list.IsFixedSize && !list.IsReadOnly && ItemType() != null &&
                    (view == null || view.OptionsView.NewItemRowPosition != NewItemRowPosition.None);
            }
        }

        internal object FocusedRowObject
        {
            get { return RowObject(grid.CurrentCellAddress.Y); }
        }

        private object RowObject(int rowIndex)
        {
            return list != null && rowIndex >= 0 && rowIndex < list.Count ? list[rowIndex] : null;
        }

        internal void OnProcessGridKey(KeyEventArgs e)
        {
            ProcessGridKey?.Invoke(this, e);
        }

        private void OnSourceChanged(object sender, EventArgs e)
        {
            Rebind();
        }

        // The list to show: the DataMember property read from the current item of DataSource.
        private IList ResolveList()
        {
            object item = dataSource is BindingSource bindingSource && bindingSource.Count > 0 && bindingSource.Position >= 0 ? bindingSource.Current : null;
            PropertyDescriptor property = item == null ? null : TypeDescriptor.GetProperties(item)[DataMember];
            return property == null ? null : property.GetValue(item) as IList;
        }

        private Type ItemType()
        {
            Type type = list == null ? null : ListBindingHelper.GetListItemType(list);
            return type == null || type == typeof(object) || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null ? null : type;
        }

        // Shows the resolved list, dropping a pending edit.
        private void Rebind()
        {
            if (grid.IsCurrentCellInEditMode)
                grid.CancelEdit();
            list = ResolveList();
            itemProperties = list == null ? null : ListBindingHelper.GetListItemProperties(list);
            editedRow = -1;
            originalValues = null;
            pendingNew = null;
            UpdateRowCount();
        }

        private void UpdateRowCount()
        {
            int count = grid.ColumnCount == 0 || list == null ? 0 : list.Count + (ShowsNewItemRow ? 1 : 0);
            if (grid.RowCount != count)
                grid.RowCount = count;
            grid.Invalidate();
        }

        private PropertyDescriptor PropertyOf(int columnIndex)
        {
            GridColumn column = columnIndex < 0 ? null : grid.Columns[columnIndex].Tag as GridColumn;
            return column == null || itemProperties == null ? null : itemProperties.Find(column.FieldName, true);
        }

        private object GetCellValue(int rowIndex, int columnIndex)
        {
            object item = RowObject(rowIndex);
            PropertyDescriptor property = PropertyOf(columnIndex);
            return item == null || property == null ? null : property.GetValue(item);
        }

        // A value typed in the empty last row first adds a new object to the list.
        private void SetCellValue(int rowIndex, int columnIndex, object value)
        {
            PropertyDescriptor property = PropertyOf(columnIndex);
            if (list == null || property == null || property.IsReadOnly)
                return;
            if (rowIndex == list.Count && ShowsNewItemRow)
            {
                pendingNew = Activator.CreateInstance(ItemType());
                list.Add(pendingNew);
                originalValues = null;
                UpdateRowCount();
            }
            object item = RowObject(rowIndex);
            if (item == null)
                return;
            if (editedRow != rowIndex)
            {
                editedRow = rowIndex;
                originalValues = new Dictionary<PropertyDescriptor, object>();
            }
            if (originalValues != null && !originalValues.ContainsKey(property))
                originalValues[property] = property.GetValue(item);
            if (value == DBNull.Value)
                value = null;
            property.SetValue(item, value);
        }

        /// <summary>Builds the DataGridView columns from the visible columns of the main view.</summary>
        private void SyncColumns()
        {
            GridView view = View;
            captionLabel.Visible = view.OptionsView.ShowViewCaption;
            captionLabel.Text = view.ViewCaption;
            foreach (GridColumn column in view.Columns.Where(c => c.Visible))
            {
                DataGridViewTextBoxColumn shown = new DataGridViewTextBoxColumn
                {
                    Name = column.Name,
                    HeaderText = column.Caption,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    Tag = column
                };
                grid.Columns.Add(shown);
            }
            UpdateRowCount();
        }

        private RepositoryItemTextEdit CurrentColumnEdit()
        {
            GridColumn column = grid.CurrentCell == null ? null : grid.CurrentCell.OwningColumn.Tag as GridColumn;
            return column == null ? null : column.ColumnEdit as RepositoryItemTextEdit;
        }

        // The cell editor takes casing, length and mask from the column's repository item.
        private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBox box = e.Control as TextBox;
            if (box == null)
                return;
            RepositoryItemTextEdit edit = CurrentColumnEdit();
            if (edit != null)
                edit.ApplyTo(box);
            if (!ReferenceEquals(box, maskedEditor))
            {
                maskedEditor = box;
                MaskProperties.Attach(box, () => CurrentColumnEdit()?.Mask);
            }
        }

        /// <summary>
        /// Called before the focused row changes: commits the cell being edited and validates an
        /// edited or added row; false keeps the row focused. A validation started while one is
        /// running (e.g. by focus moving to its message) keeps the row too.
        /// </summary>
        internal bool CanLeaveRow(int rowIndex)
        {
            if (validating)
                return false;
            if (grid.IsCurrentCellInEditMode && !grid.EndEdit())
                return false;
            GridView view = View;
            object row = RowObject(rowIndex);
            if (view == null || row == null || rowIndex != editedRow)
                return true;
            validating = true;
            try
            {
                if (!view.ValidateRowCore())
                    return false;
            }
            finally
            {
                validating = false;
            }
            editedRow = -1;
            originalValues = null;
            pendingNew = null;
            return true;
        }

        /// <summary>
        /// Drops the pending edit of the focused row: a row being added is removed from the list,
        /// an edited row gets its former values back.
        /// </summary>
        internal bool CancelRowEdit()
        {
            if (grid.IsCurrentCellInEditMode)
                grid.CancelEdit();
            if (editedRow < 0)
                return false;
            if (pendingNew != null)
            {
                list.Remove(pendingNew);
            }
            else if (originalValues != null && RowObject(editedRow) != null)
            {
                foreach (KeyValuePair<PropertyDescriptor, object> original in originalValues)
                    original.Key.SetValue(RowObject(editedRow), original.Value);
            }
            editedRow = -1;
            originalValues = null;
            pendingNew = null;
            UpdateRowCount();
            return true;
        }

        // A form closing with a pending row edit validates it first; an invalid row keeps the form open.
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (!e.Cancel && grid.CurrentCellAddress.Y >= 0 && !CanLeaveRow(grid.CurrentCellAddress.Y))
                e.Cancel = true;
        }

        private void HookForm()
        {
            Form found = FindForm();
            if (ReferenceEquals(found, form))
                return;
            if (form != null)
                form.FormClosing -= OnFormClosing;
            form = found;
            if (form != null)
                form.FormClosing += OnFormClosing;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            HookForm();
        }

        // Focus given to the grid control goes on to the DataGridView.
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (grid.CanFocus)
                grid.Focus();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            HookForm();
        }

        // Shows NewItemRowText across the empty row for new items.
        private void PaintNewItemRowText(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            GridView view = View;
            if (view == null || list == null || string.IsNullOrEmpty(view.NewItemRowText) || e.RowIndex != list.Count ||
                (grid.CurrentCellAddress.Y == e.RowIndex && grid.IsCurrentCellInEditMode))
                return;
            int left = grid.RowHeadersVisible ? grid.RowHeadersWidth : 0;
            Rectangle bounds = new Rectangle(e.RowBounds.X + left, e.RowBounds.Y, e.RowBounds.Width - left, e.RowBounds.Height);
            TextRenderer.DrawText(e.Graphics, view.NewItemRowText, grid.Font, bounds, SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        /// <summary>
        /// The DataGridView inside. Keys reach ProcessGridKey before its own handling, leaving a row
        /// validates it, and Esc outside a cell editor drops the row's pending edit (or, with none, reaches
        /// the form).
        /// </summary>
        private sealed class GridHost : DataGridView
        {
            private readonly GridControl owner;

            public GridHost(GridControl owner)
            {
                this.owner = owner;
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                owner.OnProcessGridKey(e);
                if (!e.Handled)
                    base.OnKeyDown(e);
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                // Esc outside a cell editor with nothing to drop is left to the form (KeyPreview).
                if (keyData == Keys.Escape && !IsCurrentCellInEditMode)
                    return owner.CancelRowEdit();
                return base.ProcessDialogKey(keyData);
            }

            protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
            {
                int current = CurrentCellAddress.Y;
                if (current >= 0 && rowIndex != current && !Disposing && !owner.Disposing)
                {
                    // An invalid row keeps the focus (reselected, as a refused move clears the selection).
                    if (!owner.CanLeaveRow(current))
                    {
                        if (IsHandleCreated)
                            BeginInvoke((MethodInvoker)(() => { if (CurrentCell != null) CurrentCell.Selected = true; }));
                        return false;
                    }
                }
                return base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
            }
        }
    }

    public class ViewRepositoryCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views)
        {
            foreach (BaseView view in views)
                Add(view);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>A column of a GridView: shown when Visible, headed by Caption.</summary>
    public class GridColumn : Component
    {
        public string Caption { get; set; } = "";

        public RepositoryItem ColumnEdit { get; set; }

        public string FieldName { get; set; } = "";

        public string Name { get; set; } = "";

        public bool Visible { get; set; }

        public int VisibleIndex { get; set; } = -1;
    }

    public class GridColumnCollection : Collection<GridColumn>
    {
        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn column in columns)
                Add(column);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public delegate void ValidateRowEventHandler(object sender, ValidateRowEventArgs e);

    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);

    public class ValidateRowEventArgs : EventArgs
    {
        public bool Valid { get; set; } = true;

        public string ErrorText { get; set; } = "";
    }

    public class InvalidRowExceptionEventArgs : EventArgs
    {
        public InvalidRowExceptionEventArgs(string errorText)
        {
            Exception = new Exception(errorText ?? "");
        }

        public Exception Exception { get; }

        public ExceptionMode ExceptionMode { get; set; }
    }

    /// <summary>Base of the grid's views: which grid shows it, name and caption.</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        public GridControl GridControl { get; set; }

        public string Name { get; set; } = "";

        public string ViewCaption { get; set; } = "";

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridEditingMode
    {
        EditFormInplaceHideCurrentRow
    }
    public enum NewItemRowPosition
    {
        None,
        Top
    }

    public class GridOptionsBehavior
    {
        /// <summary>Kept only: rows are always edited in their cells.</summary>
        public GridEditingMode EditingMode { get; set; }
    }

    public class GridOptionsEditForm
    {
        public int EditFormColumnCount { get; set; } = 3;

        public string FormCaptionFormat { get; set; } = "";

        public int PopupEditFormWidth { get; set; } = 500;
    }

    public class GridOptionsFind
    {
        public bool AllowFindPanel { get; set; } = true;

        public bool ShowClearButton { get; set; } = true;

        public bool ShowCloseButton { get; set; } = true;

        public bool ShowFindButton { get; set; } = true;
    }

    public class OptionsColumnLayout
    {
        public bool StoreAllOptions { get; set; }

        public bool StoreAppearance { get; set; }
    }

    public class GridOptionsLayout
    {
        public OptionsColumnLayout Columns { get; } = new OptionsColumnLayout();

        public bool StoreAllOptions { get; set; }

        public bool StoreAppearance { get; set; }

        public bool StoreFormatRules { get; set; }
    }

    public class GridOptionsView
    {
        /// <summary>None (the default) hides the row for new items; Top shows it, below the last row.</summary>
        public NewItemRowPosition NewItemRowPosition { get; set; }

        /// <summary>Kept only: there is no group panel.</summary>
        public bool ShowGroupPanel { get; set; } = true;

        /// <summary>Shows ViewCaption above the grid.</summary>
        public bool ShowViewCaption { get; set; }
    }

    /// <summary>
    /// Grid view: its columns and options, the focused row, and row validation. Leaving an edited
    /// or added row (or closing the form with one) raises ValidateRow; when that says invalid,
    /// InvalidRowException follows and the row stays focused with its edit.
    /// </summary>
    public class GridView : BaseView
    {
        public event ValidateRowEventHandler ValidateRow;

        public event InvalidRowExceptionEventHandler InvalidRowException;

        public GridColumnCollection Columns { get; } = new GridColumnCollection();

        public string NewItemRowText { get; set; } = "";

        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();

        public GridOptionsEditForm OptionsEditForm { get; } = new GridOptionsEditForm();

        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();

        public GridOptionsLayout OptionsLayout { get; } = new GridOptionsLayout();

        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        /// <summary>The data object of the focused row, or null.</summary>
        public object GetFocusedRow()
        {
            return GridControl == null ? null : GridControl.FocusedRowObject;
        }

        /// <summary>Runs ValidateRow and, if invalid, InvalidRowException; true lets the row be left.</summary>
        internal bool ValidateRowCore()
        {
            ValidateRowEventArgs args = new ValidateRowEventArgs();
            ValidateRow?.Invoke(this, args);
            if (args.Valid)
                return true;
            InvalidRowException?.Invoke(this, new InvalidRowExceptionEventArgs(args.ErrorText));
            return false;
        }
    }
}
