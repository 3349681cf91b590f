/*
 * Runs a polling service that sends web push notifications about mail, calendar items, board
 * articles and approval documents to stored browser subscriptions. Run ticks about once a second
 * and, on fixed multiples of the tick count, refreshes the cached subscription and rule tables and
 * loads each pending notification list. Each Process method filters subscribers through
 * MatchNotifyRule, queues one pool work item per push, then deletes or marks the handled rows. The
 * Send methods build a JSON payload, push it with the server key pair and drop subscriptions the
 * push service reports invalid, while _jobCountQueued ties queued sends to Run's shutdown wait.
 */
using log4net;
using evleria.Notify;
using evleria.StgBase;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;

namespace evleria
{
	class CmdWebPush
	{
		/// <summary>
		/// Intervals are counted in loop ticks of about one second each, since Run sleeps 1000 ms
		/// per tick; a step runs when nloop is a multiple of its value, so 10 means every tenth
		/// tick.
		/// </summary>
		private const int WAIT_MAIL_NOTIFY_SEC = 10;
		private const int WAIT_CAL_NOTIFY_SEC = 20;
		/// <summary>
		/// The calendar build runs every 60 ticks and also once at tick 10, so the first build
		/// comes soon after start instead of after a full minute.
		/// </summary>
		private const int WAIT_CAL_CONSTRUCT_SEC = 60;
		private const int WAIT_BOARD_NOTIFY_SEC = 10;
		private const int WAIT_APV_NOTIFY_SEC = 20;

		/// <summary>
		/// Named global exit event opened at start; null when it cannot be opened, in which case
		/// only Program.forceExit ends the loop.
		/// </summary>
		private EventWaitHandle _evtWait;
		/// <summary>
		/// Counts sends in flight. Each send is counted when it is queued and each Send* method
		/// decrements it on exit, and Run waits for it to reach zero before returning.
		/// </summary>
		private static int _jobCountQueued = 0;
		/// <summary>
		/// Cached subscription rows (du_id, ud_id, ud_subscription, du_email) and per-user rule
		/// rows, reselected by MakeSubAndRuleDataSet only when their update-time stamp in global
		/// config changes.
		/// </summary>
		private DataSet _dsSub;
		private DataSet _dsRule;
		/// <summary>
		/// Server key pair read once in Run; every Notifier is built from these, and sending stays
		/// off while either one is empty.
		/// </summary>
		private string _appServerPublicKey = "";
		private string _appServerPrivateKey = "";
		/// <summary>
		/// Pending-notification lists kept across ticks; each Process method loads its list and
		/// calls NeedRefresh after it has handled rows.
		/// </summary>
		private MailNotifyList _mailNotifyList = new MailNotifyList();
		private CalNotifyList _calNotifyList = new CalNotifyList();
		private BoardNotifyList _boardNotifyList = new BoardNotifyList();
		private ApvNotifyList _apvNotifyList = new ApvNotifyList();
		/// <summary>
		/// Last update-time stamps seen for the two cached tables. Unless a stored stamp equals
		/// "refresh", the first call loads both tables, and each Send method resets
		/// _dsSubUpdateTime to it to force a reload after deleting a subscription.
		/// </summary>
		private string _dsSubUpdateTime = "refresh";
		private string _dsRuleUpdateTime = "refresh";

		/// <summary>
		/// Log labels indexed by a board item's NotifyType and an approval item's ActType; only
		/// indexes 1 to 3 (board) and 1 to 4 (approval) hold text, and the labels go only to the
		/// log, never into the payload.
		/// </summary>
		private string[] _boardNotifyType = { "", "새글", "답변", "댓글", "", "" };
		private string[] _apvNotifyType = { "", "결재요청", "결재승인", "결재반려", "결재보류", "", "" };

		public CmdWebPush()
		{
		}

