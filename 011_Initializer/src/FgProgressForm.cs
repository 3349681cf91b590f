using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

namespace Initializer
{
	/// <summary>
	/// FgProgressForm は進捗状況のフォームクラスです。
	/// </summary>
	public class FgProgressForm : System.Windows.Forms.Form
	{
		#region 宣言

		private System.Windows.Forms.Button NonOKButton;
		private System.Windows.Forms.ProgressBar FgCpyProgressBar;
		private System.ComponentModel.IContainer components;
		private System.ComponentModel.BackgroundWorker FgBgWorker;
		private System.Windows.Forms.Timer FgCpyTimer;
		private System.Windows.Forms.Label StatusLabel;

		private string _srcPath = "";
		private string _destPath = "";
		private int _index = 0;

		#endregion 宣言
		
		public string SrcPath
		{
			set { _srcPath = value; }
		}
		public string DestPath
		{
			set { _destPath = value; }
		}

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FgProgressForm()
		{
			InitializeComponent();
		}

		#endregion コンストラクタ
		
		#region イベントプロシージャ


		private void FgProgressForm_Load(object sender, EventArgs e)
		{
			// Both paths must be set before ShowDialog; if either is empty the dialog ends at once
			// with Cancel and nothing is copied.
			if(_srcPath == "" || _destPath == "")
			{
				this.DialogResult = DialogResult.Cancel;
				this.Close();
				return;
			}
			
			// ProgressBar 初期設定
			this.FgCpyProgressBar.Minimum = _index;

			// ファイルグループコピー実行
			this.FgCpyTimer.Interval = 50;
			this.FgCpyTimer.Start();
		}

		/// <summary>
		/// フォルダ内のファイルをコピーします。
		/// </summary>
		private void FgCpyTimer_Tick(object sender, EventArgs e)
		{
			// The timer is only a one-shot delay that lets the form appear before counting starts;
			// stopping it first keeps a second tick from starting the worker again while it is
			// busy.
			this.FgCpyTimer.Stop();
			
			// ステータスメッセージ
			this.EnableCancelButton(	false);
			this.SetStatusText(		Initializer.FILEGROUP_CPY_MSG);

			// The maximum is counted on the UI thread before the worker starts, so the bar's range
			// equals the number of files the worker will copy; each copied file raises the value
			// by one.
			DirectoryInfo srcDirInfo = new DirectoryInfo(_srcPath);
			this.FgCpyProgressBar.Maximum = srcDirInfo.Exists ? GetFilesCountFromDirectory(srcDirInfo) : 0;
			this.FgBgWorker.RunWorkerAsync(this.FgCpyProgressBar.Maximum);
		}

		/// <summary>
		/// 非同期処理でフォルダ内のファイルをコピーします
		/// </summary>
		private void FgBgWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker bw = sender as BackgroundWorker;
			
			// コピー元
			DirectoryInfo srcDirInfo = new DirectoryInfo(_srcPath);
			if(srcDirInfo.Exists)
			{
				CopyFilesFromDirectory(srcDirInfo, bw);
			}
		}

