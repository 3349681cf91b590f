/*
 * Reads a UTF-8 CSV file of four-column rows into a CsvMemberItemList of account, teams, display
 * name and title. It uses a quote-aware splitter so that commas inside double quotes stay within
 * one field. A row with any other field count empties the list and stops reading, so callers treat
 * an empty result as nothing to process. A helper that picks an encoding from the file's first
 * bytes also sits here.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace orztools
{
	class CsvReader
	{
		public CsvReader()
		{ }

		public CsvMemberItemList Read(string csvFile)
		{
			CsvMemberItemList list = new CsvMemberItemList();
			
			// One-based number of the current line, used only in the error message.
			int count = 0;   // read行数

			try
			{
				using (StreamReader sr = new StreamReader(csvFile, Encoding.UTF8))
				{
					string strLine;

					while ((strLine = sr.ReadLine()) != null)
					{
						count++;

						// 文字列分割
						string[] fields = SplitQuoted(strLine, ',');
						// The check runs on every line, so a blank line, which splits into one
						// empty field, also aborts the whole read.
						if (fields.Length != 4)
						{
							Console.Error.WriteLine("ERR: Invalid csv field format: line {0}: {1}", count, strLine);
							list.Clear();
							break;
						}

						CsvMemberItem item = new CsvMemberItem();
						item.Account = fields[0];
						item.Teams = fields[1];
						item.DisplayName = fields[2];
						item.Title = fields[3];
						list.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("ERR: Cannot open file({0}): {1}", csvFile, ex.Message);
			}

			return list;
		}

		// Split関数では文字列にカンマが含まれてる場合に正確な処理できないので、
		// ダブルクオートで囲まれてる場合は対応するようにする。
		private static string[] SplitQuoted(string text, char delimiter)
		{
			ArrayList splittedText = new ArrayList();
			string buffer = "";
			bool isQuoted = false;
			// A quote character toggles the quoted state and is dropped, so a,"b,c",d splits into
			// a, b,c and d.
			foreach (char c in text)
			{
				if (!isQuoted && c == delimiter)
				{
					// ダブルクオートの中でない場合に区切り文字の場合は
					// 配列に格納して、バッファをクリアする。
					// フィールドが空でも格納する。
					splittedText.Add(buffer);
					buffer = "";
				}
				else if (c == '"')
				{
					// ダブルクオートの検出
					if (isQuoted)
					{
						// 打ち止め
						isQuoted = false;
					}
					else
					{
						// 開始
						isQuoted = true;
					}
				}
				else
				{
					buffer += c.ToString();
				}
			}

			// 残ったデータを確実に配列に格納する。
			// 最後のフィールドが空でも格納する。
			splittedText.Add(buffer);

			return (string[])splittedText.ToArray(typeof(string));
		}

		// テキストファイルのエンコード取得
		private Encoding GetEncodingFromTextFile(string txtFile)
		{
			Encoding enc = null;
			// ファイルのストリームを開く。
			//（ここでエンコードを読み込むためだけに開くので、ファイル共有の設定はallow readにしている。）
			FileStream fs = new FileStream(txtFile, FileMode.Open, FileAccess.Read, FileShare.Read);
			// Seek関数が使えるか
			if (fs.CanSeek)
			{
				// 先頭4バイトを取得。
				byte[] bom = new byte[4];
				// Only the first four bytes are examined, and a file shorter than that leaves the
				// remaining bytes zero.
				fs.Read(bom, 0, 4);

				// UTF-8:EF BB BF、UTF-16LE:FF FE、UTF-16BE:FE FF、UTF-32BE:00 00 FE FF。
				if ((bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF) ||
					(bom[0] == 0xFF && bom[1] == 0xFE) ||
					(bom[0] == 0xFE && bom[1] == 0xFF) ||
					(bom[0] == 0 && bom[1] == 0 && bom[2] == 0xFE && bom[3] == 0xFF)
					)
				{
					enc = Encoding.Unicode;
				}
				else
				{
					// システムデフォルト
					enc = Encoding.GetEncoding(0);
				}
			}
			else
			{
				// システムデフォルト
				enc = Encoding.GetEncoding(0);
			}

			fs.Close();

			return enc;
		}
	}
}
