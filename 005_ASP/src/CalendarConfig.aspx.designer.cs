    /// <summary>
    /// Domain_Calendar_CalendarConfig 클래스입니다.
    /// </summary>
    /// <remarks>
    /// 경고: 이 클래스의 자동 생성된 멤버는 모두 편집기에서 변경할 수 없습니다. 멤버를 변경하려면
    /// 해당 클래스의 .cs 파일을 편집하십시오.
    /// </remarks>
    public partial class Domain_Calendar_CalendarConfig {
        
        /// <summary>
        /// RadScriptManager1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Telerik.Web.UI.RadScriptManager RadScriptManager1;
        
        /// <summary>
        /// Image1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Image Image1;
        
        /// <summary>
        /// Localize1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Localize Localize1;
        
        /// <summary>
        /// HelpLinkButtonControl1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Help_HelpLinkButtonControl HelpLinkButtonControl1;
        
        /// <summary>
        /// Tab1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Telerik.Web.UI.RadTab Tab1;
        
        /// <summary>
        /// Tab2 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Telerik.Web.UI.RadTab Tab2;
        
        /// <summary>
        /// RadTabStrip1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Telerik.Web.UI.RadTabStrip RadTabStrip1;
        
        /// <summary>
        /// Localize2 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Localize Localize2;
        
        /// <summary>
        /// Image2 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Image Image2;
        
        /// <summary>
        /// Localize3 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Localize Localize3;
        
        /// <summary>
        /// IDLabel 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label IDLabel;
        
        /// <summary>
        /// Localize4 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Localize Localize4;
        
        /// <summary>
        /// NameTextBox 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox NameTextBox;
        
        /// <summary>
        /// RequiredFieldValidator2 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        
        /// <summary>
        /// Localize5 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Localize Localize5;
        
        /// <summary>
        /// DescTextBox 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox DescTextBox;
        
        /// <summary>
        /// Localize6 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Localize Localize6;
        
        /// <summary>
        /// ShowOrder 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.TextBox ShowOrder;
        
        /// <summary>
        /// RequiredFieldValidator1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        
        /// <summary>
        /// RangeValidator1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator1;
        
        /// <summary>
        /// ErrorLabel 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Label ErrorLabel;
        
        /// <summary>
        /// PageView1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Telerik.Web.UI.RadPageView PageView1;
        
        /// <summary>
        /// Localize7 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Localize Localize7;
        
        /// <summary>
        /// Image3 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Image Image3;
        
        /// <summary>
        /// Localize8 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.WebControls.Localize Localize8;
        
        /// <summary>
        /// ResAccess 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Domain_Access_ResourceAccess ResAccess;
        
        /// <summary>
        /// PageView2 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Telerik.Web.UI.RadPageView PageView2;
        
        /// <summary>
        /// RadMultiPage1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;
        
        /// <summary>
        /// ApplyButton 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Telerik.Web.UI.RadButton ApplyButton;
        
        /// <summary>
        /// GoListButton 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Telerik.Web.UI.RadButton GoListButton;
        
        /// <summary>
        /// form1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
