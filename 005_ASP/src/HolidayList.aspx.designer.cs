    /// <summary>
    /// Domain_Calendar_HolidayList 클래스입니다.
    /// </summary>
    /// <remarks>
    /// 경고: 이 클래스의 자동 생성된 멤버는 모두 편집기에서 변경할 수 없습니다. 멤버를 변경하려면
    /// 해당 클래스의 .cs 파일을 편집하십시오.
    /// </remarks>
    public partial class Domain_Calendar_HolidayList {
        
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
        /// HolidayGrid 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::Telerik.Web.UI.RadGrid HolidayGrid;
        
        /// <summary>
        /// form1 컨트롤입니다.
        /// </summary>
        /// <remarks>
        /// 자동 생성된 필드입니다.
        /// 수정하려면 필드 선언을 디자이너 파일에서 코드 숨김 파일로 이동하십시오.
        /// </remarks>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
