using System;
using System.Data.OleDb;
using System.Windows.Forms;

namespace Initializer
{
    public partial class ConnStringForm : Form
    {
        private string _driver = "SQLOLEDB";    // DB 드라이브
        private string _server = "";            // DB 서버 지정
        private string _database = "";          // DB 이름 지정
        private string _uid = "";               // DB 로그인 계정
        private string _pwd = "";               // DB 로그인 암호

        /// <summary>
        /// Set only after a test connection succeeds. RegisterConnStr refuses to save while this is
        /// false, so OK does nothing useful until a test has passed.
        /// </summary>
        private bool hadConnTest = false;      // 연결테스트 플래그

        private DBConnStr _dbConn = new DBConnStr();    // DB 연결 정보

        /// <summary>
        /// true copies the control values into the fields; false writes the fields into the
        /// controls.
        /// </summary>
        private delegate void DDX(bool dx);             // DDX 델리게이트 원형(DB 컨트롤과 데이터를 동기화)

        private DDX UpdateData;

        public ConnStringForm()
        {
            InitializeComponent();
        }

        // 폼 로딩 이벤트
        private void ConnStringForm_Load(object sender, EventArgs e)
        {
            // DDX 이벤트에 DataExchange 함수 연결
            UpdateData += new DDX(DoDataExchange);

            // 데이터베이스 연결문자열 로딩
            if (_dbConn.LoadDatabaseConnectionString())
            {
                // The saved connection string wins. When it loads, its parsed values replace the
                // defaults and are shown in the controls.
                _driver = _dbConn.Driver;
                _server = _dbConn.Server;
                _database = _dbConn.Database;
                _uid = _dbConn.Uid;
                _pwd = _dbConn.Pwd;
                // 컨트롤에 데이터 채움
                UpdateData(false);
            }

            // 메일게이트허브 등록시 설치파일에서 쓴 문자열 로딩
            if (_dbConn.Server == "")
            {
                // Reached only when no server name came from the saved string, either because
                // nothing was saved or because it had no Data Source. The installer-written value
                // then fills the form.
                if (_dbConn.InitLoadDatabaseConnectionString())
                {
                    _driver = _dbConn.Driver;
                    _server = _dbConn.Server;
                    _database = _dbConn.Database;
                    _uid = _dbConn.Uid;
                    _pwd = _dbConn.Pwd;
                    // 컨트롤에 데이터 채움
                    UpdateData(false);
                }
            }

            // 서버 이름 입력 컨트롤에 포커스 부여
            ServerTextbox.Focus();
        }

        // 연결 테스트 버튼 클릭 이벤트
        private void ConnTestButton_Click(object sender, EventArgs e)
        {
            // 컨트롤의 데이터를 _driver, _server, _database, _uid_, _pwd 으로 수집
            UpdateData(true);

            // DB 연결정보 설정
            _dbConn.Driver = _driver;
            _dbConn.Server = _server;
            _dbConn.Database = _database;
            _dbConn.Uid = _uid;
            _dbConn.Pwd = _pwd;
            _dbConn.MakeDatabaseConnectionString();

            // Built from what is in the controls right now, with the driver uppercased by the
            // Driver setter, so the test checks the same values OK would save if nothing is edited
            // afterwards.
            OleDbConnection conn = new OleDbConnection(_dbConn.ConnString);

            try
            {
                // DB 연결 시도
                conn.Open();
                // 기본 sql 명령어
                OleDbCommand cmd = new OleDbCommand("exec McFileGroupSelectAll", conn);
                // The procedure has to exist in the chosen database. A reachable server with the
                // wrong database name still fails the test.
                OleDbDataReader reader = cmd.ExecuteReader();

                reader.Read();
                reader.Close();

                // 성공시 성공 메시지 출력 후 연결 문자열 연결 테스트 성공 플래그 설정
                MessageBox.Show(Initializer.DB_CONN_SUCC,
                                Initializer.DBCONN_MGR_TITLE,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);

                hadConnTest = true;
            }
            catch (Exception ex)
            {
                // 실패시 실패 메시지 출력
                MessageBox.Show(ex.Message,
                                Initializer.DBCONN_MGR_TITLE,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
            finally
            {
                // Runs even when Open threw. Closing a connection that never opened does not throw
                // for OleDbConnection.
                conn.Close();
            }
        }

        // OK 버튼 클릭 이벤트
        private void OKButton_Click(object sender, EventArgs e)
        {
            // On failure the form stays open, so the user can correct the values or run the test.
            if (RegisterConnStr())
            {
                Close();
            }
        }

        // Cancel 버튼 클릭 이벤트
        private void NonOKButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        // DDX 이벤트
        private void DoDataExchange(bool dx)
        {
            if (dx) // DB 선택 컨트롤에서 Data 수집
            {
                _driver = DriverComboBox.Text;
                _server = ServerTextbox.Text;
                _database = DatabaseTextbox.Text;
                _uid = UidTextbox.Text;
                _pwd = PwdTextbox.Text;
            }
            else    // Data 를 컨트롤에 설정
            {
                DriverComboBox.Text = _driver;
                ServerTextbox.Text = _server;
                DatabaseTextbox.Text = _database;
                UidTextbox.Text = _uid;
                PwdTextbox.Text = _pwd;
            }
        }

        // 데이터베이스 연결정보를 레지스트리에 설정
        private bool RegisterConnStr()
        {
            // 컨트롤의 정보를 맴버 변수에 설정
            UpdateData(true);

            _dbConn.Driver = _driver;
            _dbConn.Server = _server;
            _dbConn.Database = _database;
            _dbConn.Uid = _uid;
            _dbConn.Pwd = _pwd;

            try
            {
                // 연결 테스트가 자행되지 않았을 때
                if (!hadConnTest)
                {
                    // Thrown so that the same catch shows the message and returns false.
                    throw new Exception(Initializer.DBCONN_TEST_MSG);
                }

                // DB 연결문자열을 맴버 _connString에 저장
                _dbConn.MakeDatabaseConnectionString();
                // 설정된 DB 연결문자열을 로컬 머신 레지스트리에 설정
                _dbConn.SaveDatabaseConnectionString();
            }
            catch (Exception ex)
            {
                // 실패시 에러 메시지 출력
                MessageBox.Show(ex.Message,
                                Initializer.DBCONN_MGR_TITLE,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                // false keeps the dialog open.
                return false;
            }

            // 설정 성공 메시지 출력
            MessageBox.Show(Initializer.DBCONN_SUCC,
                            Initializer.DBCONN_MGR_TITLE,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
            return true;
        }
    }
}