		/// <summary>
		/// ProgressChanged
		/// </summary>
		private void FgBgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Runs on the UI thread, so the bar can be set directly here.
			this.FgCpyProgressBar.Value = e.ProgressPercentage;
		}

		/// <summary>
		/// コピー処理完了
		/// </summary>
		private void FgBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// The result is OK whenever the worker completes without error, including when the source folder
			// does not exist.
			this.DialogResult = (e.Error == null) ? DialogResult.OK : DialogResult.Abort;

			this.CloseWindow();
		}
		#endregion イベントプロシージャ

		#region ユーザ定義メソッド

		/// <summary>
		/// フォルダ内の全ファイル数を取得
		/// </summary>
		private int GetFilesCountFromDirectory(DirectoryInfo dir)
		{
			int count = 0;

			DirectoryInfo[] dirCollection = dir.GetDirectories();
			foreach(DirectoryInfo d in dirCollection)
			{
				count += GetFilesCountFromDirectory(d);
			}

			FileInfo[] fileCollection = dir.GetFiles();
			count += fileCollection.Length;

			return count;
		}

		/// <summary>
		/// フォルダ内のファイルを再帰的にコピー
		/// </summary>
		private void CopyFilesFromDirectory(DirectoryInfo dir, BackgroundWorker bw)
		{
			// フォルダコピー
			DirectoryInfo[] collection = dir.GetDirectories();
			foreach(DirectoryInfo d in collection)
			{
				// Destination paths come from string replacement of the source root with the
				// destination root, so every occurrence of the source text within the full path is
				// replaced, not only the leading prefix.
				DirectoryInfo newDir = new DirectoryInfo(d.FullName.Replace(_srcPath, _destPath));
				// Subdirectories are created before recursing so that files copied inside them
				// have an existing target folder; empty subdirectories are created as well.
				newDir.Create();

				this.CopyFilesFromDirectory(d, bw);
			}

			// ファイルコピー
			FileInfo[] fileCollection = dir.GetFiles();
			foreach(FileInfo file in fileCollection)
			{
				string p = file.FullName;
				p = p.Replace(_srcPath, _destPath);
				// Existing files at the destination are overwritten.
				file.CopyTo(p, true);

				// _index starts at the progress bar's Minimum and is pre-incremented, so after the
				// last file of a tree with 5 files the value reported is 5, equal to Maximum.
				bw.ReportProgress(++_index);
			}
		}

		#region ClosingWindow 例外対策

		private delegate void SetTextCallback(string text);
		private delegate void EnableButtonCallback(bool value);
		private delegate void CloseWindowCallback();

		/// <summary>
		/// ステータスメッセージ
		/// </summary>
		private void SetStatusText(string text)
		{
			// InvokeRequired required compares the thread ID of the
			// calling thread to the thread ID of the creating thread.
			// If these threads are different, it returns true.
			if(this.InvokeRequired)
			{
				// Re-enters this method on the UI thread through Invoke, which blocks the caller
				// until the label is updated.
				SetTextCallback d = new SetTextCallback(SetStatusText);
				this.Invoke(d, new object[]{text});
			}
			else
			{
				this.StatusLabel.Text = text;
			}
		}
		/// <summary>
		/// ボタン壊活性
		/// </summary>
		private void EnableCancelButton(bool value)
		{
			// InvokeRequired required compares the thread ID of the
			// calling thread to the thread ID of the creating thread.
			// If these threads are different, it returns true.
			if(this.InvokeRequired)
			{
				EnableButtonCallback d = new EnableButtonCallback(EnableCancelButton);
				this.Invoke(d, new object[]{value});
			}
			else
			{
				this.NonOKButton.Enabled = value;
			}
		}

		/// <summary>
		/// ウィンドウを閉じる
		/// </summary>
		private void CloseWindow()
		{
			// InvokeRequired required compares the thread ID of the
			// calling thread to the thread ID of the creating thread.
			// If these threads are different, it returns true.
			if(this.InvokeRequired)
			{
				// Closing must happen on the thread that created the form.
				CloseWindowCallback d = new CloseWindowCallback(CloseWindow);
				this.Invoke(d);
			}
			else
			{
				this.Close();
			}
		}

		#endregion ClosingWindow 例外対策
		#endregion ユーザ定義メソッド
		
		#region Windows フォーム デザイナで生成されたコード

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
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FgProgressForm));
			this.NonOKButton = new System.Windows.Forms.Button();
			this.FgCpyProgressBar = new System.Windows.Forms.ProgressBar();
			this.FgBgWorker = new System.ComponentModel.BackgroundWorker();
			this.FgCpyTimer = new System.Windows.Forms.Timer(this.components);
			this.StatusLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// NonOKButton
			// 
			resources.ApplyResources(this.NonOKButton, "NonOKButton");
			this.NonOKButton.Name = "NonOKButton";
			this.NonOKButton.UseVisualStyleBackColor = true;
			// 
			// FgCpyProgressBar
			// 
			resources.ApplyResources(this.FgCpyProgressBar, "FgCpyProgressBar");
			this.FgCpyProgressBar.Name = "FgCpyProgressBar";
			// 
			// FgBgWorker
			// 
			this.FgBgWorker.WorkerReportsProgress = true;
			this.FgBgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.FgBgWorker_DoWork);
			this.FgBgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.FgBgWorker_ProgressChanged);
			this.FgBgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.FgBgWorker_RunWorkerCompleted);
			// 
			// FgCpyTimer
			// 
			this.FgCpyTimer.Tick += new System.EventHandler(this.FgCpyTimer_Tick);
			// 
			// StatusLabel
			// 
			resources.ApplyResources(this.StatusLabel, "StatusLabel");
			this.StatusLabel.Name = "StatusLabel";
			// 
			// FgProgressForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.StatusLabel);
			this.Controls.Add(this.NonOKButton);
			this.Controls.Add(this.FgCpyProgressBar);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FgProgressForm";
			this.Load += new System.EventHandler(this.FgProgressForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Windows フォーム デザイナで生成されたコード
		
	}
}
