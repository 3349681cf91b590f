namespace Resources.RadEditor {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Dialogs {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Dialogs() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resources.RadEditor.Dialogs", typeof(Dialogs).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string About_Copyright {
            get {
                return ResourceManager.GetString("About_Copyright", resourceCulture);
            }
        }
        
        public static string About_Title {
            get {
                return ResourceManager.GetString("About_Title", resourceCulture);
            }
        }
        
        public static string Common_AddCustomTarget {
            get {
                return ResourceManager.GetString("Common_AddCustomTarget", resourceCulture);
            }
        }
        
        public static string Common_AllowedExtensions {
            get {
                return ResourceManager.GetString("Common_AllowedExtensions", resourceCulture);
            }
        }
        
        public static string Common_Back {
            get {
                return ResourceManager.GetString("Common_Back", resourceCulture);
            }
        }
        
        public static string Common_BackgroundColor {
            get {
                return ResourceManager.GetString("Common_BackgroundColor", resourceCulture);
            }
        }
        
        public static string Common_BackgroundImage {
            get {
                return ResourceManager.GetString("Common_BackgroundImage", resourceCulture);
            }
        }
        
        public static string Common_Black {
            get {
                return ResourceManager.GetString("Common_Black", resourceCulture);
            }
        }
        
        public static string Common_Blue {
            get {
                return ResourceManager.GetString("Common_Blue", resourceCulture);
            }
        }
        
        public static string Common_BorderColor {
            get {
                return ResourceManager.GetString("Common_BorderColor", resourceCulture);
            }
        }
        
        public static string Common_BorderWidth {
            get {
                return ResourceManager.GetString("Common_BorderWidth", resourceCulture);
            }
        }
        
        public static string Common_Bottom {
            get {
                return ResourceManager.GetString("Common_Bottom", resourceCulture);
            }
        }
        
        public static string Common_bytes {
            get {
                return ResourceManager.GetString("Common_bytes", resourceCulture);
            }
        }
        
        public static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common_Cancel", resourceCulture);
            }
        }
        
        public static string Common_CellCss {
            get {
                return ResourceManager.GetString("Common_CellCss", resourceCulture);
            }
        }
        
        public static string Common_ClassID {
            get {
                return ResourceManager.GetString("Common_ClassID", resourceCulture);
            }
        }
        
        public static string Common_ClassIDText {
            get {
                return ResourceManager.GetString("Common_ClassIDText", resourceCulture);
            }
        }
        
        public static string Common_Client_AlertFile {
            get {
                return ResourceManager.GetString("Common_Client_AlertFile", resourceCulture);
            }
        }
        
        public static string Common_Close {
            get {
                return ResourceManager.GetString("Common_Close", resourceCulture);
            }
        }
        
        public static string Common_ConfirmDelete {
            get {
                return ResourceManager.GetString("Common_ConfirmDelete", resourceCulture);
            }
        }
        
        public static string Common_ConstrainProportions {
            get {
                return ResourceManager.GetString("Common_ConstrainProportions", resourceCulture);
            }
        }
        
        public static string Common_ControlButtons {
            get {
                return ResourceManager.GetString("Common_ControlButtons", resourceCulture);
            }
        }
        
        public static string Common_Create {
            get {
                return ResourceManager.GetString("Common_Create", resourceCulture);
            }
        }
        
        public static string Common_CreateNewFolder {
            get {
                return ResourceManager.GetString("Common_CreateNewFolder", resourceCulture);
            }
        }
        
        public static string Common_CreateThumbnail {
            get {
                return ResourceManager.GetString("Common_CreateThumbnail", resourceCulture);
            }
        }
        
        public static string Common_CssClass {
            get {
                return ResourceManager.GetString("Common_CssClass", resourceCulture);
            }
        }
        
        public static string Common_CustomTargets {
            get {
                return ResourceManager.GetString("Common_CustomTargets", resourceCulture);
            }
        }
        
        public static string Common_Delete {
            get {
                return ResourceManager.GetString("Common_Delete", resourceCulture);
            }
        }
        
        public static string Common_DimensionUnit {
            get {
                return ResourceManager.GetString("Common_DimensionUnit", resourceCulture);
            }
        }
        
        public static string Common_FileExists {
            get {
                return ResourceManager.GetString("Common_FileExists", resourceCulture);
            }
        }
        
        public static string Common_FileListerFilesSummary {
            get {
                return ResourceManager.GetString("Common_FileListerFilesSummary", resourceCulture);
            }
        }
        
        public static string Common_FileListerHeaderSummary {
            get {
                return ResourceManager.GetString("Common_FileListerHeaderSummary", resourceCulture);
            }
        }
        
        public static string Common_Green {
            get {
                return ResourceManager.GetString("Common_Green", resourceCulture);
            }
        }
        
        public static string Common_Height {
            get {
                return ResourceManager.GetString("Common_Height", resourceCulture);
            }
        }
        
        public static string Common_Id {
            get {
                return ResourceManager.GetString("Common_Id", resourceCulture);
            }
        }
        
        public static string Common_ImageAltText {
            get {
                return ResourceManager.GetString("Common_ImageAltText", resourceCulture);
            }
        }
        
        public static string Common_ImageEditor {
            get {
                return ResourceManager.GetString("Common_ImageEditor", resourceCulture);
            }
        }
        
        public static string Common_ImageFieldSet {
            get {
                return ResourceManager.GetString("Common_ImageFieldSet", resourceCulture);
            }
        }
        
        public static string Common_Insert {
            get {
                return ResourceManager.GetString("Common_Insert", resourceCulture);
            }
        }
        
        public static string Common_InvalidCharactersInPath {
            get {
                return ResourceManager.GetString("Common_InvalidCharactersInPath", resourceCulture);
            }
        }
        
        public static string Common_InvalidFileExtension {
            get {
                return ResourceManager.GetString("Common_InvalidFileExtension", resourceCulture);
            }
        }
        
        public static string Common_InvalidFileSize {
            get {
                return ResourceManager.GetString("Common_InvalidFileSize", resourceCulture);
            }
        }
        
        public static string Common_Kilobytes {
            get {
                return ResourceManager.GetString("Common_Kilobytes", resourceCulture);
            }
        }
        
        public static string Common_Left {
            get {
                return ResourceManager.GetString("Common_Left", resourceCulture);
            }
        }
        
        public static string Common_LookIn {
            get {
                return ResourceManager.GetString("Common_LookIn", resourceCulture);
            }
        }
        
        public static string Common_MaxFileSize {
            get {
                return ResourceManager.GetString("Common_MaxFileSize", resourceCulture);
            }
        }
        
        public static string Common_Megabytes {
            get {
                return ResourceManager.GetString("Common_Megabytes", resourceCulture);
            }
        }
        
        public static string Common_MessageCannotWriteToFolder {
            get {
                return ResourceManager.GetString("Common_MessageCannotWriteToFolder", resourceCulture);
            }
        }
        
        public static string Common_MessageNoValidDimensions {
            get {
                return ResourceManager.GetString("Common_MessageNoValidDimensions", resourceCulture);
            }
        }
        
        public static string Common_MessageSourceNotLocal {
            get {
                return ResourceManager.GetString("Common_MessageSourceNotLocal", resourceCulture);
            }
        }
        
        public static string Common_Middle {
            get {
                return ResourceManager.GetString("Common_Middle", resourceCulture);
            }
        }
        
        public static string Common_NameExists {
            get {
                return ResourceManager.GetString("Common_NameExists", resourceCulture);
            }
        }
        
        public static string Common_NewFolder {
            get {
                return ResourceManager.GetString("Common_NewFolder", resourceCulture);
            }
        }
        
        public static string Common_NewImageName {
            get {
                return ResourceManager.GetString("Common_NewImageName", resourceCulture);
            }
        }
        
        public static string Common_No {
            get {
                return ResourceManager.GetString("Common_No", resourceCulture);
            }
        }
        
        public static string Common_NoColor {
            get {
                return ResourceManager.GetString("Common_NoColor", resourceCulture);
            }
        }
        
        public static string Common_None {
            get {
                return ResourceManager.GetString("Common_None", resourceCulture);
            }
        }
        
        public static string Common_NoPermissionsToCreateFolder {
            get {
                return ResourceManager.GetString("Common_NoPermissionsToCreateFolder", resourceCulture);
            }
        }
        
        public static string Common_NoPermissionsToDeleteFile {
            get {
                return ResourceManager.GetString("Common_NoPermissionsToDeleteFile", resourceCulture);
            }
        }
        
        public static string Common_NoPermissionsToDeleteFolder {
            get {
                return ResourceManager.GetString("Common_NoPermissionsToDeleteFolder", resourceCulture);
            }
        }
        
        public static string Common_NoUploadedFile {
            get {
                return ResourceManager.GetString("Common_NoUploadedFile", resourceCulture);
            }
        }
        
        public static string Common_OK {
            get {
                return ResourceManager.GetString("Common_OK", resourceCulture);
            }
        }
        
        public static string Common_Orange {
            get {
                return ResourceManager.GetString("Common_Orange", resourceCulture);
            }
        }
        
        public static string Common_OverwriteExisting {
            get {
                return ResourceManager.GetString("Common_OverwriteExisting", resourceCulture);
            }
        }
        
        public static string Common_Paste {
            get {
                return ResourceManager.GetString("Common_Paste", resourceCulture);
            }
        }
        
        public static string Common_Percent {
            get {
                return ResourceManager.GetString("Common_Percent", resourceCulture);
            }
        }
        
        public static string Common_Pixel {
            get {
                return ResourceManager.GetString("Common_Pixel", resourceCulture);
            }
        }
        
        public static string Common_PresetTargets {
            get {
                return ResourceManager.GetString("Common_PresetTargets", resourceCulture);
            }
        }
        
        public static string Common_Preview {
            get {
                return ResourceManager.GetString("Common_Preview", resourceCulture);
            }
        }
        
        public static string Common_Properties {
            get {
                return ResourceManager.GetString("Common_Properties", resourceCulture);
            }
        }
        
        public static string Common_PropertiesPanel {
            get {
                return ResourceManager.GetString("Common_PropertiesPanel", resourceCulture);
            }
        }
        
        public static string Common_Red {
            get {
                return ResourceManager.GetString("Common_Red", resourceCulture);
            }
        }
        
        public static string Common_Refresh {
            get {
                return ResourceManager.GetString("Common_Refresh", resourceCulture);
            }
        }
        
        public static string Common_Right {
            get {
                return ResourceManager.GetString("Common_Right", resourceCulture);
            }
        }
        
        public static string Common_SelectFile {
            get {
                return ResourceManager.GetString("Common_SelectFile", resourceCulture);
            }
        }
        
        public static string Common_SortByExt {
            get {
                return ResourceManager.GetString("Common_SortByExt", resourceCulture);
            }
        }
        
        public static string Common_SortByExtTitle {
            get {
                return ResourceManager.GetString("Common_SortByExtTitle", resourceCulture);
            }
        }
        
        public static string Common_SortByFilename {
            get {
                return ResourceManager.GetString("Common_SortByFilename", resourceCulture);
            }
        }
        
        public static string Common_SortByFilenameTitle {
            get {
                return ResourceManager.GetString("Common_SortByFilenameTitle", resourceCulture);
            }
        }
        
        public static string Common_SortBySize {
            get {
                return ResourceManager.GetString("Common_SortBySize", resourceCulture);
            }
        }
        
        public static string Common_SortBySizeTitle {
            get {
                return ResourceManager.GetString("Common_SortBySizeTitle", resourceCulture);
            }
        }
        
        public static string Common_TableCss {
            get {
                return ResourceManager.GetString("Common_TableCss", resourceCulture);
            }
        }
        
        public static string Common_Target {
            get {
                return ResourceManager.GetString("Common_Target", resourceCulture);
            }
        }
        
        public static string Common_TargetBlank {
            get {
                return ResourceManager.GetString("Common_TargetBlank", resourceCulture);
            }
        }
        
        public static string Common_TargetMedia {
            get {
                return ResourceManager.GetString("Common_TargetMedia", resourceCulture);
            }
        }
        
        public static string Common_TargetParent {
            get {
                return ResourceManager.GetString("Common_TargetParent", resourceCulture);
            }
        }
        
        public static string Common_TargetSearch {
            get {
                return ResourceManager.GetString("Common_TargetSearch", resourceCulture);
            }
        }
        
        public static string Common_TargetSelf {
            get {
                return ResourceManager.GetString("Common_TargetSelf", resourceCulture);
            }
        }
        
        public static string Common_TargetTop {
            get {
                return ResourceManager.GetString("Common_TargetTop", resourceCulture);
            }
        }
        
        public static string Common_Top {
            get {
                return ResourceManager.GetString("Common_Top", resourceCulture);
            }
        }
        
        public static string Common_Up {
            get {
                return ResourceManager.GetString("Common_Up", resourceCulture);
            }
        }
        
        public static string Common_Upload {
            get {
                return ResourceManager.GetString("Common_Upload", resourceCulture);
            }
        }
        
        public static string Common_UploadFile {
            get {
                return ResourceManager.GetString("Common_UploadFile", resourceCulture);
            }
        }
        
        public static string Common_Uploading {
            get {
                return ResourceManager.GetString("Common_Uploading", resourceCulture);
            }
        }
        
        public static string Common_Url {
            get {
                return ResourceManager.GetString("Common_Url", resourceCulture);
            }
        }
        
        public static string Common_UseControlVMessage {
            get {
                return ResourceManager.GetString("Common_UseControlVMessage", resourceCulture);
            }
        }
        
        public static string Common_White {
            get {
                return ResourceManager.GetString("Common_White", resourceCulture);
            }
        }
        
        public static string Common_Width {
            get {
                return ResourceManager.GetString("Common_Width", resourceCulture);
            }
        }
        
        public static string Common_Yellow {
            get {
                return ResourceManager.GetString("Common_Yellow", resourceCulture);
            }
        }
        
        public static string Common_Yes {
            get {
                return ResourceManager.GetString("Common_Yes", resourceCulture);
            }
        }
        
        public static string DocumentManager_DocumentPropertiesLegend {
            get {
                return ResourceManager.GetString("DocumentManager_DocumentPropertiesLegend", resourceCulture);
            }
        }
        
        public static string DocumentManager_Title {
            get {
                return ResourceManager.GetString("DocumentManager_Title", resourceCulture);
            }
        }
        
        public static string DocumentManager_Tooltip {
            get {
                return ResourceManager.GetString("DocumentManager_Tooltip", resourceCulture);
            }
        }
        
        public static string FindAndReplace_CaseSensitive {
            get {
                return ResourceManager.GetString("FindAndReplace_CaseSensitive", resourceCulture);
            }
        }
        
        public static string FindAndReplace_Down {
            get {
                return ResourceManager.GetString("FindAndReplace_Down", resourceCulture);
            }
        }
        
        public static string FindAndReplace_EntireText {
            get {
                return ResourceManager.GetString("FindAndReplace_EntireText", resourceCulture);
            }
        }
        
        public static string FindAndReplace_Find {
            get {
                return ResourceManager.GetString("FindAndReplace_Find", resourceCulture);
            }
        }
        
        public static string FindAndReplace_FindNext {
            get {
                return ResourceManager.GetString("FindAndReplace_FindNext", resourceCulture);
            }
        }
        
        public static string FindAndReplace_MatchCase {
            get {
                return ResourceManager.GetString("FindAndReplace_MatchCase", resourceCulture);
            }
        }
        
        public static string FindAndReplace_MatchWholeWords {
            get {
                return ResourceManager.GetString("FindAndReplace_MatchWholeWords", resourceCulture);
            }
        }
        
        public static string FindAndReplace_Replace {
            get {
                return ResourceManager.GetString("FindAndReplace_Replace", resourceCulture);
            }
        }
        
        public static string FindAndReplace_ReplaceAll {
            get {
                return ResourceManager.GetString("FindAndReplace_ReplaceAll", resourceCulture);
            }
        }
        
        public static string FindAndReplace_ReplaceWith {
            get {
                return ResourceManager.GetString("FindAndReplace_ReplaceWith", resourceCulture);
            }
        }
        
        public static string FindAndReplace_Search {
            get {
                return ResourceManager.GetString("FindAndReplace_Search", resourceCulture);
            }
        }
        
        public static string FindAndReplace_SearchDirection {
            get {
                return ResourceManager.GetString("FindAndReplace_SearchDirection", resourceCulture);
            }
        }
        
        public static string FindAndReplace_SearchIn {
            get {
                return ResourceManager.GetString("FindAndReplace_SearchIn", resourceCulture);
            }
        }
        
        public static string FindAndReplace_SearchOptions {
            get {
                return ResourceManager.GetString("FindAndReplace_SearchOptions", resourceCulture);
            }
        }
        
        public static string FindAndReplace_SearchText {
            get {
                return ResourceManager.GetString("FindAndReplace_SearchText", resourceCulture);
            }
        }
        
        public static string FindAndReplace_Selection {
            get {
                return ResourceManager.GetString("FindAndReplace_Selection", resourceCulture);
            }
        }
        
        public static string FindAndReplace_Title {
            get {
                return ResourceManager.GetString("FindAndReplace_Title", resourceCulture);
            }
        }
        
        public static string FlashManager_AlertClassID {
            get {
                return ResourceManager.GetString("FlashManager_AlertClassID", resourceCulture);
            }
        }
        
        public static string FlashManager_AlertWidthHeight {
            get {
                return ResourceManager.GetString("FlashManager_AlertWidthHeight", resourceCulture);
            }
        }
        
        public static string FlashManager_Baseline {
            get {
                return ResourceManager.GetString("FlashManager_Baseline", resourceCulture);
            }
        }
        
        public static string FlashManager_CenterBottom {
            get {
                return ResourceManager.GetString("FlashManager_CenterBottom", resourceCulture);
            }
        }
        
        public static string FlashManager_CenterCenter {
            get {
                return ResourceManager.GetString("FlashManager_CenterCenter", resourceCulture);
            }
        }
        
        public static string FlashManager_CenterTop {
            get {
                return ResourceManager.GetString("FlashManager_CenterTop", resourceCulture);
            }
        }
        
        public static string FlashManager_Custom {
            get {
                return ResourceManager.GetString("FlashManager_Custom", resourceCulture);
            }
        }
        
        public static string FlashManager_FlashAlign {
            get {
                return ResourceManager.GetString("FlashManager_FlashAlign", resourceCulture);
            }
        }
        
        public static string FlashManager_FlashMenu {
            get {
                return ResourceManager.GetString("FlashManager_FlashMenu", resourceCulture);
            }
        }
        
        public static string FlashManager_FlashPropertiesLegend {
            get {
                return ResourceManager.GetString("FlashManager_FlashPropertiesLegend", resourceCulture);
            }
        }
        
        public static string FlashManager_High {
            get {
                return ResourceManager.GetString("FlashManager_High", resourceCulture);
            }
        }
        
        public static string FlashManager_HtmlAlign {
            get {
                return ResourceManager.GetString("FlashManager_HtmlAlign", resourceCulture);
            }
        }
        
        public static string FlashManager_Left {
            get {
                return ResourceManager.GetString("FlashManager_Left", resourceCulture);
            }
        }
        
        public static string FlashManager_LeftBottom {
            get {
                return ResourceManager.GetString("FlashManager_LeftBottom", resourceCulture);
            }
        }
        
        public static string FlashManager_LeftCenter {
            get {
                return ResourceManager.GetString("FlashManager_LeftCenter", resourceCulture);
            }
        }
        
        public static string FlashManager_LeftTop {
            get {
                return ResourceManager.GetString("FlashManager_LeftTop", resourceCulture);
            }
        }
        
        public static string FlashManager_Loop {
            get {
                return ResourceManager.GetString("FlashManager_Loop", resourceCulture);
            }
        }
        
        public static string FlashManager_Low {
            get {
                return ResourceManager.GetString("FlashManager_Low", resourceCulture);
            }
        }
        
        public static string FlashManager_Medium {
            get {
                return ResourceManager.GetString("FlashManager_Medium", resourceCulture);
            }
        }
        
        public static string FlashManager_Middle {
            get {
                return ResourceManager.GetString("FlashManager_Middle", resourceCulture);
            }
        }
        
        public static string FlashManager_Play {
            get {
                return ResourceManager.GetString("FlashManager_Play", resourceCulture);
            }
        }
        
        public static string FlashManager_Quality {
            get {
                return ResourceManager.GetString("FlashManager_Quality", resourceCulture);
            }
        }
        
        public static string FlashManager_Right {
            get {
                return ResourceManager.GetString("FlashManager_Right", resourceCulture);
            }
        }
        
        public static string FlashManager_RightBottom {
            get {
                return ResourceManager.GetString("FlashManager_RightBottom", resourceCulture);
            }
        }
        
        public static string FlashManager_RightCenter {
            get {
                return ResourceManager.GetString("FlashManager_RightCenter", resourceCulture);
            }
        }
        
        public static string FlashManager_RightTop {
            get {
                return ResourceManager.GetString("FlashManager_RightTop", resourceCulture);
            }
        }
        
        public static string FlashManager_TextTop {
            get {
                return ResourceManager.GetString("FlashManager_TextTop", resourceCulture);
            }
        }
        
        public static string FlashManager_Title {
            get {
                return ResourceManager.GetString("FlashManager_Title", resourceCulture);
            }
        }
        
        public static string FlashManager_Top {
            get {
                return ResourceManager.GetString("FlashManager_Top", resourceCulture);
            }
        }
        
        public static string FlashManager_Transparent {
            get {
                return ResourceManager.GetString("FlashManager_Transparent", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_DisplayLineNumbers {
            get {
                return ResourceManager.GetString("FormatCodeBlock_DisplayLineNumbers", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_LanguageCS {
            get {
                return ResourceManager.GetString("FormatCodeBlock_LanguageCS", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_LanguageCss {
            get {
                return ResourceManager.GetString("FormatCodeBlock_LanguageCss", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_LanguageDelphi {
            get {
                return ResourceManager.GetString("FormatCodeBlock_LanguageDelphi", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_LanguageJavascript {
            get {
                return ResourceManager.GetString("FormatCodeBlock_LanguageJavascript", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_LanguagePhp {
            get {
                return ResourceManager.GetString("FormatCodeBlock_LanguagePhp", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_LanguagePython {
            get {
                return ResourceManager.GetString("FormatCodeBlock_LanguagePython", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_LanguageSQL {
            get {
                return ResourceManager.GetString("FormatCodeBlock_LanguageSQL", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_LanguageVB {
            get {
                return ResourceManager.GetString("FormatCodeBlock_LanguageVB", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_LanguageXml {
            get {
                return ResourceManager.GetString("FormatCodeBlock_LanguageXml", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_MaxSnippetHeight {
            get {
                return ResourceManager.GetString("FormatCodeBlock_MaxSnippetHeight", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_MaxSnippetWidth {
            get {
                return ResourceManager.GetString("FormatCodeBlock_MaxSnippetWidth", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_PasteSourceCode {
            get {
                return ResourceManager.GetString("FormatCodeBlock_PasteSourceCode", resourceCulture);
            }
        }
        
        public static string FormatCodeBlock_SelectLanguage {
            get {
                return ResourceManager.GetString("FormatCodeBlock_SelectLanguage", resourceCulture);
            }
        }
        
        public static string ImageEditor_Crop {
            get {
                return ResourceManager.GetString("ImageEditor_Crop", resourceCulture);
            }
        }
        
        public static string ImageEditor_DisableCrop {
            get {
                return ResourceManager.GetString("ImageEditor_DisableCrop", resourceCulture);
            }
        }
        
        public static string ImageEditor_EnableCrop {
            get {
                return ResourceManager.GetString("ImageEditor_EnableCrop", resourceCulture);
            }
        }
        
        public static string ImageEditor_Flip {
            get {
                return ResourceManager.GetString("ImageEditor_Flip", resourceCulture);
            }
        }
        
        public static string ImageEditor_FlipBoth {
            get {
                return ResourceManager.GetString("ImageEditor_FlipBoth", resourceCulture);
            }
        }
        
        public static string ImageEditor_FlipHorizontal {
            get {
                return ResourceManager.GetString("ImageEditor_FlipHorizontal", resourceCulture);
            }
        }
        
        public static string ImageEditor_FlipVertical {
            get {
                return ResourceManager.GetString("ImageEditor_FlipVertical", resourceCulture);
            }
        }
        
        public static string ImageEditor_Opacity {
            get {
                return ResourceManager.GetString("ImageEditor_Opacity", resourceCulture);
            }
        }
        
        public static string ImageEditor_Resize {
            get {
                return ResourceManager.GetString("ImageEditor_Resize", resourceCulture);
            }
        }
        
        public static string ImageEditor_RestoreImage {
            get {
                return ResourceManager.GetString("ImageEditor_RestoreImage", resourceCulture);
            }
        }
        
        public static string ImageEditor_Rotate {
            get {
                return ResourceManager.GetString("ImageEditor_Rotate", resourceCulture);
            }
        }
        
        public static string ImageEditor_Save {
            get {
                return ResourceManager.GetString("ImageEditor_Save", resourceCulture);
            }
        }
        
        public static string ImageEditor_SaveAs {
            get {
                return ResourceManager.GetString("ImageEditor_SaveAs", resourceCulture);
            }
        }
        
        public static string ImageManager_ActualSize {
            get {
                return ResourceManager.GetString("ImageManager_ActualSize", resourceCulture);
            }
        }
        
        public static string ImageManager_AlertDimensions {
            get {
                return ResourceManager.GetString("ImageManager_AlertDimensions", resourceCulture);
            }
        }
        
        public static string ImageManager_AlertHeight {
            get {
                return ResourceManager.GetString("ImageManager_AlertHeight", resourceCulture);
            }
        }
        
        public static string ImageManager_AlertWidth {
            get {
                return ResourceManager.GetString("ImageManager_AlertWidth", resourceCulture);
            }
        }
        
        public static string ImageManager_BestFit {
            get {
                return ResourceManager.GetString("ImageManager_BestFit", resourceCulture);
            }
        }
        
        public static string ImageManager_Title {
            get {
                return ResourceManager.GetString("ImageManager_Title", resourceCulture);
            }
        }
        
        public static string ImageManager_ZoomIn {
            get {
                return ResourceManager.GetString("ImageManager_ZoomIn", resourceCulture);
            }
        }
        
        public static string ImageManager_ZoomOut {
            get {
                return ResourceManager.GetString("ImageManager_ZoomOut", resourceCulture);
            }
        }
        
        public static string ImageMap_AlertDeleteAllAreas {
            get {
                return ResourceManager.GetString("ImageMap_AlertDeleteAllAreas", resourceCulture);
            }
        }
        
        public static string ImageMap_AlertDeleteArea {
            get {
                return ResourceManager.GetString("ImageMap_AlertDeleteArea", resourceCulture);
            }
        }
        
        public static string ImageMap_AlertInvalidAreaProperties {
            get {
                return ResourceManager.GetString("ImageMap_AlertInvalidAreaProperties", resourceCulture);
            }
        }
        
        public static string ImageMap_AlertInvalidProperties {
            get {
                return ResourceManager.GetString("ImageMap_AlertInvalidProperties", resourceCulture);
            }
        }
        
        public static string ImageMap_AlertWrongAreaDimensions {
            get {
                return ResourceManager.GetString("ImageMap_AlertWrongAreaDimensions", resourceCulture);
            }
        }
        
        public static string ImageMap_AreaFieldSet {
            get {
                return ResourceManager.GetString("ImageMap_AreaFieldSet", resourceCulture);
            }
        }
        
        public static string ImageMap_ChooseImage {
            get {
                return ResourceManager.GetString("ImageMap_ChooseImage", resourceCulture);
            }
        }
        
        public static string ImageMap_Circle {
            get {
                return ResourceManager.GetString("ImageMap_Circle", resourceCulture);
            }
        }
        
        public static string ImageMap_Comment {
            get {
                return ResourceManager.GetString("ImageMap_Comment", resourceCulture);
            }
        }
        
        public static string ImageMap_DefineAreaPropertiesLegend {
            get {
                return ResourceManager.GetString("ImageMap_DefineAreaPropertiesLegend", resourceCulture);
            }
        }
        
        public static string ImageMap_HowToAdd {
            get {
                return ResourceManager.GetString("ImageMap_HowToAdd", resourceCulture);
            }
        }
        
        public static string ImageMap_ImageSrc {
            get {
                return ResourceManager.GetString("ImageMap_ImageSrc", resourceCulture);
            }
        }
        
        public static string ImageMap_NewArea {
            get {
                return ResourceManager.GetString("ImageMap_NewArea", resourceCulture);
            }
        }
        
        public static string ImageMap_Polygon {
            get {
                return ResourceManager.GetString("ImageMap_Polygon", resourceCulture);
            }
        }
        
        public static string ImageMap_Rectangle {
            get {
                return ResourceManager.GetString("ImageMap_Rectangle", resourceCulture);
            }
        }
        
        public static string ImageMap_RemoveAllAreas {
            get {
                return ResourceManager.GetString("ImageMap_RemoveAllAreas", resourceCulture);
            }
        }
        
        public static string ImageMap_RemoveArea {
            get {
                return ResourceManager.GetString("ImageMap_RemoveArea", resourceCulture);
            }
        }
        
        public static string ImageMap_SelectAreaShape {
            get {
                return ResourceManager.GetString("ImageMap_SelectAreaShape", resourceCulture);
            }
        }
        
        public static string ImageMap_SelectImage {
            get {
                return ResourceManager.GetString("ImageMap_SelectImage", resourceCulture);
            }
        }
        
        public static string ImageMap_ShapeAlt {
            get {
                return ResourceManager.GetString("ImageMap_ShapeAlt", resourceCulture);
            }
        }
        
        public static string ImageMap_UpdateArea {
            get {
                return ResourceManager.GetString("ImageMap_UpdateArea", resourceCulture);
            }
        }
        
        public static string LinkManager_AnchorTab {
            get {
                return ResourceManager.GetString("LinkManager_AnchorTab", resourceCulture);
            }
        }
        
        public static string LinkManager_EmailTab {
            get {
                return ResourceManager.GetString("LinkManager_EmailTab", resourceCulture);
            }
        }
        
        public static string LinkManager_ExistingAnchor {
            get {
                return ResourceManager.GetString("LinkManager_ExistingAnchor", resourceCulture);
            }
        }
        
        public static string LinkManager_HyperlinkTab {
            get {
                return ResourceManager.GetString("LinkManager_HyperlinkTab", resourceCulture);
            }
        }
        
        public static string LinkManager_LinkAddress {
            get {
                return ResourceManager.GetString("LinkManager_LinkAddress", resourceCulture);
            }
        }
        
        public static string LinkManager_LinkName {
            get {
                return ResourceManager.GetString("LinkManager_LinkName", resourceCulture);
            }
        }
        
        public static string LinkManager_LinkSubject {
            get {
                return ResourceManager.GetString("LinkManager_LinkSubject", resourceCulture);
            }
        }
        
        public static string LinkManager_LinkTarget {
            get {
                return ResourceManager.GetString("LinkManager_LinkTarget", resourceCulture);
            }
        }
        
        public static string LinkManager_LinkText {
            get {
                return ResourceManager.GetString("LinkManager_LinkText", resourceCulture);
            }
        }
        
        public static string LinkManager_LinkTooltip {
            get {
                return ResourceManager.GetString("LinkManager_LinkTooltip", resourceCulture);
            }
        }
        
        public static string LinkManager_LinkType {
            get {
                return ResourceManager.GetString("LinkManager_LinkType", resourceCulture);
            }
        }
        
        public static string LinkManager_LinkUrl {
            get {
                return ResourceManager.GetString("LinkManager_LinkUrl", resourceCulture);
            }
        }
        
        public static string LinkManager_Other {
            get {
                return ResourceManager.GetString("LinkManager_Other", resourceCulture);
            }
        }
        
        public static string LinkManager_Title {
            get {
                return ResourceManager.GetString("LinkManager_Title", resourceCulture);
            }
        }
        
        public static string MediaManager_AlertValue {
            get {
                return ResourceManager.GetString("MediaManager_AlertValue", resourceCulture);
            }
        }
        
        public static string MediaManager_AlertWidthHeight {
            get {
                return ResourceManager.GetString("MediaManager_AlertWidthHeight", resourceCulture);
            }
        }
        
        public static string MediaManager_Align {
            get {
                return ResourceManager.GetString("MediaManager_Align", resourceCulture);
            }
        }
        
        public static string MediaManager_AllowChangeDisplaySize {
            get {
                return ResourceManager.GetString("MediaManager_AllowChangeDisplaySize", resourceCulture);
            }
        }
        
        public static string MediaManager_AllowScan {
            get {
                return ResourceManager.GetString("MediaManager_AllowScan", resourceCulture);
            }
        }
        
        public static string MediaManager_AnimationAtStart {
            get {
                return ResourceManager.GetString("MediaManager_AnimationAtStart", resourceCulture);
            }
        }
        
        public static string MediaManager_Arrowhourglass {
            get {
                return ResourceManager.GetString("MediaManager_Arrowhourglass", resourceCulture);
            }
        }
        
        public static string MediaManager_AudioStream {
            get {
                return ResourceManager.GetString("MediaManager_AudioStream", resourceCulture);
            }
        }
        
        public static string MediaManager_AutoRewind {
            get {
                return ResourceManager.GetString("MediaManager_AutoRewind", resourceCulture);
            }
        }
        
        public static string MediaManager_AutoSize {
            get {
                return ResourceManager.GetString("MediaManager_AutoSize", resourceCulture);
            }
        }
        
        public static string MediaManager_AutoStart {
            get {
                return ResourceManager.GetString("MediaManager_AutoStart", resourceCulture);
            }
        }
        
        public static string MediaManager_Balance {
            get {
                return ResourceManager.GetString("MediaManager_Balance", resourceCulture);
            }
        }
        
        public static string MediaManager_Baseline {
            get {
                return ResourceManager.GetString("MediaManager_Baseline", resourceCulture);
            }
        }
        
        public static string MediaManager_Black {
            get {
                return ResourceManager.GetString("MediaManager_Black", resourceCulture);
            }
        }
        
        public static string MediaManager_Blue {
            get {
                return ResourceManager.GetString("MediaManager_Blue", resourceCulture);
            }
        }
        
        public static string MediaManager_Bottom {
            get {
                return ResourceManager.GetString("MediaManager_Bottom", resourceCulture);
            }
        }
        
        public static string MediaManager_Caption2 {
            get {
                return ResourceManager.GetString("MediaManager_Caption2", resourceCulture);
            }
        }
        
        public static string MediaManager_CCActive {
            get {
                return ResourceManager.GetString("MediaManager_CCActive", resourceCulture);
            }
        }
        
        public static string MediaManager_ClickToPlay {
            get {
                return ResourceManager.GetString("MediaManager_ClickToPlay", resourceCulture);
            }
        }
        
        public static string MediaManager_ColorKey {
            get {
                return ResourceManager.GetString("MediaManager_ColorKey", resourceCulture);
            }
        }
        
        public static string MediaManager_Crosshair {
            get {
                return ResourceManager.GetString("MediaManager_Crosshair", resourceCulture);
            }
        }
        
        public static string MediaManager_CurrentAngle {
            get {
                return ResourceManager.GetString("MediaManager_CurrentAngle", resourceCulture);
            }
        }
        
        public static string MediaManager_CurrentAudioStream {
            get {
                return ResourceManager.GetString("MediaManager_CurrentAudioStream", resourceCulture);
            }
        }
        
        public static string MediaManager_CurrentCCService {
            get {
                return ResourceManager.GetString("MediaManager_CurrentCCService", resourceCulture);
            }
        }
        
        public static string MediaManager_CurrentMarker {
            get {
                return ResourceManager.GetString("MediaManager_CurrentMarker", resourceCulture);
            }
        }
        
        public static string MediaManager_CurrentPosition {
            get {
                return ResourceManager.GetString("MediaManager_CurrentPosition", resourceCulture);
            }
        }
        
        public static string MediaManager_CurrentSubpictureStream {
            get {
                return ResourceManager.GetString("MediaManager_CurrentSubpictureStream", resourceCulture);
            }
        }
        
        public static string MediaManager_CursorType {
            get {
                return ResourceManager.GetString("MediaManager_CursorType", resourceCulture);
            }
        }
        
        public static string MediaManager_Custom {
            get {
                return ResourceManager.GetString("MediaManager_Custom", resourceCulture);
            }
        }
        
        public static string MediaManager_Customh {
            get {
                return ResourceManager.GetString("MediaManager_Customh", resourceCulture);
            }
        }
        
        public static string MediaManager_DefaultCaption1 {
            get {
                return ResourceManager.GetString("MediaManager_DefaultCaption1", resourceCulture);
            }
        }
        
        public static string MediaManager_DefaultFrame {
            get {
                return ResourceManager.GetString("MediaManager_DefaultFrame", resourceCulture);
            }
        }
        
        public static string MediaManager_Description {
            get {
                return ResourceManager.GetString("MediaManager_Description", resourceCulture);
            }
        }
        
        public static string MediaManager_DesignTime {
            get {
                return ResourceManager.GetString("MediaManager_DesignTime", resourceCulture);
            }
        }
        
        public static string MediaManager_DisplayBackColor {
            get {
                return ResourceManager.GetString("MediaManager_DisplayBackColor", resourceCulture);
            }
        }
        
        public static string MediaManager_DisplayForeColor {
            get {
                return ResourceManager.GetString("MediaManager_DisplayForeColor", resourceCulture);
            }
        }
        
        public static string MediaManager_DisplayMode {
            get {
                return ResourceManager.GetString("MediaManager_DisplayMode", resourceCulture);
            }
        }
        
        public static string MediaManager_DisplaySize {
            get {
                return ResourceManager.GetString("MediaManager_DisplaySize", resourceCulture);
            }
        }
        
        public static string MediaManager_DoublepointedNESW {
            get {
                return ResourceManager.GetString("MediaManager_DoublepointedNESW", resourceCulture);
            }
        }
        
        public static string MediaManager_DoublepointedNS {
            get {
                return ResourceManager.GetString("MediaManager_DoublepointedNS", resourceCulture);
            }
        }
        
        public static string MediaManager_DoublepointedNWSE {
            get {
                return ResourceManager.GetString("MediaManager_DoublepointedNWSE", resourceCulture);
            }
        }
        
        public static string MediaManager_DoublepointedWE {
            get {
                return ResourceManager.GetString("MediaManager_DoublepointedWE", resourceCulture);
            }
        }
        
        public static string MediaManager_DoubleSourceImage {
            get {
                return ResourceManager.GetString("MediaManager_DoubleSourceImage", resourceCulture);
            }
        }
        
        public static string MediaManager_EnableContextMenu {
            get {
                return ResourceManager.GetString("MediaManager_EnableContextMenu", resourceCulture);
            }
        }
        
        public static string MediaManager_Enabled {
            get {
                return ResourceManager.GetString("MediaManager_Enabled", resourceCulture);
            }
        }
        
        public static string MediaManager_EnableFullScreenControls {
            get {
                return ResourceManager.GetString("MediaManager_EnableFullScreenControls", resourceCulture);
            }
        }
        
        public static string MediaManager_EnablePositionControls {
            get {
                return ResourceManager.GetString("MediaManager_EnablePositionControls", resourceCulture);
            }
        }
        
        public static string MediaManager_EnableTracker {
            get {
                return ResourceManager.GetString("MediaManager_EnableTracker", resourceCulture);
            }
        }
        
        public static string MediaManager_EntireScreen {
            get {
                return ResourceManager.GetString("MediaManager_EntireScreen", resourceCulture);
            }
        }
        
        public static string MediaManager_ExtendedDataServices {
            get {
                return ResourceManager.GetString("MediaManager_ExtendedDataServices", resourceCulture);
            }
        }
        
        public static string MediaManager_Fourpointedarrow {
            get {
                return ResourceManager.GetString("MediaManager_Fourpointedarrow", resourceCulture);
            }
        }
        
        public static string MediaManager_Green {
            get {
                return ResourceManager.GetString("MediaManager_Green", resourceCulture);
            }
        }
        
        public static string MediaManager_HalfScreen {
            get {
                return ResourceManager.GetString("MediaManager_HalfScreen", resourceCulture);
            }
        }
        
        public static string MediaManager_HalfSourceImage {
            get {
                return ResourceManager.GetString("MediaManager_HalfSourceImage", resourceCulture);
            }
        }
        
        public static string MediaManager_Handpointing {
            get {
                return ResourceManager.GetString("MediaManager_Handpointing", resourceCulture);
            }
        }
        
        public static string MediaManager_Hidden {
            get {
                return ResourceManager.GetString("MediaManager_Hidden", resourceCulture);
            }
        }
        
        public static string MediaManager_Hourglass {
            get {
                return ResourceManager.GetString("MediaManager_Hourglass", resourceCulture);
            }
        }
        
        public static string MediaManager_InvokeURLs {
            get {
                return ResourceManager.GetString("MediaManager_InvokeURLs", resourceCulture);
            }
        }
        
        public static string MediaManager_Language {
            get {
                return ResourceManager.GetString("MediaManager_Language", resourceCulture);
            }
        }
        
        public static string MediaManager_MediaPropertiesLegend {
            get {
                return ResourceManager.GetString("MediaManager_MediaPropertiesLegend", resourceCulture);
            }
        }
        
        public static string MediaManager_Middle {
            get {
                return ResourceManager.GetString("MediaManager_Middle", resourceCulture);
            }
        }
        
        public static string MediaManager_Mute {
            get {
                return ResourceManager.GetString("MediaManager_Mute", resourceCulture);
            }
        }
        
        public static string MediaManager_NA {
            get {
                return ResourceManager.GetString("MediaManager_NA", resourceCulture);
            }
        }
        
        public static string MediaManager_None {
            get {
                return ResourceManager.GetString("MediaManager_None", resourceCulture);
            }
        }
        
        public static string MediaManager_Nosubpicturestream {
            get {
                return ResourceManager.GetString("MediaManager_Nosubpicturestream", resourceCulture);
            }
        }
        
        public static string MediaManager_Orange {
            get {
                return ResourceManager.GetString("MediaManager_Orange", resourceCulture);
            }
        }
        
        public static string MediaManager_PlayCount {
            get {
                return ResourceManager.GetString("MediaManager_PlayCount", resourceCulture);
            }
        }
        
        public static string MediaManager_PreviewMode {
            get {
                return ResourceManager.GetString("MediaManager_PreviewMode", resourceCulture);
            }
        }
        
        public static string MediaManager_QuarterScreen {
            get {
                return ResourceManager.GetString("MediaManager_QuarterScreen", resourceCulture);
            }
        }
        
        public static string MediaManager_Rate {
            get {
                return ResourceManager.GetString("MediaManager_Rate", resourceCulture);
            }
        }
        
        public static string MediaManager_Red {
            get {
                return ResourceManager.GetString("MediaManager_Red", resourceCulture);
            }
        }
        
        public static string MediaManager_Right {
            get {
                return ResourceManager.GetString("MediaManager_Right", resourceCulture);
            }
        }
        
        public static string MediaManager_Samesize {
            get {
                return ResourceManager.GetString("MediaManager_Samesize", resourceCulture);
            }
        }
        
        public static string MediaManager_SelectionEnd {
            get {
                return ResourceManager.GetString("MediaManager_SelectionEnd", resourceCulture);
            }
        }
        
        public static string MediaManager_SelectionStart {
            get {
                return ResourceManager.GetString("MediaManager_SelectionStart", resourceCulture);
            }
        }
        
        public static string MediaManager_SelectProperty {
            get {
                return ResourceManager.GetString("MediaManager_SelectProperty", resourceCulture);
            }
        }
        
        public static string MediaManager_SendErrorEvents {
            get {
                return ResourceManager.GetString("MediaManager_SendErrorEvents", resourceCulture);
            }
        }
        
        public static string MediaManager_SendKeyboardEvents {
            get {
                return ResourceManager.GetString("MediaManager_SendKeyboardEvents", resourceCulture);
            }
        }
        
        public static string MediaManager_SendMouseClickEvents {
            get {
                return ResourceManager.GetString("MediaManager_SendMouseClickEvents", resourceCulture);
            }
        }
        
        public static string MediaManager_SendMouseMoveEvents {
            get {
                return ResourceManager.GetString("MediaManager_SendMouseMoveEvents", resourceCulture);
            }
        }
        
        public static string MediaManager_SendOpenStateChangeEvents {
            get {
                return ResourceManager.GetString("MediaManager_SendOpenStateChangeEvents", resourceCulture);
            }
        }
        
        public static string MediaManager_SendPlayStateChangeEvents {
            get {
                return ResourceManager.GetString("MediaManager_SendPlayStateChangeEvents", resourceCulture);
            }
        }
        
        public static string MediaManager_SendWarningEvents {
            get {
                return ResourceManager.GetString("MediaManager_SendWarningEvents", resourceCulture);
            }
        }
        
        public static string MediaManager_ShowAudioControls {
            get {
                return ResourceManager.GetString("MediaManager_ShowAudioControls", resourceCulture);
            }
        }
        
        public static string MediaManager_ShowCaptioning {
            get {
                return ResourceManager.GetString("MediaManager_ShowCaptioning", resourceCulture);
            }
        }
        
        public static string MediaManager_ShowControls {
            get {
                return ResourceManager.GetString("MediaManager_ShowControls", resourceCulture);
            }
        }
        
        public static string MediaManager_ShowDisplay {
            get {
                return ResourceManager.GetString("MediaManager_ShowDisplay", resourceCulture);
            }
        }
        
        public static string MediaManager_ShowGotoBar {
            get {
                return ResourceManager.GetString("MediaManager_ShowGotoBar", resourceCulture);
            }
        }
        
        public static string MediaManager_ShowPositionControls {
            get {
                return ResourceManager.GetString("MediaManager_ShowPositionControls", resourceCulture);
            }
        }
        
        public static string MediaManager_ShowStatusBar {
            get {
                return ResourceManager.GetString("MediaManager_ShowStatusBar", resourceCulture);
            }
        }
        
        public static string MediaManager_ShowTracker {
            get {
                return ResourceManager.GetString("MediaManager_ShowTracker", resourceCulture);
            }
        }
        
        public static string MediaManager_SixteenthScreen {
            get {
                return ResourceManager.GetString("MediaManager_SixteenthScreen", resourceCulture);
            }
        }
        
        public static string MediaManager_SlashedCircle {
            get {
                return ResourceManager.GetString("MediaManager_SlashedCircle", resourceCulture);
            }
        }
        
        public static string MediaManager_Standardarrow {
            get {
                return ResourceManager.GetString("MediaManager_Standardarrow", resourceCulture);
            }
        }
        
        public static string MediaManager_Streamisvalid {
            get {
                return ResourceManager.GetString("MediaManager_Streamisvalid", resourceCulture);
            }
        }
        
        public static string MediaManager_SubpictureOn {
            get {
                return ResourceManager.GetString("MediaManager_SubpictureOn", resourceCulture);
            }
        }
        
        public static string MediaManager_Text1 {
            get {
                return ResourceManager.GetString("MediaManager_Text1", resourceCulture);
            }
        }
        
        public static string MediaManager_Text2 {
            get {
                return ResourceManager.GetString("MediaManager_Text2", resourceCulture);
            }
        }
        
        public static string MediaManager_TextIbeam {
            get {
                return ResourceManager.GetString("MediaManager_TextIbeam", resourceCulture);
            }
        }
        
        public static string MediaManager_TextTop {
            get {
                return ResourceManager.GetString("MediaManager_TextTop", resourceCulture);
            }
        }
        
        public static string MediaManager_Title {
            get {
                return ResourceManager.GetString("MediaManager_Title", resourceCulture);
            }
        }
        
        public static string MediaManager_TransparentAtStart {
            get {
                return ResourceManager.GetString("MediaManager_TransparentAtStart", resourceCulture);
            }
        }
        
        public static string MediaManager_ValidateAudio {
            get {
                return ResourceManager.GetString("MediaManager_ValidateAudio", resourceCulture);
            }
        }
        
        public static string MediaManager_ValidateLCID {
            get {
                return ResourceManager.GetString("MediaManager_ValidateLCID", resourceCulture);
            }
        }
        
        public static string MediaManager_ValidateNumber {
            get {
                return ResourceManager.GetString("MediaManager_ValidateNumber", resourceCulture);
            }
        }
        
        public static string MediaManager_ValidateNumber10 {
            get {
                return ResourceManager.GetString("MediaManager_ValidateNumber10", resourceCulture);
            }
        }
        
        public static string MediaManager_ValidateNumber10000 {
            get {
                return ResourceManager.GetString("MediaManager_ValidateNumber10000", resourceCulture);
            }
        }
        
        public static string MediaManager_ValidateNumberHex {
            get {
                return ResourceManager.GetString("MediaManager_ValidateNumberHex", resourceCulture);
            }
        }
        
        public static string MediaManager_Value {
            get {
                return ResourceManager.GetString("MediaManager_Value", resourceCulture);
            }
        }
        
        public static string MediaManager_Verticalarrow {
            get {
                return ResourceManager.GetString("MediaManager_Verticalarrow", resourceCulture);
            }
        }
        
        public static string MediaManager_VideoBorder3D {
            get {
                return ResourceManager.GetString("MediaManager_VideoBorder3D", resourceCulture);
            }
        }
        
        public static string MediaManager_VideoBorderColor {
            get {
                return ResourceManager.GetString("MediaManager_VideoBorderColor", resourceCulture);
            }
        }
        
        public static string MediaManager_VideoBorderWidth {
            get {
                return ResourceManager.GetString("MediaManager_VideoBorderWidth", resourceCulture);
            }
        }
        
        public static string MediaManager_Volume {
            get {
                return ResourceManager.GetString("MediaManager_Volume", resourceCulture);
            }
        }
        
        public static string MediaManager_White {
            get {
                return ResourceManager.GetString("MediaManager_White", resourceCulture);
            }
        }
        
        public static string MediaManager_Yellow {
            get {
                return ResourceManager.GetString("MediaManager_Yellow", resourceCulture);
            }
        }
        
        public static string PageProperties_BackColor {
            get {
                return ResourceManager.GetString("PageProperties_BackColor", resourceCulture);
            }
        }
        
        public static string PageProperties_BaseLocation {
            get {
                return ResourceManager.GetString("PageProperties_BaseLocation", resourceCulture);
            }
        }
        
        public static string PageProperties_BodyAttributes {
            get {
                return ResourceManager.GetString("PageProperties_BodyAttributes", resourceCulture);
            }
        }
        
        public static string PageProperties_BottomMargin {
            get {
                return ResourceManager.GetString("PageProperties_BottomMargin", resourceCulture);
            }
        }
        
        public static string PageProperties_ClassName {
            get {
                return ResourceManager.GetString("PageProperties_ClassName", resourceCulture);
            }
        }
        
        public static string PageProperties_Description {
            get {
                return ResourceManager.GetString("PageProperties_Description", resourceCulture);
            }
        }
        
        public static string PageProperties_Keywords {
            get {
                return ResourceManager.GetString("PageProperties_Keywords", resourceCulture);
            }
        }
        
        public static string PageProperties_LeftMargin {
            get {
                return ResourceManager.GetString("PageProperties_LeftMargin", resourceCulture);
            }
        }
        
        public static string PageProperties_PageAttributes {
            get {
                return ResourceManager.GetString("PageProperties_PageAttributes", resourceCulture);
            }
        }
        
        public static string PageProperties_PageTitle {
            get {
                return ResourceManager.GetString("PageProperties_PageTitle", resourceCulture);
            }
        }
        
        public static string PageProperties_RightMargin {
            get {
                return ResourceManager.GetString("PageProperties_RightMargin", resourceCulture);
            }
        }
        
        public static string PageProperties_TopMargin {
            get {
                return ResourceManager.GetString("PageProperties_TopMargin", resourceCulture);
            }
        }
        
        public static string ReservedResource {
            get {
                return ResourceManager.GetString("ReservedResource", resourceCulture);
            }
        }
        
        public static string SetImageProperties_Constrain {
            get {
                return ResourceManager.GetString("SetImageProperties_Constrain", resourceCulture);
            }
        }
        
        public static string SetImageProperties_HorizontalSpacing {
            get {
                return ResourceManager.GetString("SetImageProperties_HorizontalSpacing", resourceCulture);
            }
        }
        
        public static string SetImageProperties_ImageAlignment {
            get {
                return ResourceManager.GetString("SetImageProperties_ImageAlignment", resourceCulture);
            }
        }
        
        public static string SetImageProperties_ImageSrc {
            get {
                return ResourceManager.GetString("SetImageProperties_ImageSrc", resourceCulture);
            }
        }
        
        public static string SetImageProperties_LongDescription {
            get {
                return ResourceManager.GetString("SetImageProperties_LongDescription", resourceCulture);
            }
        }
        
        public static string SetImageProperties_Title {
            get {
                return ResourceManager.GetString("SetImageProperties_Title", resourceCulture);
            }
        }
        
        public static string SetImageProperties_VerticalSpacing {
            get {
                return ResourceManager.GetString("SetImageProperties_VerticalSpacing", resourceCulture);
            }
        }
        
        public static string TableWizard_AddCustomColor {
            get {
                return ResourceManager.GetString("TableWizard_AddCustomColor", resourceCulture);
            }
        }
        
        public static string TableWizard_AddHexColor {
            get {
                return ResourceManager.GetString("TableWizard_AddHexColor", resourceCulture);
            }
        }
        
        public static string TableWizard_Additional {
            get {
                return ResourceManager.GetString("TableWizard_Additional", resourceCulture);
            }
        }
        
        public static string TableWizard_Alignment {
            get {
                return ResourceManager.GetString("TableWizard_Alignment", resourceCulture);
            }
        }
        
        public static string TableWizard_AllFourSides {
            get {
                return ResourceManager.GetString("TableWizard_AllFourSides", resourceCulture);
            }
        }
        
        public static string TableWizard_AllRowsAndColomns {
            get {
                return ResourceManager.GetString("TableWizard_AllRowsAndColomns", resourceCulture);
            }
        }
        
        public static string TableWizard_AssociateCellsWithHeaders {
            get {
                return ResourceManager.GetString("TableWizard_AssociateCellsWithHeaders", resourceCulture);
            }
        }
        
        public static string TableWizard_Background {
            get {
                return ResourceManager.GetString("TableWizard_Background", resourceCulture);
            }
        }
        
        public static string TableWizard_Baseline {
            get {
                return ResourceManager.GetString("TableWizard_Baseline", resourceCulture);
            }
        }
        
        public static string TableWizard_Betweenall {
            get {
                return ResourceManager.GetString("TableWizard_Betweenall", resourceCulture);
            }
        }
        
        public static string TableWizard_BetweenColumns {
            get {
                return ResourceManager.GetString("TableWizard_BetweenColumns", resourceCulture);
            }
        }
        
        public static string TableWizard_Betweengroup {
            get {
                return ResourceManager.GetString("TableWizard_Betweengroup", resourceCulture);
            }
        }
        
        public static string TableWizard_BetweenRows {
            get {
                return ResourceManager.GetString("TableWizard_BetweenRows", resourceCulture);
            }
        }
        
        public static string TableWizard_Black {
            get {
                return ResourceManager.GetString("TableWizard_Black", resourceCulture);
            }
        }
        
        public static string TableWizard_Blue {
            get {
                return ResourceManager.GetString("TableWizard_Blue", resourceCulture);
            }
        }
        
        public static string TableWizard_Border {
            get {
                return ResourceManager.GetString("TableWizard_Border", resourceCulture);
            }
        }
        
        public static string TableWizard_Bottom {
            get {
                return ResourceManager.GetString("TableWizard_Bottom", resourceCulture);
            }
        }
        
        public static string TableWizard_BottomSide {
            get {
                return ResourceManager.GetString("TableWizard_BottomSide", resourceCulture);
            }
        }
        
        public static string TableWizard_Caption {
            get {
                return ResourceManager.GetString("TableWizard_Caption", resourceCulture);
            }
        }
        
        public static string TableWizard_CaptionAlign {
            get {
                return ResourceManager.GetString("TableWizard_CaptionAlign", resourceCulture);
            }
        }
        
        public static string TableWizard_CellPadding {
            get {
                return ResourceManager.GetString("TableWizard_CellPadding", resourceCulture);
            }
        }
        
        public static string TableWizard_CellSpacing {
            get {
                return ResourceManager.GetString("TableWizard_CellSpacing", resourceCulture);
            }
        }
        
        public static string TableWizard_Center {
            get {
                return ResourceManager.GetString("TableWizard_Center", resourceCulture);
            }
        }
        
        public static string TableWizard_Columns {
            get {
                return ResourceManager.GetString("TableWizard_Columns", resourceCulture);
            }
        }
        
        public static string TableWizard_ColumnSettings {
            get {
                return ResourceManager.GetString("TableWizard_ColumnSettings", resourceCulture);
            }
        }
        
        public static string TableWizard_ColumnSpan {
            get {
                return ResourceManager.GetString("TableWizard_ColumnSpan", resourceCulture);
            }
        }
        
        public static string TableWizard_Content {
            get {
                return ResourceManager.GetString("TableWizard_Content", resourceCulture);
            }
        }
        
        public static string TableWizard_ContentAlignment {
            get {
                return ResourceManager.GetString("TableWizard_ContentAlignment", resourceCulture);
            }
        }
        
        public static string TableWizard_Custom {
            get {
                return ResourceManager.GetString("TableWizard_Custom", resourceCulture);
            }
        }
        
        public static string TableWizard_Customh {
            get {
                return ResourceManager.GetString("TableWizard_Customh", resourceCulture);
            }
        }
        
        public static string TableWizard_Dimensions {
            get {
                return ResourceManager.GetString("TableWizard_Dimensions", resourceCulture);
            }
        }
        
        public static string TableWizard_Frame {
            get {
                return ResourceManager.GetString("TableWizard_Frame", resourceCulture);
            }
        }
        
        public static string TableWizard_Green {
            get {
                return ResourceManager.GetString("TableWizard_Green", resourceCulture);
            }
        }
        
        public static string TableWizard_HeadingColumns {
            get {
                return ResourceManager.GetString("TableWizard_HeadingColumns", resourceCulture);
            }
        }
        
        public static string TableWizard_HeadingRows {
            get {
                return ResourceManager.GetString("TableWizard_HeadingRows", resourceCulture);
            }
        }
        
        public static string TableWizard_HeadingsLabel {
            get {
                return ResourceManager.GetString("TableWizard_HeadingsLabel", resourceCulture);
            }
        }
        
        public static string TableWizard_Horizontal {
            get {
                return ResourceManager.GetString("TableWizard_Horizontal", resourceCulture);
            }
        }
        
        public static string TableWizard_InvalidCellHeight {
            get {
                return ResourceManager.GetString("TableWizard_InvalidCellHeight", resourceCulture);
            }
        }
        
        public static string TableWizard_InvalidCellWidth {
            get {
                return ResourceManager.GetString("TableWizard_InvalidCellWidth", resourceCulture);
            }
        }
        
        public static string TableWizard_InvalidTableHeight {
            get {
                return ResourceManager.GetString("TableWizard_InvalidTableHeight", resourceCulture);
            }
        }
        
        public static string TableWizard_InvalidTableWidth {
            get {
                return ResourceManager.GetString("TableWizard_InvalidTableWidth", resourceCulture);
            }
        }
        
        public static string TableWizard_Layout {
            get {
                return ResourceManager.GetString("TableWizard_Layout", resourceCulture);
            }
        }
        
        public static string TableWizard_LeftAndRightSide {
            get {
                return ResourceManager.GetString("TableWizard_LeftAndRightSide", resourceCulture);
            }
        }
        
        public static string TableWizard_LeftSide {
            get {
                return ResourceManager.GetString("TableWizard_LeftSide", resourceCulture);
            }
        }
        
        public static string TableWizard_Middle {
            get {
                return ResourceManager.GetString("TableWizard_Middle", resourceCulture);
            }
        }
        
        public static string TableWizard_NoBorders {
            get {
                return ResourceManager.GetString("TableWizard_NoBorders", resourceCulture);
            }
        }
        
        public static string TableWizard_NoInteriorBorders {
            get {
                return ResourceManager.GetString("TableWizard_NoInteriorBorders", resourceCulture);
            }
        }
        
        public static string TableWizard_NoTextWrapping {
            get {
                return ResourceManager.GetString("TableWizard_NoTextWrapping", resourceCulture);
            }
        }
        
        public static string TableWizard_NoWrapping {
            get {
                return ResourceManager.GetString("TableWizard_NoWrapping", resourceCulture);
            }
        }
        
        public static string TableWizard_Orange {
            get {
                return ResourceManager.GetString("TableWizard_Orange", resourceCulture);
            }
        }
        
        public static string TableWizard_OtherOptionsLabel {
            get {
                return ResourceManager.GetString("TableWizard_OtherOptionsLabel", resourceCulture);
            }
        }
        
        public static string TableWizard_PixelsOrPercents {
            get {
                return ResourceManager.GetString("TableWizard_PixelsOrPercents", resourceCulture);
            }
        }
        
        public static string TableWizard_PromptColor {
            get {
                return ResourceManager.GetString("TableWizard_PromptColor", resourceCulture);
            }
        }
        
        public static string TableWizard_Red {
            get {
                return ResourceManager.GetString("TableWizard_Red", resourceCulture);
            }
        }
        
        public static string TableWizard_Right {
            get {
                return ResourceManager.GetString("TableWizard_Right", resourceCulture);
            }
        }
        
        public static string TableWizard_RightSide {
            get {
                return ResourceManager.GetString("TableWizard_RightSide", resourceCulture);
            }
        }
        
        public static string TableWizard_Rows {
            get {
                return ResourceManager.GetString("TableWizard_Rows", resourceCulture);
            }
        }
        
        public static string TableWizard_RowSettings {
            get {
                return ResourceManager.GetString("TableWizard_RowSettings", resourceCulture);
            }
        }
        
        public static string TableWizard_RowSpan {
            get {
                return ResourceManager.GetString("TableWizard_RowSpan", resourceCulture);
            }
        }
        
        public static string TableWizard_Size {
            get {
                return ResourceManager.GetString("TableWizard_Size", resourceCulture);
            }
        }
        
        public static string TableWizard_Summary {
            get {
                return ResourceManager.GetString("TableWizard_Summary", resourceCulture);
            }
        }
        
        public static string TableWizard_Tab1HeaderText {
            get {
                return ResourceManager.GetString("TableWizard_Tab1HeaderText", resourceCulture);
            }
        }
        
        public static string TableWizard_Tab2HeaderText {
            get {
                return ResourceManager.GetString("TableWizard_Tab2HeaderText", resourceCulture);
            }
        }
        
        public static string TableWizard_Tab3HeaderText {
            get {
                return ResourceManager.GetString("TableWizard_Tab3HeaderText", resourceCulture);
            }
        }
        
        public static string TableWizard_Tab4HeaderText {
            get {
                return ResourceManager.GetString("TableWizard_Tab4HeaderText", resourceCulture);
            }
        }
        
        public static string TableWizard_TableBorderControlSizeOverflow {
            get {
                return ResourceManager.GetString("TableWizard_TableBorderControlSizeOverflow", resourceCulture);
            }
        }
        
        public static string TableWizard_TableControls {
            get {
                return ResourceManager.GetString("TableWizard_TableControls", resourceCulture);
            }
        }
        
        public static string TableWizard_TableDesignPreviewLabel {
            get {
                return ResourceManager.GetString("TableWizard_TableDesignPreviewLabel", resourceCulture);
            }
        }
        
        public static string TableWizard_Title {
            get {
                return ResourceManager.GetString("TableWizard_Title", resourceCulture);
            }
        }
        
        public static string TableWizard_TopAndBottomSide {
            get {
                return ResourceManager.GetString("TableWizard_TopAndBottomSide", resourceCulture);
            }
        }
        
        public static string TableWizard_TopSide {
            get {
                return ResourceManager.GetString("TableWizard_TopSide", resourceCulture);
            }
        }
        
        public static string TableWizard_UseColor {
            get {
                return ResourceManager.GetString("TableWizard_UseColor", resourceCulture);
            }
        }
        
        public static string TableWizard_Vertical {
            get {
                return ResourceManager.GetString("TableWizard_Vertical", resourceCulture);
            }
        }
        
        public static string TableWizard_White {
            get {
                return ResourceManager.GetString("TableWizard_White", resourceCulture);
            }
        }
        
        public static string TableWizard_Yellow {
            get {
                return ResourceManager.GetString("TableWizard_Yellow", resourceCulture);
            }
        }
    }
}