		/// <summary>
		/// Blocks until the exit event fires or Program.forceExit is set, then waits for queued
		/// sends. Sending needs a valid licence, WebPushApply equal to "true" and both server keys.
		/// </summary>
		public void Run()
		{
			// Pool limits keep the number of concurrent sends between 4 and 16 worker threads.
			ThreadPool.SetMinThreads(4, 4);
			ThreadPool.SetMaxThreads(16, 16);
			
			// Logging is initialized before the first logger is fetched, because Initialize
			// attaches the console and file appenders.
			LogWriter.Initialize();
			ILog logger = LogManager.GetLogger(this.GetType());
			logger.Info("------------------------------------------------------------------------------");
			logger.Info("Service started");
			
			OpenEvent4Exit();

			Mcsp mcsp = new Mcsp();
			int nloop = 0;
			bool licenseValid = CheckValidLicense();
			bool canUse = false;

			// The keys and the apply flag are read only here; on a database error they keep their
			// empty or false values, and since only the licence is re-read later, sending stays
			// off until the service restarts.
			using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
			{
				try
				{
					conn.Open();
					_appServerPublicKey = mcsp.McGlobalConfigGetValue(conn, "WebPushAppServerPublicKey");
					_appServerPrivateKey = mcsp.McGlobalConfigGetValue(conn, "WebPushAppServerPrivateKey");
					canUse = mcsp.McGlobalConfigGetValue(conn, "WebPushApply") == "true";
				}
				catch (SqlException ex)
				{
					logger.Error("CmdWebPush.Run:DB " + ex.Message);
				}
			}

			bool hasServerKey = (_appServerPublicKey.Length > 0 && _appServerPrivateKey.Length > 0);

			if (!hasServerKey)
				logger.Warn("Server key for web push service does not exist");

			// The licence is checked at start and again every 86400 loops, roughly one day.
			bool canRun = licenseValid && canUse && hasServerKey;

			while (true)
			{
				// Each tick is one second of sleep plus the time the due steps take, so tick
				// multiples only approximate wall-clock seconds.
				Thread.Sleep(1000);
				nloop++;

				// Example: at nloop 60 mail, calendar, the calendar build, board and approval all
				// run in that order; at nloop 30 only mail and board run.
				if (canRun)
				{
					// 메일 알림 - 10초마다
					if (nloop % WAIT_MAIL_NOTIFY_SEC == 0)
					{
						// Refreshes the cached tables before mail; board and approval reuse what
						// this call loaded in the same tick, because their intervals are multiples
						// of 10.
						MakeSubAndRuleDataSet(mcsp);
						ProcessMailNotification(mcsp);
					}

					// Calendar, board and approval steps run only from schema version 754, so
					// below that only mail is sent.
					if (Mcsp.SchemaVersion >= 754)
					{
						// 일정 알림 - 20초마다
						if (nloop % WAIT_CAL_NOTIFY_SEC == 0)
						{
							MakeSubAndRuleDataSet(mcsp);
							ProcessCalendarNotification(mcsp);
						}

						// 일정 알림 리스트에 보낼 아이템 생성 - 10초와 60초마다 체크
						if (nloop == WAIT_MAIL_NOTIFY_SEC || nloop % WAIT_CAL_CONSTRUCT_SEC == 0)
						{
							// A new builder is created for each run, so it keeps no state between
							// builds.
							CalendarNotifyBuilder calBuilder = new CalendarNotifyBuilder();
							
							calBuilder.Build();
						}

						// 게시판 알림 - 10초마다
						if (nloop % WAIT_BOARD_NOTIFY_SEC == 0)
						{
							ProcessBoardNotification(mcsp);
						}

						// 전자결재 알림 - 20초마다
						if (nloop % WAIT_APV_NOTIFY_SEC == 0)
						{
							ProcessApvNotification(mcsp);
						}
					}
				}

				// Exit is checked after the tick's work, so sends queued in this tick are already
				// counted and are awaited below.
				if (ExitEventFired() || Program.forceExit)
					break;

				// 알림 리스트 테이블 오래된 데이터 삭제 - 1시간마다
				if (nloop % 3600 == 0)
				{
					// Old-row cleanup and the daily licence check run even while sending is off.
					DeleteOldNotifyData(mcsp);
				}

				// 하루 단위로 유지보수 사용권 확인, 로그 파일 삭제
				if (nloop % 86400 == 0)
				{
					// canUse and hasServerKey are not re-read, so only a licence change can switch
					// sending on or off here.
					licenseValid = CheckValidLicense();
					canRun = licenseValid && canUse && hasServerKey;
					
					LogWriter.RemoveOldLogFiles();
				}				
			}

			logger.Info("Wait for completing work threads");
			// Waits for every queued send, started or not.
			while (_jobCountQueued > 0)
			{
				Thread.Sleep(1000);
			}

			logger.Info("Service stopped");
		}

