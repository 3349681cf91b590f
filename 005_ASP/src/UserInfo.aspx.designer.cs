public partial class Domain_User_UserInfo {
    protected global::System.Web.UI.WebControls.TextBox FNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox LNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox DispNameTextBox;
    protected global::System.Web.UI.WebControls.TextBox MemoTextBox;
    protected global::System.Web.UI.WebControls.TextBox HomeZipCodeTextBox;
    protected global::System.Web.UI.WebControls.TextBox HomeCountryTextBox;
    protected global::System.Web.UI.WebControls.TextBox HomeStateTextBox;
    protected global::System.Web.UI.WebControls.TextBox HomeCityTextBox;
    protected global::System.Web.UI.WebControls.TextBox HomeStreetTextBox;
    protected global::System.Web.UI.WebControls.TextBox HomePhoneTextBox;
    protected global::System.Web.UI.WebControls.TextBox HomeMobileTextBox;
    protected global::System.Web.UI.WebControls.TextBox JobCompanyTextBox;
    protected global::System.Web.UI.WebControls.TextBox JobZipCodeTextBox;
    protected global::System.Web.UI.WebControls.TextBox JobCountryTextBox;
    protected global::System.Web.UI.WebControls.TextBox JobStateTextBox;
    protected global::System.Web.UI.WebControls.TextBox JobCityTextBox;
    protected global::System.Web.UI.WebControls.TextBox JobStreetTextBox;
    protected global::System.Web.UI.WebControls.TextBox JobDepartmentTextBox;
    protected global::System.Web.UI.WebControls.TextBox JobTitleTextBox;
    protected global::System.Web.UI.WebControls.TextBox JobPhoneTextBox;
    protected global::System.Web.UI.WebControls.TextBox JobFaxTextBox;
    protected global::System.Web.UI.WebControls.TextBox JobWebPageTextBox;
    protected global::System.Web.UI.WebControls.Image IDPhotoImage;
    protected global::System.Web.UI.WebControls.HiddenField ImageIDHiddenField;
    protected global::System.Web.UI.WebControls.Button ApplyButton;
    protected global::System.Web.UI.WebControls.Button GoListButton;
}
