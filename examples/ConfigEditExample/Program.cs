namespace ConfigEditExample
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// A host program for the ConfigEdit control, started as "ConfigEditExample [file]".
    /// </summary>
    public class MainForm : Form
    {
        private readonly ConfigEdit.ConfigEdit editor = new ConfigEdit.ConfigEdit();
        private string fileName;

        public MainForm(string file)
        {
            Text = "ConfigEdit example";
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem fileMenu = new ToolStripMenuItem("&File");
            fileMenu.DropDownItems.Add("&New", null, delegate { fileName = null; editor.CreateNewXMLConfiguration(); });
            fileMenu.DropDownItems.Add("&Open...", null, delegate { Open(); });
            fileMenu.DropDownItems.Add("&Save", null, delegate { Save(fileName); });
            fileMenu.DropDownItems.Add("Save &As...", null, delegate { Save(null); });
            menu.Items.Add(fileMenu);
            editor.Top = menu.Height;
            Controls.Add(editor);
            Controls.Add(menu);
            MainMenuStrip = menu;

            // A file that does not exist yet is the name a new configuration is saved under.
            fileName = file;
            if (file != null && File.Exists(file))
                editor.LoadXMLConfiguration(file);
            else
                editor.CreateNewXMLConfiguration();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The control has taken its scaled size by now: the window fits it and then grows with it.
            ClientSize = new System.Drawing.Size(editor.Width, editor.Bottom);
            editor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        }

        private void Open()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                fileName = dialog.FileName;
                editor.LoadXMLConfiguration(fileName);
            }
        }

        /// <summary>
        /// Saves to the named file, asking for a name when there is none; false when nothing was saved.
        /// </summary>
        private bool Save(string name)
        {
            if (name == null)
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return false;
                    name = dialog.FileName;
                }
            }
            if (!editor.SaveXMLConfiguration(name))
                return false;
            fileName = name;
            return true;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!editor.Dirty)
                return;
            DialogResult answer = MessageBox.Show(this, "Save the changes first?", Text, MessageBoxButtons.YesNoCancel);
            e.Cancel = answer == DialogResult.Cancel || (answer == DialogResult.Yes && !Save(fileName));
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm(args.Length > 0 ? args[0] : null));
        }
    }
}
