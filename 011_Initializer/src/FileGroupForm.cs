/*
 * Lets the user view, add, edit and remove mailbox and filebox groups held by one
 * FileGroupManager. On load it builds a connection string from the saved settings in DBConnStr,
 * gives it to the manager, then fills both list views from the manager's lists. Each add, edit or
 * remove that succeeds shows a success message and then rebinds: both lists are emptied and
 * reloaded through LoadFileGroup. The add and edit dialog gets this same manager instance, so any
 * change the dialog makes to the manager is what the rebind reads back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Initializer
{
	/// <summary>
	/// FileGroupForm の概要の説明です。
	/// </summary>
	public class FileGroupForm : System.Windows.Forms.Form
	{
		#region コントロール宣言

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabControl FileGroupTab;
		private System.Windows.Forms.TabPage FileGroupPage;
		private System.Windows.Forms.Label InfoLabel1;
		private System.Windows.Forms.Label InfoLabel3;
		private System.Windows.Forms.Label MailboxTitleLabel;
		private System.Windows.Forms.Button AddFileboxButton;
		private System.Windows.Forms.Button RemoveMailboxButton;
		private System.Windows.Forms.Button EditMailboxButton;
		private System.Windows.Forms.Button RemoveFileboxButton;
		private System.Windows.Forms.Button AddMailboxButton;
		private System.Windows.Forms.Button EditFileboxButton;
		private System.Windows.Forms.Label FileboxTitleLabel;
		private System.Windows.Forms.ListView MailboxListView;
		private System.Windows.Forms.ColumnHeader MbIdColumn;
		private System.Windows.Forms.ColumnHeader MbPathColumn;
		private System.Windows.Forms.ColumnHeader MbWeightColumn;
		private System.Windows.Forms.Button ExitButton;
		private System.Windows.Forms.ListView FileboxListView;
		private System.Windows.Forms.ColumnHeader FbIdColumn;
		private System.Windows.Forms.ColumnHeader FbPathColumn;
		private System.Windows.Forms.ColumnHeader FbWeightColumn;
		private System.Windows.Forms.Label InfoLabel2;
		
		/// <summary>
		/// Shared with every FileGroupInputForm this form opens; its Mailboxes and Fileboxes lists
		/// are emptied and refilled on each rebind.
		/// </summary>
		private FileGroupManager _fgm = new FileGroupManager();

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FileGroupForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}


		#endregion

		#region イベントプロシージャ

		/// <summary>
		/// フォーム Load
		/// </summary>
		private void FileGroupForm_Load(object sender, EventArgs e)
		{
			#region DB 接続文字列画面クラス生成
			DBConnStr dbConn = new DBConnStr();
			
			string strConn = "";

			// If the saved settings do not load, ConnectionString is not assigned here and
			// BindData still runs with the manager's existing value.
			if(dbConn.LoadDatabaseConnectionString())
			{
				// DB 接続文字列
				strConn = string.Format(Initializer.CONNSTR_03
										, dbConn.Server
										, dbConn.Database
										, dbConn.Uid
										, dbConn.Pwd
										);

				this._fgm.ConnectionString = strConn;
			}
			#endregion DB 接続文字列画面クラス生成
			
			
			// Mailbox、Filebox データをバインドします。
			this.BindData();
		}

		private void ResetData()
		{
			// The manager lists and the list views are both cleared so that BindData, which adds
			// one row per list entry, does not leave rows from the previous load.
			this._fgm.Mailboxes.RemoveRange(0, this._fgm.Mailboxes.Count);
			this.MailboxListView.Items.Clear();
			this._fgm.Fileboxes.RemoveRange(0, this._fgm.Fileboxes.Count);
			this.FileboxListView.Items.Clear();
		}

		private void BindData()
		{
			// アイテム取得
			if(this._fgm.LoadFileGroup())
			{
				// Rows are added in list order, so a row's Index equals the position of its entry
				// in the manager list; the edit dialog relies on this. If LoadFileGroup returns
				// false, both views stay empty.
				foreach(FileGroup fg in _fgm.Mailboxes)
				{
					ListViewItem li = new ListViewItem(fg.Id);
					li.SubItems.Add(fg.Path);
					li.SubItems.Add(fg.Weight);
					this.MailboxListView.Items.Add(li);
				}

				foreach(FileGroup fg in _fgm.Fileboxes)
				{
					ListViewItem li = new ListViewItem(fg.Id);
					li.SubItems.Add(fg.Path);
					li.SubItems.Add(fg.Weight);
					this.FileboxListView.Items.Add(li);
				}
			}
		}

		private void RebindData()
		{
			this.ResetData();
			this.BindData();
		}

		private void AddMailboxButton_Click(object sender, EventArgs e)
		{
			if(this.ShowFileGroupEditDialog(FileGroupType.Mailbox, ActionType.Add))
			{
				this.FileGroupSuccessNoticeMsg();
				this.RebindData();
			}
		}
		
		private void EditMailboxButton_Click(object sender, EventArgs e)
		{
			// Edit and remove need a selected row; with none, the click does nothing and shows no
			// message.
			if(this.IsSelectedList(FileGroupType.Mailbox) == false){ return; }

			if(this.ShowFileGroupEditDialog(FileGroupType.Mailbox, ActionType.Edit))
			{
				this.FileGroupSuccessNoticeMsg();
				this.RebindData();
			}
		}
		
		private void RemoveMailboxButton_Click(object sender, EventArgs e)
		{
			if(this.IsSelectedList(FileGroupType.Mailbox) == false){ return; }

			DialogResult result = MessageBox.Show(Initializer.FILEGROUP_REM_MSG
												, Initializer.FILEGROUP_MSG_TITLE
												, MessageBoxButtons.YesNo
												, MessageBoxIcon.Asterisk
												);
			if(result == DialogResult.Yes)
			{
				// A false result means an error box was already shown, so the success message and
				// rebind are skipped.
				if(this.RemoveFileGroup(FileGroupType.Mailbox))
				{
					this.FileGroupSuccessNoticeMsg();
					this.RebindData();
				}
			}
		}
		
		private void AddFileboxButton_Click(object sender, EventArgs e)
		{
			if(this.ShowFileGroupEditDialog(FileGroupType.Filebox, ActionType.Add))
			{
				this.FileGroupSuccessNoticeMsg();
				this.RebindData();
			}
		}

		private void EditFileboxButton_Click(object sender, EventArgs e)
		{
			if(this.IsSelectedList(FileGroupType.Filebox) == false){ return; }

			if(this.ShowFileGroupEditDialog(FileGroupType.Filebox, ActionType.Edit))
			{
				this.FileGroupSuccessNoticeMsg();
				this.RebindData();
			}
		}
		
		private void RemoveFileboxButton_Click(object sender, EventArgs e)
		{
			if(this.IsSelectedList(FileGroupType.Filebox) == false){ return; }

			DialogResult result = MessageBox.Show(Initializer.FILEGROUP_REM_MSG
												, Initializer.FILEGROUP_MSG_TITLE
												, MessageBoxButtons.YesNo
												, MessageBoxIcon.Asterisk
												);
			if(result == DialogResult.Yes)
			{
				if(this.RemoveFileGroup(FileGroupType.Filebox))
				{
					this.FileGroupSuccessNoticeMsg();
					this.RebindData();
				}
			}
		}

		private void ExitButton_Click(object sender, System.EventArgs e)
		{
			// ExitButton is also the form's CancelButton, so pressing Esc closes the form as well.
			this.Close();
		}
		
		
		#endregion

		#region ユーザ定義メソッド
		
		/// <summary>
		/// Any type other than Filebox is checked against the mailbox list.
		/// </summary>
		private bool IsSelectedList(FileGroupType fgType)
		{
			if(fgType == FileGroupType.Filebox)
			{
				return (this.FileboxListView.SelectedItems.Count > 0);
			}

			return (this.MailboxListView.SelectedItems.Count > 0);
		}
		
		private bool RemoveFileGroup(FileGroupType fgType)
		{
			// The target row is the list's FocusedItem. If no item is focused, nothing is removed,
			// yet the method still returns true, so the caller shows success and rebinds.
			ListView lv = (fgType == FileGroupType.Mailbox) ? this.MailboxListView : this.FileboxListView;

			if(lv.FocusedItem != null)
			{
				// The first column's text is the group id and is parsed back into a Guid for the
				// manager.
				Guid id = new Guid(lv.FocusedItem.Text);
				try
				{
					// A false return from the manager becomes an exception carrying
					// FILEGROUP_REM_ERR, so it and any exception from the manager reach the same
					// error box and the false result.
					if(_fgm.RemoveFileGroup(id) == false)
					{
						throw new Exception(Initializer.FILEGROUP_REM_ERR);
					}
				}
				catch (Exception ex)
				{
                    MessageBox.Show(ex.Message
                                    , Initializer.FILEGROUP_MSG_TITLE
                                    , MessageBoxButtons.OK
                                    , MessageBoxIcon.Hand
                                    );
					return false;
				}
			}

			return true;
		}
		#endregion ユーザ定義メソッド

		/// <summary>
		/// FileGroupInputForm を表示
		/// </summary>
		private bool ShowFileGroupEditDialog(FileGroupType fgType, ActionType actType)
		{
			// For Edit, the focused row's Index is passed as the position in the manager list. For
			// example, the third mailbox row has Index 2 and refers to Mailboxes[2]. Add keeps -1.
			int currentIndex = -1;					// Edit のときに選択しているインデックス
			if(actType == ActionType.Edit )
			{
				currentIndex = (fgType == FileGroupType.Mailbox)
								? MailboxListView.FocusedItem.Index
								: FileboxListView.FocusedItem.Index
								;
			}
			
			FileGroupInputForm frm = new FileGroupInputForm();
			{
				frm.Action = actType;
				frm.FileGroupType = fgType;
				frm.FileGroupManager = this._fgm;
				frm.SelectedIndex = currentIndex;
			}

			// Only an OK result counts as success; any other result skips the success message and
			// rebind.
			return (frm.ShowDialog() == DialogResult.OK);
		}

		private void FileGroupSuccessNoticeMsg()
		{
			MessageBox.Show(Initializer.FILEGROUP_SUCC_MSG
							, Initializer.FILEGROUP_MSG_TITLE
							, MessageBoxButtons.OK
							, MessageBoxIcon.Asterisk
							);
		}


		#region WindowsForm デザイナで生成されたコード

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileGroupForm));
			this.FileGroupTab = new System.Windows.Forms.TabControl();
			this.FileGroupPage = new System.Windows.Forms.TabPage();
			this.RemoveMailboxButton = new System.Windows.Forms.Button();
			this.FileboxListView = new System.Windows.Forms.ListView();
			this.FbIdColumn = new System.Windows.Forms.ColumnHeader();
			this.FbPathColumn = new System.Windows.Forms.ColumnHeader();
			this.FbWeightColumn = new System.Windows.Forms.ColumnHeader();
			this.MailboxListView = new System.Windows.Forms.ListView();
			this.MbIdColumn = new System.Windows.Forms.ColumnHeader();
			this.MbPathColumn = new System.Windows.Forms.ColumnHeader();
			this.MbWeightColumn = new System.Windows.Forms.ColumnHeader();
			this.EditMailboxButton = new System.Windows.Forms.Button();
			this.RemoveFileboxButton = new System.Windows.Forms.Button();
			this.AddMailboxButton = new System.Windows.Forms.Button();
			this.EditFileboxButton = new System.Windows.Forms.Button();
			this.FileboxTitleLabel = new System.Windows.Forms.Label();
			this.AddFileboxButton = new System.Windows.Forms.Button();
			this.MailboxTitleLabel = new System.Windows.Forms.Label();
			this.InfoLabel3 = new System.Windows.Forms.Label();
			this.InfoLabel2 = new System.Windows.Forms.Label();
			this.InfoLabel1 = new System.Windows.Forms.Label();
			this.ExitButton = new System.Windows.Forms.Button();
			this.FileGroupTab.SuspendLayout();
			this.FileGroupPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// FileGroupTab
			// 
			resources.ApplyResources(this.FileGroupTab, "FileGroupTab");
			this.FileGroupTab.Controls.Add(this.FileGroupPage);
			this.FileGroupTab.Name = "FileGroupTab";
			this.FileGroupTab.SelectedIndex = 0;
			// 
			// FileGroupPage
			// 
			resources.ApplyResources(this.FileGroupPage, "FileGroupPage");
			this.FileGroupPage.Controls.Add(this.RemoveMailboxButton);
			this.FileGroupPage.Controls.Add(this.FileboxListView);
			this.FileGroupPage.Controls.Add(this.MailboxListView);
			this.FileGroupPage.Controls.Add(this.EditMailboxButton);
			this.FileGroupPage.Controls.Add(this.RemoveFileboxButton);
			this.FileGroupPage.Controls.Add(this.AddMailboxButton);
			this.FileGroupPage.Controls.Add(this.EditFileboxButton);
			this.FileGroupPage.Controls.Add(this.FileboxTitleLabel);
			this.FileGroupPage.Controls.Add(this.AddFileboxButton);
			this.FileGroupPage.Controls.Add(this.MailboxTitleLabel);
			this.FileGroupPage.Controls.Add(this.InfoLabel3);
			this.FileGroupPage.Controls.Add(this.InfoLabel2);
			this.FileGroupPage.Controls.Add(this.InfoLabel1);
			this.FileGroupPage.Name = "FileGroupPage";
			this.FileGroupPage.UseVisualStyleBackColor = true;
			// 
			// RemoveMailboxButton
			// 
			resources.ApplyResources(this.RemoveMailboxButton, "RemoveMailboxButton");
			this.RemoveMailboxButton.Name = "RemoveMailboxButton";
			this.RemoveMailboxButton.UseVisualStyleBackColor = true;
			this.RemoveMailboxButton.Click += new System.EventHandler(this.RemoveMailboxButton_Click);
			// 
			// FileboxListView
			// 
			resources.ApplyResources(this.FileboxListView, "FileboxListView");
			this.FileboxListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.FbIdColumn,
																							   this.FbPathColumn,
																							   this.FbWeightColumn});
			this.FileboxListView.FullRowSelect = true;
			this.FileboxListView.HideSelection = false;
			this.FileboxListView.MultiSelect = false;
			this.FileboxListView.Name = "FileboxListView";
			this.FileboxListView.ShowItemToolTips = true;
			this.FileboxListView.UseCompatibleStateImageBehavior = false;
			this.FileboxListView.View = System.Windows.Forms.View.Details;
			// 
			// FbIdColumn
			// 
			resources.ApplyResources(this.FbIdColumn, "FbIdColumn");
			// 
			// FbPathColumn
			// 
			resources.ApplyResources(this.FbPathColumn, "FbPathColumn");
			// 
			// FbWeightColumn
			// 
			resources.ApplyResources(this.FbWeightColumn, "FbWeightColumn");
			// 
			// MailboxListView
			// 
			resources.ApplyResources(this.MailboxListView, "MailboxListView");
			this.MailboxListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this.MbIdColumn,
																							   this.MbPathColumn,
																							   this.MbWeightColumn});
			this.MailboxListView.FullRowSelect = true;
			this.MailboxListView.HideSelection = false;
			this.MailboxListView.MultiSelect = false;
			this.MailboxListView.Name = "MailboxListView";
			this.MailboxListView.ShowItemToolTips = true;
			this.MailboxListView.UseCompatibleStateImageBehavior = false;
			this.MailboxListView.View = System.Windows.Forms.View.Details;
			// 
			// MbIdColumn
			// 
			resources.ApplyResources(this.MbIdColumn, "MbIdColumn");
			// 
			// MbPathColumn
			// 
			resources.ApplyResources(this.MbPathColumn, "MbPathColumn");
			// 
			// MbWeightColumn
			// 
			resources.ApplyResources(this.MbWeightColumn, "MbWeightColumn");
			// 
			// EditMailboxButton
			// 
			resources.ApplyResources(this.EditMailboxButton, "EditMailboxButton");
			this.EditMailboxButton.Name = "EditMailboxButton";
			this.EditMailboxButton.UseVisualStyleBackColor = true;
			this.EditMailboxButton.Click += new System.EventHandler(this.EditMailboxButton_Click);
			// 
			// RemoveFileboxButton
			// 
			resources.ApplyResources(this.RemoveFileboxButton, "RemoveFileboxButton");
			this.RemoveFileboxButton.Name = "RemoveFileboxButton";
			this.RemoveFileboxButton.UseVisualStyleBackColor = true;
			this.RemoveFileboxButton.Click += new System.EventHandler(this.RemoveFileboxButton_Click);
			// 
			// AddMailboxButton
			// 
			resources.ApplyResources(this.AddMailboxButton, "AddMailboxButton");
			this.AddMailboxButton.Name = "AddMailboxButton";
			this.AddMailboxButton.UseVisualStyleBackColor = true;
			this.AddMailboxButton.Click += new System.EventHandler(this.AddMailboxButton_Click);
			// 
			// EditFileboxButton
			// 
			resources.ApplyResources(this.EditFileboxButton, "EditFileboxButton");
			this.EditFileboxButton.Name = "EditFileboxButton";
			this.EditFileboxButton.UseVisualStyleBackColor = true;
			this.EditFileboxButton.Click += new System.EventHandler(this.EditFileboxButton_Click);
			// 
			// FileboxTitleLabel
			// 
			resources.ApplyResources(this.FileboxTitleLabel, "FileboxTitleLabel");
			this.FileboxTitleLabel.Name = "FileboxTitleLabel";
			// 
			// AddFileboxButton
			// 
			resources.ApplyResources(this.AddFileboxButton, "AddFileboxButton");
			this.AddFileboxButton.Name = "AddFileboxButton";
			this.AddFileboxButton.UseVisualStyleBackColor = true;
			this.AddFileboxButton.Click += new System.EventHandler(this.AddFileboxButton_Click);
			// 
			// MailboxTitleLabel
			// 
			resources.ApplyResources(this.MailboxTitleLabel, "MailboxTitleLabel");
			this.MailboxTitleLabel.Name = "MailboxTitleLabel";
			// 
			// InfoLabel3
			// 
			resources.ApplyResources(this.InfoLabel3, "InfoLabel3");
			this.InfoLabel3.Name = "InfoLabel3";
			// 
			// InfoLabel2
			// 
			resources.ApplyResources(this.InfoLabel2, "InfoLabel2");
			this.InfoLabel2.Name = "InfoLabel2";
			// 
			// InfoLabel1
			// 
			resources.ApplyResources(this.InfoLabel1, "InfoLabel1");
			this.InfoLabel1.Name = "InfoLabel1";
			// 
			// ExitButton
			// 
			resources.ApplyResources(this.ExitButton, "ExitButton");
			this.ExitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ExitButton.Name = "ExitButton";
			this.ExitButton.UseVisualStyleBackColor = true;
			this.ExitButton.Click += new System.EventHandler(this.ExitButton_Click);
			// 
			// FileGroupForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.ExitButton;
			this.Controls.Add(this.FileGroupTab);
			this.Controls.Add(this.ExitButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FileGroupForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.FileGroupForm_Load);
			this.FileGroupTab.ResumeLayout(false);
			this.FileGroupPage.ResumeLayout(false);
			this.FileGroupPage.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}

}
