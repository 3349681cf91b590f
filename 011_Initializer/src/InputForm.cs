/*
 * Modal dialog that asks for a database name and hands it back through Database once the user
 * confirms a non-empty entry. The text box reaches _database only through UpdateData, which Load
 * wires to DoDataChange.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Initializer
{
	public class InputForm : Form
	{
		// 値を女会わせるための変数
		private string _database;

		/// <summary>
		/// Null until OK is clicked; after a later Cancel it still holds the last value OK read.
		/// </summary>
		public string Database { get { return _database; } }

		// デリゲート
		private delegate void DDX( bool dx );
		private DDX UpdateData;

		// ビュー
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label DBNameLabel;
		private System.Windows.Forms.TextBox DBNameTextBox;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button NonOKButton;

		public InputForm()
		{
			InitializeComponent();
		}

		private void InputDBForm_Load( object sender, System.EventArgs e )
		{
			CancelButton = NonOKButton;
			UpdateData += new DDX( DoDataChange );
		}

		private void OKButton_Click( object sender, System.EventArgs e )
		{
			UpdateData( true );
			// Only the exact empty string is rejected, so a name made of spaces passes; after the
			// error the dialog stays open.
			if ( _database == "" )
			{
				MessageBox.Show( Initializer.DBNAME_MSG, Initializer.DBNAME_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error );
				return;
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void DoDataChange( bool dx )
		{
			if ( dx )
			{
				// ビューからモデルへ
				_database = DBNameTextBox.Text;
			}
			else
			{
				// モデルからビューへ
				DBNameTextBox.Text = _database;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( InputForm ) );
			this.DBNameLabel = new System.Windows.Forms.Label();
			this.DBNameTextBox = new System.Windows.Forms.TextBox();
			this.OKButton = new System.Windows.Forms.Button();
			this.NonOKButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// DBNameLabel
			// 
			resources.ApplyResources( this.DBNameLabel, "DBNameLabel" );
			this.DBNameLabel.Name = "DBNameLabel";
			// 
			// DBNameTextBox
			// 
			resources.ApplyResources( this.DBNameTextBox, "DBNameTextBox" );
			this.DBNameTextBox.Name = "DBNameTextBox";
			// 
			// OKButton
			// 
			resources.ApplyResources( this.OKButton, "OKButton" );
			this.OKButton.Name = "OKButton";
			this.OKButton.UseVisualStyleBackColor = true;
			this.OKButton.Click += new System.EventHandler( this.OKButton_Click );
			// 
			// NonOKButton
			// 
			resources.ApplyResources( this.NonOKButton, "NonOKButton" );
			this.NonOKButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.NonOKButton.Name = "NonOKButton";
			this.NonOKButton.UseVisualStyleBackColor = true;
			// 
			// InputForm
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.NonOKButton;
			this.Controls.Add( this.NonOKButton );
			this.Controls.Add( this.OKButton );
			this.Controls.Add( this.DBNameTextBox );
			this.Controls.Add( this.DBNameLabel );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler( this.InputDBForm_Load );
			this.ResumeLayout( false );
			this.PerformLayout();

		}
	}
}