		/// <summary>
		/// Purges old rows from the mail list and, on schema 754 or later, from the calendar, board
		/// and approval lists, all on one connection; a database error is logged and the rest of
		/// that pass is skipped.
		/// </summary>
		private void DeleteOldNotifyData(Mcsp mcsp)
		{
			ILog logger = LogManager.GetLogger(this.GetType());

			using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
			{
				try
				{
					conn.Open();
					mcsp.WpuMailNotifyListDeleteOld(conn);
					
					if (Mcsp.SchemaVersion >= 754)
					{
						mcsp.WpuCalendarNotifyListDeleteOld(conn);
						mcsp.WpuBoardNotifyListDeleteOld(conn);
						mcsp.WpuApvNotifyListDeleteOld(conn);
					}
				}
				catch (SqlException ex)
				{
					logger.Error("DeleteOldNotifyData:DB " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Reselects each cached table only when its stamp in global config differs from the last
		/// one seen. Example: cached stamp A and stored stamp A give no query; once the stored
		/// stamp becomes B, _dsSub is reselected and B is cached. On a database error the previous
		/// tables stay in use.
		/// </summary>
		private void MakeSubAndRuleDataSet(Mcsp mcsp)
		{
			string updateTime;

			using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
			{
				try
				{
					conn.Open();

					// Subscription datatable
					updateTime = mcsp.McGlobalConfigGetValue(conn, "WpuUserSubscriptionUpdateTime");

					if (updateTime != _dsSubUpdateTime)
					{
						_dsSub = mcsp.WpuUserSubscriptionSelect(conn);
						// The stamp is saved only after the select succeeds, so a failed select is
						// retried on the next call.
						_dsSubUpdateTime = updateTime;
					}

					// Rule datatable
					updateTime = mcsp.McGlobalConfigGetValue(conn, "WpuUserNotifyRuleUpdateTime");

					if (updateTime != _dsRuleUpdateTime)
					{
						_dsRule = mcsp.WpuUserNotifyRuleSelect(conn);
						_dsRuleUpdateTime = updateTime;
					}
				}
				catch (SqlException ex)
				{
					ILog logger = LogManager.GetLogger(this.GetType());
					logger.Error("CmdWebPush.Run:DB " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Sends one summary push per subscription whose user has pending mail and passes the rule:
		/// the payload carries the first item's details and the count of all that user's items.
		/// Example: items 5, 7 and 9 pending gives one push with MailCount 3, after which rows
		/// "5,7,9" are deleted.
		/// </summary>
		private void ProcessMailNotification(Mcsp mcsp)
		{
			ILog logger = LogManager.GetLogger(this.GetType());

			using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
			{
				try
				{
					conn.Open();
					_mailNotifyList.Load(conn, mcsp);

					// Nothing is sent until both cached tables have loaded at least once.
					if (_mailNotifyList.Count == 0 || _dsSub == null || _dsRule == null)
						return;

					bool bNofityInfoChanged = false;

					foreach (DataRow drSub in _dsSub.Tables[0].Rows)
					{
						Guid duId = (Guid)drSub["du_id"];

						MailNotifyItem[] items = _mailNotifyList.Select(duId);
						if (items.Length == 0)
							continue;

						if (!MatchNotifyRule(_dsRule, duId))
							continue;

						MailNotifyItem item = items[0];

						WebPushMailParam param = new WebPushMailParam();
						param.ID = (int) drSub["ud_id"];
						param.Subscription = (string) drSub["ud_subscription"];
						param.Email = (string) drSub["du_email"];
						param.Subject = item.Subject;
						param.MsgId = item.MmID.ToString(); // mime_msg id
						param.MailFrom = item.From;
						param.RecvDate = item.RsTime;
						param.MailCount = items.Length;

						// Raising the counter before queueing means Run's wait cannot see zero
						// while an item sits in the pool queue; it is lowered again if queueing
						// fails.
						Interlocked.Increment(ref _jobCountQueued);
						bool bQTask = ThreadPool.QueueUserWorkItem(new WaitCallback(SendMailNotification), param);
						if (!bQTask)
							Interlocked.Decrement(ref _jobCountQueued);
						
						// Rows are deleted only when the push was queued, so a failed queue leaves
						// them for the next pass; the delete runs before the send finishes, so a
						// failed send is not retried.
						if (bQTask)
						{ // 같은 이용자에게 보낼 항목만 삭제
							string delIds = "";
							foreach (MailNotifyItem tmpitem in items)
							{
								if (delIds.Length > 0)
									delIds += ",";
								delIds += tmpitem.ID.ToString();
							}
							mcsp.WpuMailNotifyListDelete(conn, delIds);
							
							bNofityInfoChanged = true;
						}

						// On forced exit the remaining subscribers are skipped and their rows stay
						// in the table.
						if (Program.forceExit)
							break;
					}

					if (bNofityInfoChanged)
					{
						_mailNotifyList.NeedRefresh();
					}
				}
				catch (SqlException ex)
				{
					logger.Error("ProcessMailNotification:DB " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Decides whether a user may receive pushes now. No rule row, or ur_flag 1, means always;
		/// otherwise the user's local time must fall on a day set in ur_weekday and between
		/// ur_begintime and ur_endtime, both ends inclusive. Only the first matching rule row
		/// counts.
		/// </summary>
		private bool MatchNotifyRule(DataSet dsRule, Guid duId)
		{
			DataRow[] drRules = dsRule.Tables[0].Select(string.Format("du_id = '{0}'", duId));
			if (drRules.Length == 0)
				return true;

			DataRow drRule = drRules[0];

			if ((int)drRule["ur_flag"] == 1)
				return true;

			bool bMatch = false;
			// ur_utcoffset and the time columns hold TimeSpan ticks of 100 ns, so a +9 h offset is
			// stored as 324000000000 and shifts UtcNow forward nine hours.
			TimeSpan tsUtcOffset = new TimeSpan((long)drRule["ur_utcoffset"]);
			int weekday = (int)drRule["ur_weekday"];
			DateTime now = DateTime.UtcNow;
			DateTime userNow = now.AddMinutes(tsUtcOffset.TotalMinutes);
			
			// Bit n of ur_weekday stands for DayOfWeek n, with Sunday as 0. Example: mask 62 sets
			// bits 1 to 5, Monday to Friday; on Saturday 1 << 6 is 64 and 64 & 62 is 0, so no
			// push.
			if (((1 << (int)userNow.DayOfWeek) & weekday) > 0)
			{
				TimeSpan tsBegin = new TimeSpan((long)drRule["ur_begintime"]);
				TimeSpan tsEnd = new TimeSpan((long)drRule["ur_endtime"]);
				
				// Times are offsets from midnight. Example: begin 9:00 and end 18:00 match at
				// 18:00:00 but not at 18:00:01.
				if (userNow.TimeOfDay.CompareTo(tsBegin) >= 0)
				{
					if (userNow.TimeOfDay.CompareTo(tsEnd) <= 0)
						bMatch = true;
				}
			}

			return bMatch;
		}
		
		/// <summary>
		/// Runs on a pool thread for one subscription: it serializes the mail summary, sends it
		/// with the server key pair and logs the outcome. When Notifier reports the subscription
		/// invalid, it deletes that row and resets _dsSubUpdateTime so the next
		/// MakeSubAndRuleDataSet reloads the table without it.
		/// </summary>
		private void SendMailNotification(object paramObj)
		{			
			// The counter was raised when this item was queued.

			ILog logger = LogManager.GetLogger(this.GetType());
			WebPushMailParam param = (WebPushMailParam)paramObj;
			// recvdate uses the sortable "s" format, yyyy-MM-ddTHH:mm:ss, and mailcount goes out
			// as a string.
			string payload = JsonConvert.SerializeObject(new WebPushJsonMailParam()
				{
					 ntype = "mail"
					,msgid = param.MsgId
					,subject = param.Subject
					,mailfrom = param.MailFrom
					,recvdate = param.RecvDate.ToString("s")
					,mailcount = param.MailCount.ToString()
				});

			bool bInvalid;
			string error;
			Notifier notifier = new Notifier(_appServerPublicKey, _appServerPrivateKey);
			if (notifier.Send(param.Subscription, payload, out bInvalid, out error))
			{
				logger.Info(string.Format( "Send notification to {0}, end point={1}, msg count={2}, msg id={3}, from={4}, subject={5}"
										 , param.Email
										 , notifier.EndPoint
										 , param.MailCount
										 , param.MsgId
										 , param.MailFrom
										 , param.Subject
										 ));
			}
			else
			{
				logger.Info(string.Format("Failed to send notification to {0}, end point={1}, msg count={2}, msg id={3}, from={4}, subject={5}, error={6}"
										 , param.Email
										 , notifier.EndPoint
										 , param.MailCount
										 , param.MsgId
										 , param.MailFrom
										 , param.Subject
										 , error
										 ));
			}
			
			// bInvalid is checked whether or not Send succeeded.
			if (bInvalid)
			{
				Mcsp mcsp = new Mcsp();

				using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
				{
					logger.Info(string.Format("Invalid subscription for {0} has been deleted, ID = {1}", param.Email, param.ID));
					_dsSubUpdateTime = "refresh"; // for refreshing
					
					try
					{
						conn.Open();
						mcsp.WpuUserSubscriptionDelete(conn, param.ID);
					}
					catch (SqlException ex)
					{
						logger.Error("SendMailNotification:DB " + ex.Message);
					}
				}
			}
			
			// Lowered last, so Run's shutdown wait also covers the subscription delete above.
			Interlocked.Decrement(ref _jobCountQueued);
		}

		/// <summary>
		/// Unlike mail, sends one push per pending item, and the handled rows are marked through
		/// WpuCalendarNotifyListUpdate rather than deleted. Handled IDs are joined per subscriber;
		/// for example, items 3 and 8 give "3,8".
		/// </summary>
		private void ProcessCalendarNotification(Mcsp mcsp)
		{
			ILog logger = LogManager.GetLogger(this.GetType());

			using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
			{
				try
				{
					conn.Open();
					_calNotifyList.Load(conn, mcsp);

					if (_calNotifyList.Count == 0 || _dsSub == null || _dsRule == null)
						return;

					bool bNofityInfoChanged = false;

					foreach (DataRow drSub in _dsSub.Tables[0].Rows)
					{
						Guid duId = (Guid)drSub["du_id"];

						AppNotifyItem[] items = _calNotifyList.Select(duId);
						if (items.Length == 0)
							continue;

						// 전송 기준을 만족시키지 않으면 다음 이용자로
						if (!MatchNotifyRule(_dsRule, duId))
							continue;

						string doneIds = "";

						foreach (AppNotifyItem item in items)
						{
							WebPushAppParam param = new WebPushAppParam();

							param.ID = (int)drSub["ud_id"];
							param.Subscription = (string)drSub["ud_subscription"];
							param.Email = (string)drSub["du_email"];
							param.CalendarName = item.CalName;
							param.Subject = item.Subject;
							param.ItemID = item.ID;

							Interlocked.Increment(ref _jobCountQueued);
							bool bQTask = ThreadPool.QueueUserWorkItem(new WaitCallback(SendAppNotification), param);
							if (!bQTask)
								Interlocked.Decrement(ref _jobCountQueued);

							if (bQTask)
							{ // 보낼 항목만 체크
								if (doneIds.Length > 0)
									doneIds += ",";
								doneIds += item.ID.ToString();
								bNofityInfoChanged = true;
							}
						}

						if (bNofityInfoChanged)
						{ // 알림 보낸 리스트는 체크만....
							mcsp.WpuCalendarNotifyListUpdate(conn, doneIds);
						}

						if (Program.forceExit)
							break;
					}

					if (bNofityInfoChanged)
					{
						_calNotifyList.NeedRefresh();
					}
				}
				catch (SqlException ex)
				{
					logger.Error("ProcessCalendarNotification:DB " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Pool-thread send for one calendar item, following the flow of SendMailNotification; the
		/// payload type is "appointment" with email, calendar name and subject, and ItemID goes
		/// only to the log.
		/// </summary>
		private void SendAppNotification(object paramObj)
		{
			// The counter was raised when this item was queued.

			ILog logger = LogManager.GetLogger(this.GetType());
			WebPushAppParam param = (WebPushAppParam)paramObj;
			string payload = JsonConvert.SerializeObject(new WebPushJsonAppParam()
			{
				ntype = "appointment"
			,
				email = param.Email
			,
				calname = param.CalendarName
			,
				subject = param.Subject
			});

			Notifier notifier = new Notifier(_appServerPublicKey, _appServerPrivateKey);

			bool bInvalid;
			string error;
			if (notifier.Send(param.Subscription, payload, out bInvalid, out error))
			{
				logger.Info(string.Format( "Send notification to {0}, appointment id={1}, calname={2}, subject={3}"
										 , param.Email
										 , param.ItemID
										 , param.CalendarName
										 , param.Subject
										 ));
			}
			else
			{
				logger.Info(string.Format( "Failed to send notification to {0}, appointment id={1}, calname={2}, subject={3}, error = {4}"
					                     , param.Email
										 , param.ItemID
										 , param.CalendarName
										 , param.Subject
										 , error
										 ));
			}
			
			if (bInvalid)
			{
				Mcsp mcsp = new Mcsp();

				using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
				{
					logger.Info(string.Format("Invalid subscription for {0} has been deleted, ID = {1}", param.Email, param.ID));
					_dsSubUpdateTime = "refresh"; // for refreshing
					
					try
					{
						conn.Open();
						mcsp.WpuUserSubscriptionDelete(conn, param.ID);
					}
					catch (SqlException ex)
					{
						logger.Error("SendAppNotification:DB " + ex.Message);
					}
				}
			}
			Interlocked.Decrement(ref _jobCountQueued);
		}

		/// <summary>
		/// Sends one push per pending board item to each matching subscriber, then deletes that
		/// subscriber's queued rows by comma-joined IDs. It reads the tables loaded by the mail
		/// step of the same tick.
		/// </summary>
		private void ProcessBoardNotification(Mcsp mcsp)
		{
			ILog logger = LogManager.GetLogger(this.GetType());

			using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
			{
				try
				{
					conn.Open();
					_boardNotifyList.Load(conn, mcsp);

					if (_boardNotifyList.Count == 0 || _dsSub == null || _dsRule == null)
						return;

					bool bNofityInfoChanged = false;

					foreach (DataRow drSub in _dsSub.Tables[0].Rows)
					{
						Guid duId = (Guid)drSub["du_id"];

						BoardNotifyItem[] items = _boardNotifyList.Select(duId);
						if (items.Length == 0)
							continue;

						// 전송 기준을 만족시키지 않으면 다음 이용자로
						if (!MatchNotifyRule(_dsRule, duId))
							continue;

						string doneIds = "";

						foreach (BoardNotifyItem item in items)
						{
							WebPushBoardParam param = new WebPushBoardParam();

							param.ID = (int)drSub["ud_id"];
							param.Subscription = (string)drSub["ud_subscription"];
							param.Email = (string)drSub["du_email"];
							param.ArticleID = item.BtID;
							param.BoardName = item.BoardName;
							param.Author = item.Writer;
							param.Subject = item.Subject;
							param.NotifyType = item.NotifyType;

							Interlocked.Increment(ref _jobCountQueued);
							bool bQTask = ThreadPool.QueueUserWorkItem(new WaitCallback(SendBoardNotification), param);
							if (!bQTask)
								Interlocked.Decrement(ref _jobCountQueued);

							if (bQTask)
							{
								if (doneIds.Length > 0)
									doneIds += ",";
								doneIds += item.ID.ToString();
								bNofityInfoChanged = true;
							}
						}

						if (bNofityInfoChanged)
						{ // 알림 보낸 리스트는 삭제
							mcsp.WpuBoardNotifyListDelete(conn, doneIds);
						}

						if (Program.forceExit)
							break;
					}

					if (bNofityInfoChanged)
					{
						_boardNotifyList.NeedRefresh();
					}
				}
				catch (SqlException ex)
				{
					logger.Error("ProcessBoardNotification:DB " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Pool-thread send for one board item: the payload type is "article" with article ID,
		/// board, author, subject and the numeric notifyType, while the _boardNotifyType label is
		/// used only in the log.
		/// </summary>
		private void SendBoardNotification(object paramObj)
		{
			// The counter was raised when this item was queued.

			ILog logger = LogManager.GetLogger(this.GetType());
			
			WebPushBoardParam param = (WebPushBoardParam)paramObj;
			string payload = JsonConvert.SerializeObject(new WebPushJsonBoardParam()
				{
					ntype = "article"
					,
					email = param.Email
					,
					articleId = param.ArticleID
					,
					boardName = param.BoardName
					,
					author = param.Author
					,
					subject = param.Subject
					,
					notifyType = param.NotifyType
				});

			bool bInvalid;
			string error;
			string strNotiType = _boardNotifyType[param.NotifyType];
			Notifier notifier = new Notifier(_appServerPublicKey, _appServerPrivateKey);
			if (notifier.Send(param.Subscription, payload, out bInvalid, out error))
			{
				logger.Info(string.Format( "Send notification to {0}, article id={1}, notify={2}, board={3}, author={4}, subject={5}"
										 , param.Email
										 , param.ArticleID
										 , strNotiType
										 , param.BoardName
										 , param.Author
										 , param.Subject
										 ));
			}
			else
			{
				logger.Info(string.Format( "Failed to send notification to {0}, article id={1}, notify={2}, board={3}, author={4}, subject={5}, error = {6}"
										 , param.Email
										 , param.ArticleID
										 , strNotiType
										 , param.BoardName
										 , param.Author
										 , param.Subject
										 , error
										 ));
			}

			if (bInvalid)
			{
				Mcsp mcsp = new Mcsp();

				using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
				{
					logger.Info(string.Format("Invalid subscription for {0} has been deleted, ID = {1}", param.Email, param.ID));
					_dsSubUpdateTime = "refresh"; // for refreshing

					try
					{
						conn.Open();
						mcsp.WpuUserSubscriptionDelete(conn, param.ID);
					}
					catch (SqlException ex)
					{
						logger.Error("SendBoardNotification:DB " + ex.Message);
					}
				}
			}
			Interlocked.Decrement(ref _jobCountQueued);
		}

		/// <summary>
		/// Follows the board step for approval items; DocumentID is the item's ApdID as text, while
		/// the row deleted afterwards is identified by the item's ID.
		/// </summary>
		private void ProcessApvNotification(Mcsp mcsp)
		{
			ILog logger = LogManager.GetLogger(this.GetType());

			using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
			{
				try
				{
					conn.Open();
					_apvNotifyList.Load(conn, mcsp);

					if (_apvNotifyList.Count == 0 || _dsSub == null || _dsRule == null)
						return;

					bool bNofityInfoChanged = false;

					foreach (DataRow drSub in _dsSub.Tables[0].Rows)
					{
						Guid duId = (Guid)drSub["du_id"];

						ApvNotifyItem[] items = _apvNotifyList.Select(duId);
						if (items.Length == 0)
							continue;

						// 전송 기준을 만족시키지 않으면 다음 이용자로
						if (!MatchNotifyRule(_dsRule, duId))
							continue;

						string doneIds = "";

						foreach (ApvNotifyItem item in items)
						{
							WebPushApvParam param = new WebPushApvParam();

							param.ID = (int)drSub["ud_id"];
							param.Subscription = (string)drSub["ud_subscription"];
							param.Email = (string)drSub["du_email"];
							param.DocumentID = item.ApdID.ToString();
							param.Drafter = item.Drafter;
							param.Subject = item.Subject;
							param.Comment = item.Comment;
							param.ActType = item.ActType;
							param.ActDate = item.ActDate;
							param.ApvType = item.ApvType;

							Interlocked.Increment(ref _jobCountQueued);
							bool bQTask = ThreadPool.QueueUserWorkItem(new WaitCallback(SendApvNotification), param);
							if (!bQTask)
								Interlocked.Decrement(ref _jobCountQueued);

							if (bQTask)
							{
								if (doneIds.Length > 0)
									doneIds += ",";
								doneIds += item.ID.ToString();
								bNofityInfoChanged = true;
							}
						}

						if (bNofityInfoChanged)
						{ // 알림 보낸 리스트는 삭제
							mcsp.WpuApvNotifyListDelete(conn, doneIds);
						}

						if (Program.forceExit)
							break;
					}

					if (bNofityInfoChanged)
					{
						_apvNotifyList.NeedRefresh();
					}
				}
				catch (SqlException ex)
				{
					logger.Error("ProcessApvNotification:DB " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Pool-thread send for one approval item with payload type "approval"; DocumentID appears
		/// in the log but not in the payload.
		/// </summary>
		private void SendApvNotification(object paramObj)
		{
			// The counter was raised when this item was queued.

			ILog logger = LogManager.GetLogger(this.GetType());
			WebPushApvParam param = (WebPushApvParam)paramObj;
			string payload = JsonConvert.SerializeObject(new WebPushJsonApvParam()
			{
				ntype = "approval"
				,
				email = param.Email
				,
				drafter = param.Drafter
				,
				subject = param.Subject
				,
				comment = param.Comment
				,
				actType = param.ActType
				,
				actDate = param.ActDate
				,
				apvType = param.ApvType
			});

			bool bInvalid;
			string error;
			string strActType = _apvNotifyType[param.ActType];
			Notifier notifier = new Notifier(_appServerPublicKey, _appServerPrivateKey);
			if (notifier.Send(param.Subscription, payload, out bInvalid, out error))
			{
				logger.Info("Send notification to " + param.Email + ", document id=" + param.DocumentID + ", notify=" + strActType + ", drafter=" + param.Drafter + ", subject=" + param.Subject);
			}
			else
			{
				logger.Info("Failed to send notification to " + param.Email
														 + ", document id=" + param.DocumentID
														 + ", notify=" + strActType
														 + ", drafter=" + param.Drafter
														 + ", subject=" + param.Subject
														 + ", error = " + error
														 );
			}

			if (bInvalid)
			{
				Mcsp mcsp = new Mcsp();

				using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
				{
					logger.Info(string.Format("Invalid subscription for {0} has been deleted, ID = {1}", param.Email, param.ID));
					_dsSubUpdateTime = "refresh"; // for refreshing

					try
					{
						conn.Open();
						mcsp.WpuUserSubscriptionDelete(conn, param.ID);
					}
					catch (SqlException ex)
					{
						logger.Error("SendApvNotification:DB " + ex.Message);
					}
				}
			}
			Interlocked.Decrement(ref _jobCountQueued);
		}

		/// <summary>
		/// Returns true only when the MajAppStateFlagEx config value is exactly "true"; a database
		/// error counts as valid, so an outage alone does not switch sending off.
		/// </summary>
		private bool CheckValidLicense()
		{
			bool valid = false;

			ILog logger = LogManager.GetLogger(this.GetType());
			Mcsp mcsp = new Mcsp();

			using (SqlConnection conn = new SqlConnection(Mcsp.ConnString))
			{
				try
				{
					conn.Open();
					valid = (mcsp.McGlobalConfigGetValue(conn, "MajAppStateFlagEx") == "true");
					if (!valid)
						logger.Warn("Invalid maintenance license");
				}
				catch (SqlException ex)
				{
					logger.Error("Maintenance license check error:DB " + ex.Message);
					valid = true;
				}
			}

			return valid;
		}

		/// <summary>
		/// Opens the event by name only and never creates it; any failure, including a missing
		/// event, leaves _evtWait null.
		/// </summary>
		private void OpenEvent4Exit()
		{
			ILog logger = LogManager.GetLogger(this.GetType());
			try
			{
				_evtWait = EventWaitHandle.OpenExisting("Global\\EvleRiaExit");
			}
			catch
			{
				logger.Info("No exit event opened");
				_evtWait = null;
			}
		}

		private bool ExitEventFired()
		{
			// WaitOne(0) polls the event without blocking the loop.
			return _evtWait != null && _evtWait.WaitOne(0);
		}


		/// <summary>
		/// Values copied from a subscription row and notification items; ID is the subscription row
		/// id that a Send method deletes when the push service rejects the subscription.
		/// </summary>
		private class WebPushMailParam
		{ // for mail
			public int ID { get; set; }
			public string Subscription { get; set; }
			public string Email { get; set; }
			public string Subject { get; set; }
			public string MsgId { get; set; }
			public string MailFrom { get; set; }
			public DateTime RecvDate { get; set; }
			public int MailCount { get; set; }
		}
		
		/// <summary>
		/// Payload shape: property names are serialized as written, so renaming one changes the
		/// JSON key sent to the subscriber.
		/// </summary>
		private class WebPushJsonMailParam
		{
			public string ntype { get; set; }
			public string msgid { get; set; }
			public string subject { get; set; }
			public string mailfrom { get; set; }
			public string recvdate { get; set; }
			public string mailcount { get; set; }
		}

		private class WebPushAppParam
		{ // for calender
			public int ID { get; set; }
			public string Subscription { get; set; }
			public string Email { get; set; }
			public string CalendarName { get; set; }
			public string Subject { get; set; }
			public int ItemID { get; set; }
		}

		private class WebPushJsonAppParam
		{ // for calender
			public string ntype { get; set; }
			public string email { get; set; }
			public string calname { get; set; }
			public string subject { get; set; }
		}

		private class WebPushBoardParam
		{ // for board
			public int ID { get; set; }
			public string Subscription { get; set; }
			public string Email { get; set; }
			public int ArticleID { get; set; }
			public string BoardName { get; set; }
			public string Author { get; set; }
			public string Subject { get; set; }
			public int NotifyType { get; set; }
		}

		private class WebPushJsonBoardParam
		{ // for board
			public string ntype { get; set; }
			public string email { get; set; }
			public int articleId { get; set; }
			public string boardName { get; set; }
			public string author { get; set; }
			public string subject { get; set; }
			public int notifyType { get; set; }
		}

		private class WebPushApvParam
		{ // for apv
			public int ID { get; set; }
			public string Subscription { get; set; }
			public string Email { get; set; }
			public string DocumentID { get; set; }
			public string Drafter { get; set; }
			public string Subject { get; set; }
			public string Comment { get; set; }
			public int ActType { get; set; }
			public string ActDate { get; set; }
			public string ApvType { get; set; }
		}

		private class WebPushJsonApvParam
		{ // for apv
			public string ntype { get; set; }
			public string email { get; set; }
			public string drafter { get; set; }
			public string subject { get; set; }
			public string comment { get; set; }
			public int actType { get; set; }
			public string actDate { get; set; }
			public string apvType { get; set; }
		}
	};
}
