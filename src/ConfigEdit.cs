/*
 * Edits a package configuration XML file inside a user control. A header panel shows the
 * generator, package name and ID, creation and modification dates and a description, and a grid
 * lists one row per Configuration element with its path, value type and value.
 * LoadXMLConfiguration copies the file header into the labels and, when that header element
 * exists, has LoadRows fill the grid, validating each element and appending problems to the error
 * label. CreateNewXMLConfiguration instead seeds defaults and one empty row. SaveXMLConfiguration
 * builds a new document from the labels and grid and writes it. IsDirty, exposed as Dirty, is set
 * by description edits and by adding or removing rows, and cleared by loads and saves that finish
 * without an exception.
 */
namespace ConfigEdit
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;
    using SourceLibrary.ComponentModel.Validator;
    using SourceGrid2;
    using SourceGrid2.Cells;
    using SourceGrid2.Cells.Real;
    using SourceGrid2.DataModels;

    /// <summary>
    /// A user control to hold a grid with all Configurations for a Package. Allows the user to view configurations currently associated with 
    /// a Package and add new ones.
    /// </summary>
    public class ConfigEdit : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Panel Configurations;
        private System.Windows.Forms.Label lConfigurations;
        private System.Windows.Forms.Panel panel1;
        private SourceGrid2.Grid ConfigGrid;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lDateLastModified;
        private System.Windows.Forms.Label lDateCreated;
        private System.Windows.Forms.Label lPackageName;
        private System.Windows.Forms.Label lPackageID;
        private System.Windows.Forms.Label lDescription;
        private System.Windows.Forms.Label lGeneratedBy;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lErrorText;

        /// <summary>
        /// One string data model shared by every editable cell in the grid; it is created in the
        /// constructor, so it exists before any row is added.
        /// </summary>
        private IDataModel m_CellEditor_String;
        /// <summary>
        /// Shared visual model for the data cells; a new one is assigned on each LoadRows call.
        /// </summary>
        private SourceGrid2.VisualModels.Common m_VisualProperties;
        private System.Windows.Forms.TextBox tbDescription;
        private System.Windows.Forms.Button AddConfig;
        private System.Windows.Forms.Button RemoveConfig;

        /// <summary>
        /// Private variable to hold the dirty bit. Set during load, save and if a configuration is added or removed.
        /// </summary>
        private bool IsDirty = false;

        private static string DTSCONFIGURATION = "DTSConfiguration";
        private static string HEADING = "DTSConfigurationHeading";
        private static string FILEINFO = "DTSConfigurationFileInfo";
        /// <summary>
        /// Absolute path to the file-info element, i.e.
        /// "/DTSConfiguration/DTSConfigurationHeading/DTSConfigurationFileInfo", the same nesting
        /// SaveXMLConfiguration writes, so a saved file can be read back by LoadXMLConfiguration.
        /// </summary>
        private static string FILEINFOXPATH = "/" + DTSCONFIGURATION + "/" + HEADING + "/" + FILEINFO;
        private static string GENERATEDBY = "GeneratedBy";
        private static string GENERATEDNAME = "GeneratedFromPackageName";
        private static string GENERATEDID = "GeneratedFromPackageID";
        private static string GENERATEDDATE = "GeneratedDate";
        private static string MODIFIEDDATE = "LastModifiedDate";
        private static string CONFIGDESC = "Description";
        /// <summary>
        /// Used as the description for a newly created configuration in CreateNewXMLConfiguration.
        /// </summary>
        private static string DEFAULTDESCRIPTION = "Integration Services Package Configuration file. This file was generated in the Package Configurations Editor.";

        private static string CONFIGUREDTYPE = "ConfiguredType";
        private static string PROPERTY = "Property";
        private static string PATH = "Path";
        private static string TYPE = "ValueType";
        private static string CONFIGUREDVALUE = "ConfiguredValue";
        private static string CONFIGURATION = "Configuration";

        /// <summary>
        /// The C# escape leaves a single backslash, so the prefix is the 8 characters "\Package";
        /// ValidateConfiguration compares the start of each Path attribute against it.
        /// </summary>
        private static string PACKAGEPREFIX = "\\Package";

        /// <summary>
        /// Indexer class that represents the Row Headers
        /// </summary>
        private class RowHeaderIndex : SourceGrid2.Cells.Real.RowHeader
        {
            /// <summary>
            /// Shows the cell's current row number, so the first configuration row under the column
            /// header is labelled 1.
            /// </summary>
            public override string DisplayText
            {
                get
                {
                    return Row.ToString();
                }
            }
        }

        /// <summary>
        /// Dispose Method
        /// </summary>
        /// <param name="disposing">Boolean value specifying whether the object is already disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the grid and labels are children of
            // this control and are handled by the base Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the user interface wit a grid and all Configurations for a Package.
        /// </summary>
        private void InitializeComponent()
        {
            this.Configurations = new System.Windows.Forms.Panel();
            this.ConfigGrid = new SourceGrid2.Grid();
            this.lConfigurations = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lDescription = new System.Windows.Forms.Label();
            this.lGeneratedBy = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lDateLastModified = new System.Windows.Forms.Label();
            this.lDateCreated = new System.Windows.Forms.Label();
            this.lPackageName = new System.Windows.Forms.Label();
            this.lPackageID = new System.Windows.Forms.Label();
            this.lErrorText = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.AddConfig = new System.Windows.Forms.Button();
            this.RemoveConfig = new System.Windows.Forms.Button();
            this.Configurations.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Configurations
            // 
            this.Configurations.AccessibleName = "Configurations";
            this.Configurations.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Configurations.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Configurations.Controls.Add(this.ConfigGrid);
            this.Configurations.Location = new System.Drawing.Point(3, 245);
            this.Configurations.Name = "Configurations";
            this.Configurations.Size = new System.Drawing.Size(513, 202);
            this.Configurations.TabIndex = 1;
            this.Configurations.Tag = "Configurations";
            // 
            // ConfigGrid
            // 
            this.ConfigGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ConfigGrid.AutoSizeMinHeight = 10;
            this.ConfigGrid.AutoSizeMinWidth = 10;
            this.ConfigGrid.AutoStretchColumnsToFitWidth = false;
            this.ConfigGrid.AutoStretchRowsToFitHeight = false;
            this.ConfigGrid.ContextMenuStyle = SourceGrid2.ContextMenuStyle.None;
            this.ConfigGrid.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.ConfigGrid.CustomSort = false;
            this.ConfigGrid.GridToolTipActive = true;
            this.ConfigGrid.Location = new System.Drawing.Point(0, -1);
            this.ConfigGrid.Name = "ConfigGrid";
            this.ConfigGrid.SpecialKeys = SourceGrid2.GridSpecialKeys.Default;
            this.ConfigGrid.Size = new System.Drawing.Size(510, 196);
            this.ConfigGrid.TabIndex = 0;
            // 
            // lConfigurations
            // 
            this.lConfigurations.AutoSize = true;
            this.lConfigurations.Location = new System.Drawing.Point(1, 229);
            this.lConfigurations.Name = "lConfigurations";
            this.lConfigurations.Size = new System.Drawing.Size(74, 13);
            this.lConfigurations.TabIndex = 2;
            this.lConfigurations.Text = "Configurations";
            this.lConfigurations.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.lDescription);
            this.panel1.Controls.Add(this.lGeneratedBy);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.lDateLastModified);
            this.panel1.Controls.Add(this.lDateCreated);
            this.panel1.Controls.Add(this.lPackageName);
            this.panel1.Controls.Add(this.lPackageID);
            this.panel1.Location = new System.Drawing.Point(5, 2);
            this.panel1.MinimumSize = new System.Drawing.Size(50, 63);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(510, 136);
            this.panel1.TabIndex = 10;
            // 
            // lDescription
            // 
            this.lDescription.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lDescription.AutoSize = true;
            this.lDescription.Location = new System.Drawing.Point(-3, 119);
            this.lDescription.Name = "lDescription";
            this.lDescription.Size = new System.Drawing.Size(60, 13);
            this.lDescription.TabIndex = 21;
            this.lDescription.Text = "Description";
            // 
            // lGeneratedBy
            // 
            this.lGeneratedBy.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lGeneratedBy.BackColor = System.Drawing.SystemColors.Control;
            this.lGeneratedBy.Location = new System.Drawing.Point(129, 11);
            this.lGeneratedBy.Name = "lGeneratedBy";
            this.lGeneratedBy.Size = new System.Drawing.Size(377, 14);
            this.lGeneratedBy.TabIndex = 20;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(-2, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 19;
            this.label1.Text = "Generated By";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(-2, 31);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(81, 13);
            this.label4.TabIndex = 18;
            this.label4.Text = "Package Name";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(-2, 53);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 13);
            this.label3.TabIndex = 16;
            this.label3.Text = "Package ID";
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(-2, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(70, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "Date Created";
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(-2, 96);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(96, 13);
            this.label5.TabIndex = 14;
            this.label5.Text = "Date Last Modified";
            // 
            // lDateLastModified
            // 
            this.lDateLastModified.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lDateLastModified.BackColor = System.Drawing.SystemColors.Control;
            this.lDateLastModified.Location = new System.Drawing.Point(129, 97);
            this.lDateLastModified.Name = "lDateLastModified";
            this.lDateLastModified.Size = new System.Drawing.Size(377, 14);
            this.lDateLastModified.TabIndex = 13;
            // 
            // lDateCreated
            // 
            this.lDateCreated.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lDateCreated.BackColor = System.Drawing.SystemColors.Control;
            this.lDateCreated.Location = new System.Drawing.Point(129, 76);
            this.lDateCreated.Name = "lDateCreated";
            this.lDateCreated.Size = new System.Drawing.Size(377, 14);
            this.lDateCreated.TabIndex = 12;
            // 
            // lPackageName
            // 
            this.lPackageName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lPackageName.BackColor = System.Drawing.SystemColors.Control;
            this.lPackageName.Location = new System.Drawing.Point(129, 32);
            this.lPackageName.Name = "lPackageName";
            this.lPackageName.Size = new System.Drawing.Size(377, 14);
            this.lPackageName.TabIndex = 11;
            // 
            // lPackageID
            // 
            this.lPackageID.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lPackageID.BackColor = System.Drawing.SystemColors.Control;
            this.lPackageID.Location = new System.Drawing.Point(129, 54);
            this.lPackageID.Name = "lPackageID";
            this.lPackageID.Size = new System.Drawing.Size(377, 14);
            this.lPackageID.TabIndex = 10;
            // 
            // lErrorText
            // 
            this.lErrorText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lErrorText.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(128)));
            this.lErrorText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lErrorText.Location = new System.Drawing.Point(4, 453);
            this.lErrorText.Name = "lErrorText";
            this.lErrorText.Size = new System.Drawing.Size(511, 82);
            this.lErrorText.TabIndex = 11;
            // 
            // tbDescription
            // 
            this.tbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDescription.BackColor = System.Drawing.SystemColors.Window;
            this.tbDescription.Location = new System.Drawing.Point(4, 139);
            this.tbDescription.MinimumSize = new System.Drawing.Size(50, 20);
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(512, 74);
            this.tbDescription.TabIndex = 12;
            this.tbDescription.TextChanged += new System.EventHandler(this.tbDescription_TextChanged);
            // 
            // AddConfig
            // 
            this.AddConfig.Location = new System.Drawing.Point(127, 220);
            this.AddConfig.Name = "AddConfig";
            this.AddConfig.Size = new System.Drawing.Size(163, 23);
            this.AddConfig.TabIndex = 13;
            this.AddConfig.Text = "&Add Configuration";
            this.AddConfig.UseVisualStyleBackColor = true;
            this.AddConfig.Click += new System.EventHandler(this.AddConfig_Click);
            // 
            // RemoveConfig
            // 
            this.RemoveConfig.Location = new System.Drawing.Point(335, 219);
            this.RemoveConfig.Name = "RemoveConfig";
            this.RemoveConfig.Size = new System.Drawing.Size(138, 23);
            this.RemoveConfig.TabIndex = 14;
            this.RemoveConfig.Text = "&Remove Configuration(s)";
            this.RemoveConfig.UseVisualStyleBackColor = true;
            this.RemoveConfig.Click += new System.EventHandler(this.RemoveConfig_Click);
            // 
            // ConfigEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.RemoveConfig);
            this.Controls.Add(this.AddConfig);
            this.Controls.Add(this.tbDescription);
            this.Controls.Add(this.lErrorText);
            this.Controls.Add(this.lConfigurations);
            this.Controls.Add(this.Configurations);
            this.Controls.Add(this.panel1);
            this.MinimumSize = new System.Drawing.Size(500, 500);
            this.Name = "ConfigEdit";
            this.Size = new System.Drawing.Size(522, 543);
            this.Load += new System.EventHandler(this.ConfigEdit_Load);
            this.Configurations.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Designer component container, disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor for the Configs user control.
        /// </summary>
        public ConfigEdit()
        {
            //Initialize the Config Grid and labels
            InitializeComponent();
            // The error label stays hidden until AddErrorText or SetErrorText puts text in it.
            lErrorText.Visible = false;
            // The grid starts with just the header row; row 0 and column 0 are fixed, so they do
            // not scroll and hold the column titles and row numbers.
            ConfigGrid.RowsCount = 1;
            ConfigGrid.ColumnsCount = 4;
            ConfigGrid.FixedRows = 1;
            ConfigGrid.FixedColumns = 1;
            // Whole-row selection is what lets RemoveConfig_Click delete configurations through
            // Selection.SelectedRows.
            ConfigGrid.Selection.SelectionMode = GridSelectionMode.Row;
            ConfigGrid.AutoStretchColumnsToFitWidth = true;
            // Column 0 is pinned at 30 pixels for the row numbers, while
            // AutoStretchColumnsToFitWidth widens the other three to fill the grid.
            ConfigGrid.Columns[0].AutoSizeMode = SourceGrid2.AutoSizeMode.None;
            ConfigGrid.Columns[0].Width = 30;
            ConfigGrid[0, 0] = new SourceGrid2.Cells.Real.Header();

            //All cells in the grid are regular text cells
            m_CellEditor_String = Utility.CreateDataModel(typeof(string));
            // Editing starts when a cell gets focus, is clicked once, receives any key or gets F2.
            m_CellEditor_String.EditableMode = EditableMode.Focus | EditableMode.SingleClick | EditableMode.AnyKey | EditableMode.F2Key;
            // Column order 1, 2, 3 is fixed: SaveRows reads path, value type and value from these
            // indices, and LoadRows writes them back the same way.
            ConfigGrid[0, 1] = new SourceGrid2.Cells.Real.ColumnHeader("Package Path");
            ConfigGrid[0, 2] = new SourceGrid2.Cells.Real.ColumnHeader("Value Type");
            ConfigGrid[0, 3] = new SourceGrid2.Cells.Real.ColumnHeader("Value");
        }

        /// <summary>
        /// Clear the Configs grid
        /// </summary>
        public void Clear()
        {
            //Removes all rows but the header.
            if (ConfigGrid.RowsCount > 1)
                ConfigGrid.Rows.RemoveRange(1, ConfigGrid.RowsCount - 1);
            // Clear also empties the error label and resets the dirty flag, so callers that want
            // the control marked dirty must set it afterwards.
            ClearErrorText();
            IsDirty = false;
        }

        /// <summary>
        /// Add a single row to the Configs grid
        /// </summary>
        private void AddARow()
        {
            //Get the collection of rows, and determine where to insert the new row
            RowInfo.RowInfoCollection rows = ConfigGrid.Rows;
            // RowsCount is one past the last index, so the new row is appended at the bottom.
            int NewIndex = ConfigGrid.RowsCount;

            //Create a new row with all the cells in place
            ICellVirtual[] row = new ICellVirtual[4];
            // All three data cells share the string data model and start at its default value;
            // column 0 gets a row-number header.
            row[0] = new RowHeaderIndex();
            row[1] = new SourceGrid2.Cells.Real.Cell(m_CellEditor_String.DefaultValue, m_CellEditor_String, m_VisualProperties);
            row[2] = new SourceGrid2.Cells.Real.Cell(m_CellEditor_String.DefaultValue, m_CellEditor_String, m_VisualProperties);
            row[3] = new SourceGrid2.Cells.Real.Cell(m_CellEditor_String.DefaultValue, m_CellEditor_String, m_VisualProperties);
            rows.Insert(NewIndex, row);
        }

        /// <summary>
        /// Remove a single Row from the Configs grid.
        /// </summary>
        /// <param name="index">The index of the row that should be removed</param>
        private void RemoveARow(int index)
        {
            //Only remove the row if it exists in the grid.

            if (ConfigGrid.RowsCount > index)
                ConfigGrid.Rows.Remove(index);
        }

        /// <summary>
        /// Validates that a configuration node has the correct attributes and format.
        /// </summary>
        /// <param name="node">The node to validate</param>
        /// <param name="index">The index number of the node (for error purposes)</param>
        private void ValidateConfiguration(XmlNode node, int index)
        {
            // A Path must be at least 10 characters long and start with "\Package". For example,
            // "\Pack" fails on length, and "\Other.Variables[X]" fails on the prefix. The length
            // test runs first, so Substring always has the 8 characters it needs. Problems are
            // only reported, each as the message followed by the row index, and nothing is thrown.
            XmlNode ConfValue = null;
            
            //Check to see if a Path attribute exists and if the first part is "\\Package"
            if (node.Attributes[PATH] == null)
                AddErrorText(Errors.PathAttributeNotFound + index.ToString());
            else if (node.Attributes[PATH].InnerText.Length < 10 || node.Attributes[PATH].InnerText.Substring(0, PACKAGEPREFIX.Length) != PACKAGEPREFIX)
                AddErrorText(Errors.PackagePrefixNotFound + index.ToString());

            //Check to see if a Value Type attribute exists
            if (node.Attributes[TYPE] == null)
                AddErrorText(Errors.ValueTypeAttributeNotFound + index.ToString());

            //Check to see if the first child of the configutration is a configured value node.
            ConfValue = node.FirstChild;

            // The first child must be named ConfiguredValue and have non-empty text; a missing
            // child and an empty value give different messages.
            if (ConfValue == null || ConfValue.Name != CONFIGUREDVALUE)
                AddErrorText(Errors.ConfiguredValueNodeNotFound + index.ToString());
            else if (ConfValue.InnerText.Length == 0)
                AddErrorText(Errors.ValueEmpty + index.ToString());
        }

        /// <summary>
        /// Load all rows into the Configs grid
        /// </summary>
        private void LoadRows(XmlDocument doc)
        {            
            //Create the Visual and Cell models that will be used for all cells
            m_VisualProperties = new SourceGrid2.VisualModels.Common(false);

            // The "//" search finds Configuration elements anywhere in the document, not only
            // under the root.
            XmlNodeList nodelist = doc.SelectNodes("//" + CONFIGURATION);
            // Sizing to the element count plus the header row drops any rows left from an earlier
            // load or adds the missing ones, so LoadXMLConfiguration does not need to call Clear
            // first.
            ConfigGrid.RowsCount = nodelist.Count + 1;

            // Data rows start at index 1 because row 0 is the header; the column titles are
            // written again here.
            int i = 1;
            ConfigGrid[0, 1] = new SourceGrid2.Cells.Real.ColumnHeader("Package Path");
            ConfigGrid[0, 2] = new SourceGrid2.Cells.Real.ColumnHeader("Value Type");
            ConfigGrid[0, 3] = new SourceGrid2.Cells.Real.ColumnHeader("Value");
            foreach (XmlNode node in nodelist)
            {
                try
                {
                    // Validation only appends messages, so an invalid element still gets a row
                    // showing whatever attributes it has.
                    ValidateConfiguration(node, i);
                    // A fresh Cell holds the text, then gets the shared data and visual models so
                    // it edits like the cells AddARow creates.
                    ConfigGrid[i, 0] = new RowHeaderIndex();
                    if (node.Attributes[PATH] != null)
                    {
                        ConfigGrid[i, 1] = new SourceGrid2.Cells.Real.Cell(node.Attributes[PATH].InnerText);
                        ConfigGrid[i, 1].DataModel = m_CellEditor_String;
                        ConfigGrid[i, 1].VisualModel = m_VisualProperties;
                    }
                    else
                        ConfigGrid[i, 1] = new SourceGrid2.Cells.Real.Cell(m_CellEditor_String.DefaultValue, m_CellEditor_String, m_VisualProperties);
                    // A missing ValueType attribute gives an empty default cell instead of an
                    // exception.
                    if (node.Attributes[TYPE] != null)
                    {
                        ConfigGrid[i, 2] = new SourceGrid2.Cells.Real.Cell(node.Attributes[TYPE].InnerText);
                        ConfigGrid[i, 2].DataModel = m_CellEditor_String;
                        ConfigGrid[i, 2].VisualModel = m_VisualProperties;
                    }
                    else
                        ConfigGrid[i, 2] = new SourceGrid2.Cells.Real.Cell(m_CellEditor_String.DefaultValue, m_CellEditor_String, m_VisualProperties);
                    // Column 3 takes the text of the first child whatever its name;
                    // ValidateConfiguration is what reports a wrong name.
                    XmlNode ConfValue = node.FirstChild;
                    if (ConfValue != null)
                    {
                        ConfigGrid[i, 3] = new SourceGrid2.Cells.Real.Cell(ConfValue.InnerText);
                        ConfigGrid[i, 3].DataModel = m_CellEditor_String;
                        ConfigGrid[i, 3].VisualModel = m_VisualProperties;
                    }
                    else
                        ConfigGrid[i, 3] = new SourceGrid2.Cells.Real.Cell(m_CellEditor_String.DefaultValue, m_CellEditor_String, m_VisualProperties);
                    // i advances only after all four cells of the row are set.
                    i++;
                }
                catch (Exception ex)
                {
                    // An exception while building a row is added to the error label and the loop
                    // moves on to the next element.
                    AddErrorText(ex.Message);
                }
            }
        }

        /// <summary>
        /// Save all Rows from the Configs grid to XML
        /// </summary>
        /// <param name="doc"> The XML Document to save the nodes to.</param>
        /// <param name="parent">The XML node that will be the parent of the configuration nodes</param>
        private void SaveRows(XmlDocument doc, XmlNode parent)
        {
            //Save all the configurations

            int RowCount = ConfigGrid.RowsCount;
            // Row 0 is the header, so rows 1 to RowCount - 1 are saved, in grid order.
            int i = 1;
            while (i < RowCount)
            {
                // Each element is written with ConfiguredType set to "Property", plus Path and
                // ValueType attributes and a ConfiguredValue child taken from columns 1 to 3.
                XmlElement AConfiguration = doc.CreateElement(CONFIGURATION);
                XmlAttribute ConfigAttribute = doc.CreateAttribute(CONFIGUREDTYPE);
                ConfigAttribute.InnerText = PROPERTY;
                AConfiguration.Attributes.Append(ConfigAttribute);
                ConfigAttribute = doc.CreateAttribute(PATH);
                ConfigAttribute.InnerText = ConfigGrid[i, 1].DisplayText;
                AConfiguration.Attributes.Append(ConfigAttribute);
                ConfigAttribute = doc.CreateAttribute(TYPE);
                ConfigAttribute.InnerText = ConfigGrid[i, 2].DisplayText;
                AConfiguration.Attributes.Append(ConfigAttribute);
                XmlElement ConfValue = doc.CreateElement(CONFIGUREDVALUE);
                ConfValue.InnerText = ConfigGrid[i, 3].DisplayText;
                AConfiguration.AppendChild(ConfValue);
                // A row is written only when both path and value are non-empty; an empty value
                // type is still allowed. For example, a row with a path but an empty value is
                // skipped, and its row number is reported.
                if (ConfigGrid[i, 1].DisplayText.Length > 0 && ConfigGrid[i, 3].DisplayText.Length > 0)
                    parent.AppendChild(AConfiguration);
                else
                    AddErrorText(Errors.ConfigurationNotSaved + i.ToString());

                i++;
            }
        }

        /// <summary>
        /// Verifies if there are any unsaved changes in the control
        /// </summary>
        public bool Dirty
        {
            // Lets the host read or reset the unsaved-changes flag kept in IsDirty.
            get
            {
                return IsDirty;
            }
            set
            {
                IsDirty = value;
            }
        }
        /// <summary>
        /// Create a default header info and give an empty config. This is to be used in Add Configs mode where an xml file doesn't already exist.
        /// </summary>
        public void CreateNewXMLConfiguration()
        {
            // Errors are cleared first so only problems from this reset are shown.
            ClearErrorText();
            //This will be called whenever Add Configurations is clicked.
            try
            {
                // The generator field is filled with the machine name, and both dates with today's
                // short date.
                lGeneratedBy.Text = System.Environment.MachineName;
                lPackageName.Text = "";
                lPackageID.Text = "";
                lDateCreated.Text = System.DateTime.Today.ToShortDateString();
                lDateLastModified.Text = System.DateTime.Today.ToShortDateString();
                // Setting the description fires tbDescription_TextChanged, which sets IsDirty;
                // Clear then resets it.
                tbDescription.Text = DEFAULTDESCRIPTION;
                // Clear drops any loaded rows before the single blank row is added.
                Clear();
                AddARow();
                // Needed because Clear just reset the flag; a new configuration must count as
                // unsaved.
                IsDirty = true;
            }
            catch (Exception ex)
            {
                AddErrorText(ex.Message);
            }
        }
        /// <summary>
        /// Gets all data from the specified xml file and fills the Descriptor Information and all Configurations.
        /// </summary>
        /// <param name="FileName">The name of the config file to laod from.</param>
        public void LoadXMLConfiguration(string FileName)
        {
            // Messages from a previous load or save are cleared before this one starts.
            ClearErrorText();
            XmlDocument doc = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities while
            // loading.
            doc.XmlResolver = null;

            try
            {
                // A missing or malformed file throws here, and its message goes to the error
                // label.
                doc.Load(FileName);
                XmlNode HeaderInfo;
                string header;

                // If the file-info element is absent, no labels change and LoadRows is not called,
                // so the grid keeps its current rows.
                HeaderInfo = doc.SelectSingleNode(FILEINFOXPATH);
                if (HeaderInfo != null)
                {
                    XmlAttribute HeaderAttribute;
                    HeaderAttribute = HeaderInfo.Attributes[GENERATEDBY];
                    // Each header attribute replaces its label only when present and non-empty;
                    // otherwise the label keeps its previous text.
                    if (HeaderAttribute != null)
                    {
                        header = HeaderAttribute.InnerText;
                        if (header.Length > 0)
                            lGeneratedBy.Text = header;
                    }
                    HeaderAttribute = HeaderInfo.Attributes[GENERATEDNAME];
                    if (HeaderAttribute != null)
                    {
                        header = HeaderAttribute.InnerText;
                        if (header.Length > 0)
                            lPackageName.Text = header;
                    }
                    HeaderAttribute = HeaderInfo.Attributes[GENERATEDID];
                    if (HeaderAttribute != null)
                    {
                        header = HeaderAttribute.InnerText;
                        if (header.Length > 0)
                            lPackageID.Text = header;
                    }
                    HeaderAttribute = HeaderInfo.Attributes[GENERATEDDATE];
                    if (HeaderAttribute != null)
                    {
                        header = HeaderAttribute.InnerText;
                        if (header.Length > 0)
                            lDateCreated.Text = header;
                    }
                    HeaderAttribute = HeaderInfo.Attributes[MODIFIEDDATE];
                    if (HeaderAttribute != null)
                    {
                        header = HeaderAttribute.InnerText;
                        if (header.Length > 0)
                            lDateLastModified.Text = header;
                    }
                    HeaderAttribute = HeaderInfo.Attributes[CONFIGDESC];
                    if (HeaderAttribute != null)
                    {
                        header = HeaderAttribute.InnerText;
                        if (header.Length > 0)
                            tbDescription.Text = header;
                    }
                    // Rows are loaded only after the header values are shown.
                    LoadRows(doc);
                }
                // Reset last because setting tbDescription.Text above fires TextChanged, which
                // marks the control dirty. On an exception this line is skipped and the flag is
                // left as it was.
                IsDirty = false;
            }
            catch (Exception ex)
            {
                AddErrorText(ex.Message);
            }
        }
        /// <summary>
        /// Saves all data from the controls to the specified xml file.
        /// </summary>
        /// <param name="FileName">The name of the config file to save to.</param>
        public bool SaveXMLConfiguration(string FileName)
        {
            //This function saves the configuration seting to the default XML format.
            ClearErrorText();

            // A new document is built each time, so nothing from the loaded file is carried over
            // except what the controls show.
            XmlDocument doc = new XmlDocument();

            try
            {
                //create the XML Doc with all the required sections
                XmlDeclaration dec = doc.CreateXmlDeclaration("1.0", "", "");
                // The declaration gives version 1.0 with empty encoding and standalone values, so
                // neither appears in the output.
                doc.AppendChild(dec);
                // Root, then heading, then file-info, matching FILEINFOXPATH so
                // LoadXMLConfiguration can find the header again.
                XmlNode NewNode = doc.CreateNode(XmlNodeType.Element, DTSCONFIGURATION, "");
                doc.AppendChild(NewNode);
                XmlNode HeadingNode = doc.CreateNode(XmlNodeType.Element, HEADING, "");
                NewNode.AppendChild(HeadingNode);
                XmlNode HeaderInfo = doc.CreateNode(XmlNodeType.Element, FILEINFO, "");
                HeadingNode.AppendChild(HeaderInfo);

                //Save all the attributes from the controls to the xml heading section
                XmlAttribute HeaderAttribute;
                HeaderAttribute = doc.CreateAttribute(GENERATEDBY);
                HeaderAttribute.InnerText = lGeneratedBy.Text;
                HeaderInfo.Attributes.Append(HeaderAttribute);
                HeaderAttribute = doc.CreateAttribute(GENERATEDNAME);
                HeaderAttribute.InnerText = lPackageName.Text;
                HeaderInfo.Attributes.Append(HeaderAttribute);
                HeaderAttribute = doc.CreateAttribute(GENERATEDID);
                HeaderAttribute.InnerText = lPackageID.Text;
                HeaderInfo.Attributes.Append(HeaderAttribute);
                HeaderAttribute = doc.CreateAttribute(GENERATEDDATE);
                // A creation date shorter than 5 characters, such as the empty text from a new
                // configuration, is replaced with today's date before being saved.
                if (lDateCreated.Text.Length < 5)
                    lDateCreated.Text = System.DateTime.Today.ToShortDateString();
                HeaderAttribute.InnerText = lDateCreated.Text;
                HeaderInfo.Attributes.Append(HeaderAttribute);
                HeaderAttribute = doc.CreateAttribute(MODIFIEDDATE);
                // The modified date is always today's date and is written to both the label and
                // the file.
                lDateLastModified.Text = System.DateTime.Today.ToShortDateString();
                HeaderAttribute.InnerText = lDateLastModified.Text;
                HeaderInfo.Attributes.Append(HeaderAttribute);
                HeaderAttribute = doc.CreateAttribute(CONFIGDESC);
                HeaderAttribute.InnerText = tbDescription.Text;
                HeaderInfo.Attributes.Append(HeaderAttribute);

                // Configuration elements go directly under the root, after the heading.
                SaveRows(doc, NewNode);

                // Rows skipped by SaveRows are reported, but the save still writes the file and
                // clears the dirty flag.
                doc.Save(FileName);
                IsDirty = false;
            }
            catch (Exception ex)
            {
                // Only an exception makes the method return false; its message is added to the
                // error label.
                AddErrorText(ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Display text in the error text box.
        /// </summary>
        /// <param name="errorText">Text to display in the error box.</param>
        protected void SetErrorText(string errorText)
        {
            // Replaces any existing error text instead of appending.
            lErrorText.Text = errorText;
            lErrorText.Visible = true;
        }

        /// <summary>
        /// Append text to the error text box.
        /// </summary>
        /// <param name="errorText">Text to add to the current error box text.</param>
        protected void AddErrorText(string errorText)
        {
            //Add a new line character for line feed.
            if (lErrorText.Text.Length > 0)
                lErrorText.Text = lErrorText.Text + "\r";
            // Messages are joined with a carriage return, so each AddErrorText call starts a new
            // line in the label.
            lErrorText.Text = lErrorText.Text + errorText;
            lErrorText.Visible = true;
        }

        /// <summary>
        /// Clear all text in the error text box.
        /// </summary>
        protected void ClearErrorText()
        {
            // Emptying the text also matters to AddErrorText, which adds a separator only when
            // there is already text.
            lErrorText.Text = "";
            lErrorText.Visible = false;
        }

        /// <summary>
        /// The load event for the control.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event data.</param>
        private void ConfigEdit_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// TextChanged event for the description text box
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event data.</param>
        private void tbDescription_TextChanged(object sender, System.EventArgs e)
        {
            // Any change to the description, including changes made in code, marks the control
            // dirty.
            IsDirty = true;
        }

        /// <summary>
        /// Click Event to add a configuration.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddConfig_Click(object sender, System.EventArgs e)
        {
            // The new row is appended last, so RowsCount - 1 is its index and it gets the focus.
            AddARow();
            ConfigGrid.Rows[ConfigGrid.RowsCount - 1].Focus();
            IsDirty = true;
        }

        /// <summary>
        /// Click Event to remove selected configuration(s).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveConfig_Click(object sender, System.EventArgs e)
        {
            try
            {
                /*Each selected row of the configs grid is deleted. Afterwards the row now at 
                 * the index of the last deleted row gets the focus; if that index is past the 
                 * end, the first configuration row gets it instead.
                 */
                int LastRemovedIndex = 1;
                // LastRemovedIndex ends up as the index of the last row in the selection's
                // enumeration order. With nothing selected it stays 1, and the control is still
                // marked dirty.
                foreach (RowInfo row in ConfigGrid.Selection.SelectedRows)
                {
                    // Each selected row's current index is recorded and that row is removed.
                    LastRemovedIndex = row.Index;
                    RemoveARow(row.Index);
                }

                // Example: with a header and four rows (RowsCount 5), removing row 4 leaves
                // RowsCount 4. Since 4 > 4 fails and 4 > 1 holds, row 1 gets the focus.
                if (ConfigGrid.RowsCount > LastRemovedIndex)
                    ConfigGrid.Rows[LastRemovedIndex].Focus();
                else if (ConfigGrid.RowsCount > 1)
                    ConfigGrid.Rows[1].Focus();
                IsDirty = true;
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this replaces the error label text instead of
                // appending to it.
                SetErrorText(ex.Message);
            }
        }
    }
}
