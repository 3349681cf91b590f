/*
 * Dialog that adds or edits one file group record (an id, a type, a folder path and a weight)
 * through a FileGroupManager. The caller sets Action, FileGroupType, FileGroupManager and
 * SelectedIndex before showing it, because Load reads them. In Edit mode, Load copies the entry at
 * SelectedIndex from the manager's Fileboxes or Mailboxes list into the controls; otherwise it
 * fills in a fresh GUID and the type name. OK checks that the path names an existing directory,
 * rebuilds a FileGroup from the controls and passes it to AddFileGroup or EditFileGroup, setting
 * DialogResult to OK on success.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using TORVINIA.MailCarrier;

namespace Initializer
{
	public partial class FileGroupInputForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// These inputs are write-only and are read only in Load and the OK handlers, so they must
		/// be assigned before the form is shown.
		/// </summary>
		public ActionType Action
		{
			set { _actType = value; }
		}
		public FileGroupType FileGroupType
		{
			set { _fgType = value; }
		}
		public FileGroupManager FileGroupManager
		{
			set { _fgm = value; }
		}
		public int SelectedIndex
		{
			set { _index = value; }
		}

        private ActionType _actType;
		private FileGroupType _fgType;
		private FileGroupManager _fgm;
		private int _index;
		private string _oldPath = "";


		public FileGroupInputForm()
		{
			InitializeComponent();	
		}

        private void FileGroupInputForm_Load(object sender, EventArgs e)
        {
            // Folder browsing starts at the computer level so that any drive can be picked.
            this.folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;

            if (_actType == ActionType.Edit)
            {
                FileGroup infFg;
                // Any type other than Filebox reads from Mailboxes, and _index must be in range
                // for the chosen list or the list indexer throws.
                if (_fgType == FileGroupType.Filebox)
                    infFg = _fgm.Fileboxes[_index];
                else
                    infFg = _fgm.Mailboxes[_index];

                FgIdTextBox.Text = infFg.Id;
                FgTypeTextBox.Text = infFg.Type.ToString();
                FgPathTextBox.Text = infFg.Path;
                _oldPath = infFg.Path;
                // The weight is stored as text, so Decimal.Parse throws if it is not numeric, and
                // NumericUpDown throws if the parsed value lies outside its Minimum and Maximum.
                FgWeightUpDown.Value = Decimal.Parse(infFg.Weight);
            }
            else
            {
                // A new entry gets a fresh GUID as its id, and AddFileGroup later parses it back
                // with new Guid, so this text must stay in GUID form.
                FgIdTextBox.Text = Guid.NewGuid().ToString();
                FgTypeTextBox.Text = _fgType.ToString();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileGroupInputForm));
            this.FgPathTextBox = new System.Windows.Forms.TextBox();
            this.FgIdTextBox = new System.Windows.Forms.TextBox();
            this.FgWeightLabel = new System.Windows.Forms.Label();
            this.FgPathLabel = new System.Windows.Forms.Label();
            this.FgTypeLabel = new System.Windows.Forms.Label();
            this.FgIdLabel = new System.Windows.Forms.Label();
            this.OKButton = new System.Windows.Forms.Button();
            this.NonOKButton = new System.Windows.Forms.Button();
            this.FgTypeTextBox = new System.Windows.Forms.TextBox();
            this.FileOpenButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.FgWeightUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.FgWeightUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // FgPathTextBox
            // 
            resources.ApplyResources(this.FgPathTextBox, "FgPathTextBox");
            this.FgPathTextBox.Name = "FgPathTextBox";
            // 
            // FgIdTextBox
            // 
            resources.ApplyResources(this.FgIdTextBox, "FgIdTextBox");
            this.FgIdTextBox.Name = "FgIdTextBox";
            // 
            // FgWeightLabel
            // 
            resources.ApplyResources(this.FgWeightLabel, "FgWeightLabel");
            this.FgWeightLabel.Name = "FgWeightLabel";
            // 
            // FgPathLabel
            // 
            resources.ApplyResources(this.FgPathLabel, "FgPathLabel");
            this.FgPathLabel.Name = "FgPathLabel";
            // 
            // FgTypeLabel
            // 
            resources.ApplyResources(this.FgTypeLabel, "FgTypeLabel");
            this.FgTypeLabel.Name = "FgTypeLabel";
            // 
            // FgIdLabel
            // 
            resources.ApplyResources(this.FgIdLabel, "FgIdLabel");
            this.FgIdLabel.Name = "FgIdLabel";
            // 
            // OKButton
            // 
            resources.ApplyResources(this.OKButton, "OKButton");
            this.OKButton.Name = "OKButton";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // NonOKButton
            // 
            resources.ApplyResources(this.NonOKButton, "NonOKButton");
            this.NonOKButton.Name = "NonOKButton";
            this.NonOKButton.UseVisualStyleBackColor = true;
            this.NonOKButton.Click += new System.EventHandler(this.NonOKButton_Click);
            // 
            // FgTypeTextBox
            // 
            resources.ApplyResources(this.FgTypeTextBox, "FgTypeTextBox");
            this.FgTypeTextBox.Name = "FgTypeTextBox";
            // 
            // FileOpenButton
            // 
            resources.ApplyResources(this.FileOpenButton, "FileOpenButton");
            this.FileOpenButton.Name = "FileOpenButton";
            this.FileOpenButton.UseVisualStyleBackColor = true;
            this.FileOpenButton.Click += new System.EventHandler(this.FileOpenButton_Click);
            // 
            // folderBrowserDialog
            // 
            resources.ApplyResources(this.folderBrowserDialog, "folderBrowserDialog");
            // 
            // FgWeightUpDown
            // 
            this.FgWeightUpDown.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.FgWeightUpDown, "FgWeightUpDown");
            this.FgWeightUpDown.Name = "FgWeightUpDown";
            this.FgWeightUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // FileGroupInputForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FgWeightUpDown);
            this.Controls.Add(this.FileOpenButton);
            this.Controls.Add(this.NonOKButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.FgPathTextBox);
            this.Controls.Add(this.FgTypeTextBox);
            this.Controls.Add(this.FgIdTextBox);
            this.Controls.Add(this.FgWeightLabel);
            this.Controls.Add(this.FgPathLabel);
            this.Controls.Add(this.FgTypeLabel);
            this.Controls.Add(this.FgIdLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileGroupInputForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FileGroupInputForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.FgWeightUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

		/// <summary>
		/// An Add action inserts a new group, and any other action updates the existing one.
		/// </summary>
		private void OKButton_Click(object sender, System.EventArgs e)
		{
            // 입력 폼의 내용에 따라 저장소를 Insert(추가)
            if (_actType == ActionType.Add)
            {
                InsertFileGroup();
                return;
            }

            // 입력 폼의 내용에 따라 저장소를 Update(수정)
            UpdateFileGroup();
		}

		private void NonOKButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private FileGroup GetFileGroupFromControl()
		{
			string id = FgIdTextBox.Text;
			// Only the exact text "Mailbox" yields Mailbox, and anything else, including an empty
			// box, becomes Filebox; Load writes the enum's ToString here, so the round trip holds.
			FileGroupType fgType = FgTypeTextBox.Text == "Mailbox" ? FileGroupType.Mailbox : FileGroupType.Filebox;
			string name = FgTypeTextBox.Text;
			string path = FgPathTextBox.Text;
			// This is decimal.ToString of the up-down value, so 100 gives "100"; the manager
			// parses it with Int32.Parse, which fails on fractional text such as "100.5".
			string weight = FgWeightUpDown.Value.ToString();

			return new FileGroup(id, fgType, name, path, weight);
		}
		/********************************************************************
		*  함수 InsertFileGroup()
		*  입력된 항목을 저장소에 추가하고 파일그룹 폼 닫기
		*********************************************************************/
		private void InsertFileGroup()
		{
            if (IsValidFileGroupPath())
            {
                // On success, setting DialogResult closes the modal form with OK, and on failure
                // it closes with Cancel after the error box; a bad path leaves the form open so
                // the user can correct it.
                if (_fgm.AddFileGroup(GetFileGroupFromControl()))
                {
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    MessageBox.Show(Initializer.FILEGROUP_ADD_ERR, Initializer.FILEGROUP_INPUT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    DialogResult = DialogResult.Cancel;
                }
            }
            else
            {
                MessageBox.Show(Initializer.FILEGROUP_PATH_ERR, Initializer.FILEGROUP_INPUT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
		}
		/********************************************************************
		*  함수 UpdateFileGroup()
		*  선택된 항목을 "입력된 항목"으로 변경하고 파일그룹 폼 닫음
		*********************************************************************/
		private void UpdateFileGroup()
		{
			try
			{
                // Errors are raised as exceptions so that the single catch below shows their
                // message, and the form stays open in every failure case and also when the user
                // answers No.
                if (!IsValidFileGroupPath())
                {
                    throw new Exception(Initializer.FILEGROUP_PATH_ERR);
                }

                if (MessageBox.Show(Initializer.FILEGROUP_COPY_CONFIRM_MSG,
                                    Initializer.FILEGROUP_INPUT_TITLE,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Asterisk)
                    == DialogResult.Yes)
                {
                        if (_fgm.EditFileGroup(GetFileGroupFromControl()))
                        {
                            DialogResult = DialogResult.OK;
                        }
                        else
                        {
                            throw new Exception(Initializer.FILEGROUP_EDIT_ERR);                            
                        }
                }
			}
			catch (Exception ex)
			{
                MessageBox.Show(ex.Message, Initializer.FILEGROUP_INPUT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// In Edit mode the dialog opens at the current path text, if there is any; in Add mode it
		/// keeps its previous or default selection.
		/// </summary>
		private void FileOpenButton_Click(object sender, System.EventArgs e)
		{		
            if (_actType == ActionType.Edit)
            {
                string selPath = FgPathTextBox.Text;
                if (selPath != "")
                    folderBrowserDialog.SelectedPath = selPath;
            }
			
			if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
				FgPathTextBox.Text = folderBrowserDialog.SelectedPath;
			}
		}

        /// <summary>
        /// This returns true only when the text names a directory that exists now; DirectoryInfo
        /// throws on an empty or malformed path, and that is reported as false rather than
        /// propagated.
        /// </summary>
        private bool IsValidFileGroupPath()
        {
            try
            {
                DirectoryInfo oDi = new DirectoryInfo(FgPathTextBox.Text);
                return (oDi.Exists);
            }
            catch
            {
                return false;
            }
        }

        private bool FileGroupFolderCopy(string oldPath, string newPath)
        {
            if (oldPath == newPath)
                return true;

            FgProgressForm fgFrm = new FgProgressForm();
            fgFrm.SrcPath = oldPath;
            fgFrm.DestPath = newPath;
            if (fgFrm.ShowDialog() == DialogResult.OK)
            {
                return true;
            }
            return false;
        }
    }

}
