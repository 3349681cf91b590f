namespace Initializer
{
	partial class FileGroupInputForm
	{
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox FgPathTextBox;
        private System.Windows.Forms.TextBox FgIdTextBox;
        private System.Windows.Forms.Label FgWeightLabel;
        private System.Windows.Forms.Label FgPathLabel;
        private System.Windows.Forms.Label FgTypeLabel;
        private System.Windows.Forms.Label FgIdLabel;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button NonOKButton;
        private System.Windows.Forms.TextBox FgTypeTextBox;
        private System.Windows.Forms.Button FileOpenButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.NumericUpDown FgWeightUpDown;
	}
}
