/*
 * Unpacks two ZLB archives into one temporary directory and pairs the extracted files by the
 * number in their names. The static Unpack creates a fresh instance whose fields hold the progress
 * callback, the cancel token and the last reported progress for that one run. UnpackPairedFiles
 * calls UnpackCore on each archive that exists, first FilePathForNL1 and then FilePathForNL2. It
 * then calls MergeDestFileInfos, which writes the matched pairs into the context and the unmatched
 * numbers into the caller's list. UnpackCore reads each archive as a run of 48-byte headers parsed
 * by ZlbFileInfo, each followed by zlib data that DecompressZlibData inflates into a file.
 * Progress runs from 0 to 45 for the first archive, 45 to 90 for the second and 90 to 100 for
 * pairing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using LmData.Properties;

using LmCore.Utility;

namespace LmCore.Conversion
{
	/// <summary>
	/// ZLBアーカイブクラスです。
	/// </summary>
	public class ZlbArchive
	{
		#region 拡張子定義

		/// <summary>
		/// ZLB拡張子です。
		/// </summary>
		private const string ZLB_EXTENSION = ".ZLB";

		#endregion

		#region private変数定義

		/// <summary>
		/// 進捗状況の最終報告です。
		/// </summary>
		private int? lastProgress;

		/// <summary>
		/// 進捗状況報告の通知ハンドラです。
		/// </summary>
		private ProgressChangedEventHandler progressCallback;

		/// <summary>
		/// キャンセルトークンです。
		/// </summary>
		private CancellationToken? cancelToken;

		#endregion

		#region publicメソッド定義

		/// <summary>
		/// 指定したコンテキスト情報に基づいて、ZLB形式のアーカイブファイルを解凍します。
		/// </summary>
		/// <param name="context">解凍設定を含むコンテキスト情報。</param>
		public static void Unpack(
			UnpackingContext context, List<int> Unconvert)
		{
			// A new instance per call keeps the progress and cancellation fields of separate
			// unpacks apart.
			ZlbArchive unpacker = new ZlbArchive();
			unpacker.UnpackPairedFiles(context, Unconvert);
		}

		#endregion

		#region privateメソッド定義

		/// <summary>
		/// 指定した情報に基づいて、ZLMファイルのペアを解凍します。
		/// </summary>
		/// <param name="context">解凍設定を含むコンテキスト情報。</param>
		private void UnpackPairedFiles(UnpackingContext context, List<int> Unconvert)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			// IsSucceeded is cleared first, so any early return or exception leaves it false. It
			// becomes true only after both archives and the merge have completed.
			context.IsSucceeded = false;
			this.lastProgress = null;
			// The fields are loaded from the context before the first progress report and
			// cancellation check, because both helpers read them.
			this.progressCallback = context.ProgressCallback;
			this.cancelToken = context.CancelToken;

			// 進捗状況を報告します
			this.RaiseProgressReportEvent(0);

			// コンテキストチェック
			this.CheckCancellationRequested();

			// 一時ファイル情報リスト1
			List<FileInfo> destFileInfos1 = new List<FileInfo>();

			// まずZLB用に送信ファイルを展開
			// (ファイルの存在チェックの失敗はコマンドファイルなしを意味するためダイアログ出さない)
			var unpackPckFileInfo = new FileInfo(context.FilePathForNL1);
			// A missing archive is skipped and its list stays empty. All files of the other
			// archive then go to Unconvert rather than DestFilePaths.
			if (unpackPckFileInfo.Exists)
			{
				// On failure this returns without merging and with IsSucceeded still false.
				// UnpackCore has already deleted the destination directory by then.
				if (!this.UnpackCore(context.FilePathForNL1, context.DestDirectoryPath, destFileInfos1, 0))
				{
					return;
				}
			}

			// 一時ファイル情報リスト2
			List<FileInfo> destFileInfos2 = new List<FileInfo>();

			// 次にZLB用にコマンドファイルを展開
			// (ファイルの存在チェックの失敗はコマンドファイルなしを意味するためダイアログ出さない)
			var unpackCmdFileInfo = new FileInfo(context.FilePathForNL2);
			if (unpackCmdFileInfo.Exists)
			{
				// Offset 45 puts this archive's progress in the 45 to 90 band. Both calls extract
				// into the same DestDirectoryPath.
				if (!this.UnpackCore(context.FilePathForNL2, context.DestDirectoryPath, destFileInfos2, 45))
				{
					return;
				}
			}

			// 最後に一時ファイル群をマージ
			this.MergeDestFileInfos(destFileInfos1, destFileInfos2, context.DestFilePaths, Unconvert);

			context.IsSucceeded = true;
			this.lastProgress = null;
			// The callback and token are released only on this success path. After the early
			// returns above, this instance still holds them.
			this.progressCallback = null;
			this.cancelToken = null;
		}

		/// <summary>
		/// 指定したZLBアーカイブからファイルを解凍し、結果および生成した一時ファイル情報を出力します。
		/// </summary>
		/// <param name="packagePath">ZLBアーカイブのファイルパスです。</param>
		/// <param name="destDirectoryPath">解凍先の一時ファイルディレクトリのパスです。</param>
		/// <param name="destFileInfos">生成した一時ファイル情報のリストを受ける変数への参照です。</param>
		/// <returns>解凍処理に成功した場合は真、それ以外は偽です。</returns>
		private bool UnpackCore(
			string packagePath,
			string destDirectoryPath,
			List<FileInfo> destFileInfos,
			int progressOffset)
		{
			if (destFileInfos == null)
			{
				throw new ArgumentNullException("destFileInfos");
			}

			// ファイルのチェック
			if (!this.IsValidCompressedFileInfo(packagePath))
			{
				// An invalid path returns false before the directory is created, so the cleanup at
				// endProc is not reached.
				return false;
			}

			// 解凍先ディレクトリが存在しない場合は作る
			DirectoryInfo destDirectoryInfo = new DirectoryInfo(destDirectoryPath);
			if (!destDirectoryInfo.Exists)
			{
				destDirectoryInfo.Create();
			}

			// Every failure inside the loop sets result false and jumps to endProc. That jump
			// leaves both using blocks, so the archive is closed before the cleanup runs.
			bool result = true;
			using (FileStream request = WinFileSystemHelper.CreateFileStream(
				packagePath,
				FileMode.Open,
				FileAccess.Read,
				FileShare.Read))
			using (BinaryReader br = new BinaryReader(request, EncodingBox.SJIS))
			{
				// 終了位置
				if (request.Length <= 0)
				{
					result = false;
					goto endProc;
				}

				br.Seek(0, SeekOrigin.Begin);

				// Each pass reads one entry: a 48-byte header followed by CompressedSize minus 48
				// bytes of zlib data. The loop ends when the position reaches the file length.
				// Leftover bytes shorter than a header fail the check below.
				do
				{
					// ファイル情報読み込み
					if (request.Length < br.GetPosition() + ZlbArchive.ZlbFileInfo.Length)
					{
						result = false;
						goto endProc;
					}

					byte[] binaryInfo = br.ReadBytes((int)ZlbArchive.ZlbFileInfo.Length);
					ZlbArchive.ZlbFileInfo fileInfo = ZlbArchive.ZlbFileInfo.CreateInstance(binaryInfo);
					// Any header with a zero size, a compression type other than 1 or an empty
					// name fails the whole archive.
					if (!this.IsValidZlbFileInfo(fileInfo))
					{
						result = false;
						goto endProc;
					}

					// 圧縮データ読み込み
					long dataLength = fileInfo.GetDataLength();
					// Example: a CompressedSize of 1048 gives 1000 data bytes. If fewer than that
					// remain in the file, the archive fails.
					if (request.Length < br.GetPosition() + dataLength)
					{
						result = false;
						goto endProc;
					}

					byte[] zlibData = br.ReadBytes((int)dataLength);
					FileInfo dataInfo = this.DecompressZlibData(
						zlibData,
						destDirectoryInfo.FullName,
						fileInfo);
					if (dataInfo == null)
					{
						result = false;
						goto endProc;
					}

					// The file is recorded so that the failure cleanup can delete it and the merge
					// can pair it.
					destFileInfos.Add(dataInfo);

					// 進捗状況を報告します
					int currentProgress = this.CalcProgressReportEvent(
						(int)br.GetPosition(),
						(int)request.Length,
						progressOffset,
						45);
					// Progress is the byte position in the archive, scaled to a 45-point band
					// starting at progressOffset. For example, position 300 of 1200 with offset 45
					// gives 25% of 45 = 11.25, plus 45, reported as 56.
					this.RaiseProgressReportEvent(currentProgress);

					// コンテキストチェック
					this.CheckCancellationRequested();
				}
				while (request.Length > br.GetPosition());
			}

		endProc:

			if (!result)
			{
				// 一時ファイルの削除
				foreach (FileInfo info in destFileInfos)
				{
					info.Delete();
				}

				// The list is emptied so the caller keeps no FileInfo for deleted files. The
				// recursive directory delete that follows also removes files that an earlier call
				// extracted into the same directory.
				destFileInfos.Clear();

				// 一時フォルダごと削除
				destDirectoryInfo.Delete(true);
			}

			return result;
		}

		/// <summary>
		/// 指定したファイルパスが正当なもの（ファイルが存在し、拡張子がZLBであること）かどうかを返します。
		/// </summary>
		/// <param name="filepath">ファイルパスです。</param>
		/// <returns>正当な場合は真、それ以外は偽です。</returns>
		private bool IsValidCompressedFileInfo(string filepath)
		{
			// Only the path is checked here: it must be non-empty, end in .ZLB in any case, and
			// have a non-zero size. The contents are checked later, in UnpackCore.
			if (string.IsNullOrEmpty(filepath))
			{
				return false;
			}

			// 拡張子のチェック
			string extension = PathHelper.GetExtension(filepath);
			if (!StringHelper.CompareOrdinalIgnoreCase(ZLB_EXTENSION, extension))
			{
				return false;
			}

			// 存在・サイズチェック
			uint fileSize = (uint)WinFileSystemHelper.GetFileSizeInBytes(filepath);
			// fileSize is unsigned, so this test is true only for zero.
			if (0 >= fileSize)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 指定したファイル情報が正当なもの（Length/CRCが有効であるなど）かどうかを返します。
		/// </summary>
		/// <param name="info">ファイル情報を含むオブジェクトです。</param>
		/// <returns>正当な場合は真、それ以外は偽です。</returns>
		private bool IsValidZlbFileInfo(ZlbFileInfo info)
		{
			if (info == null)
			{
				return false;
			}

			if (0 >= info.CompressedSize)
			{
				return false;
			}

			// Only compression type 1 is accepted, since DecompressZlibData inflates every entry
			// as zlib data.
			if (1 != info.CompressType)
			{
				return false;
			}

			if (string.IsNullOrEmpty(info.FileName))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 指定したZLbデータを解凍し、結果をファイルとして出力します。
		/// </summary>
		/// <param name="zlibData">圧縮データを格納したバイト配列です。</param>
		/// <param name="destDirectoryPath">解凍先のディレクトリパスです。</param>
		/// <param name="zlbFileInfo">ファイル情報を含むデータブロックです。</param>
		/// <returns>zlbデータから作成したファイルの情報を含むオブジェクトです。失敗した場合はnull。</returns>
		private FileInfo DecompressZlibData(byte[] zlibData, string destDirectoryPath, ZlbFileInfo zlbFileInfo)
		{
			string baseFullPath = Path.GetFullPath(destDirectoryPath);
			// The base path gets a trailing separator so the prefix test cannot match a sibling
			// directory that merely shares the start of its name. For example, base C:\tmp must
			// not accept C:\tmp2\a.
			if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
			{
				baseFullPath += Path.DirectorySeparatorChar;
			}

			// GetFullPath resolves any '..' in the stored name. For example, base C:\tmp with name
			// ..\a.txt gives C:\a.txt, which fails the prefix test.
			string destPath = Path.GetFullPath(Path.Combine(destDirectoryPath, zlbFileInfo.FileName));

			// 解凍先ディレクトリの外を指すファイル名は受け付けない
			if (!destPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
			{
				return null;
			}

			// The first two bytes are the zlib header, skipped because DeflateStream reads raw
			// deflate data. The output file is created, or overwritten, before inflation starts.
			using (MemoryStream request = new MemoryStream(zlibData, 2, zlibData.Length - 2))
			using (FileStream output = WinFileSystemHelper.CreateFileStream(
				destPath,
				FileMode.Create,
				FileAccess.Write,
				FileShare.None))
			using (DeflateStream df = new DeflateStream(request, CompressionMode.Decompress))
			{
				df.CopyTo(output);
			}

			// ファイルが製品によっては作成されないことがある
			if (File.Exists(destPath))
			{
				// 保存日時を設定（ファイルが作成されないときは落ちるから処理をここへ移動）
				if (zlbFileInfo.DateModified != null)
				{
					DateTime time = zlbFileInfo.DateModified.Value;
					// The header's DOS timestamp becomes the extracted file's last write time.
					WinFileSystemHelper.SetLastWriteTime(destPath, time);
				}

				return new FileInfo(destPath);
			}

			// A null result here makes UnpackCore fail the whole archive.
			return null;
		}

		/// <summary>
		/// 指定した2種類のファイルパス情報のリストを結合します。結合した結果をout引数に返します。
		/// </summary>
		/// <param name="inDestFileInfos1">結合するのファイルパス情報のリストです。</param>
		/// <param name="inDestFileInfos2">結合するのファイルパス情報のリストです。</param>
		/// <param name="outDestFileInfos">結合した対象のファイル名のリストを受ける変数です。</param>
		/// <param name="Unconvert">対象のファイルを受ける変数です。</param>
		private void MergeDestFileInfos(
			List<FileInfo> inDestFileInfos1,
			List<FileInfo> inDestFileInfos2,
			List<Tuple<int, string, string>> outDestFileInfos,
			List<int> Unconvert)
		{
			#region 引数チェック

			if (inDestFileInfos1 == null)
			{
				throw new ArgumentNullException("inDestFileInfos1");
			}

			if (inDestFileInfos2 == null)
			{
				throw new ArgumentNullException("inDestFileInfos2");
			}

			if (outDestFileInfos == null)
			{
				throw new ArgumentNullException("outDestFileInfos");
			}

			#endregion

			// ファイル番号順で供出
			List<NumberedValue<FileInfo, int>> fileNums1 = new List<NumberedValue<FileInfo, int>>(
				from f in inDestFileInfos1 select new NumberedValue<FileInfo, int>(f, this.FileInfoToFileNumber(f)))
				.OrderBy(i => i.Number).ToList();

			// Both lists are ordered by the number FileInfoToFileNumber takes from the first run
			// of digits in each name. A name with no digits makes int.Parse throw FormatException.
			List<NumberedValue<FileInfo, int>> fileNums2 = new List<NumberedValue<FileInfo, int>>(
				from f in inDestFileInfos2 select new NumberedValue<FileInfo, int>(f, this.FileInfoToFileNumber(f)))
				.OrderBy(i => i.Number).ToList();

			// 対応関係を決める
			List<Tuple<int, string, string>> outMergedFilePaths = new List<Tuple<int, string, string>>();
			// Each first-list file is paired with the first second-list file that has the same
			// number. For example, numbers {1,2,4} and {2,3,4} give pairs 2 and 4, and Unconvert
			// receives 1 and 3.
			for (int i = 0; i < fileNums1.Count; ++i)
			{
				NumberedValue<FileInfo, int> fn1 = fileNums1[i];

				// 単に見つからなかった場合だと初期値が返ってしまうので見つかったかどうかを判定に入れる必要がある
				NumberedValue<FileInfo, int> fn2 = fn1;
				bool found = false;
				for (int j = 0; j < fileNums2.Count; ++j)
				{
					fn2 = fileNums2[j];

					if (fn1.Number == fn2.Number)
					{
						found = true;
						break;
					}
				}

				// 単に見つからなかった場合だと初期値が返ってしまうので見つかったかどうかを判定に入れる必要がある
				if (found)
				{
					// Each tuple holds the number, then the first archive's path, then the second
					// archive's path.
					outMergedFilePaths.Add(Tuple.Create(fn1.Number, fn1.Value.FullName, fn2.Value.FullName));

					// 進捗状況を報告します
					int currentProgress = this.CalcProgressReportEvent(
						i + 1,
						fileNums1.Count,
						90,
						10);
					// Progress counts first-list entries visited, in the 90 to 100 band. It is
					// reported only for entries that found a match.
					this.RaiseProgressReportEvent(currentProgress);

					// コンテキストチェック
					this.CheckCancellationRequested();
				}
			}

			// Pairs are appended to the context's list, which is not cleared first.
			outDestFileInfos.AddRange(outMergedFilePaths);

			// 対象のファイルを受ける変数が指定されていたら返す
			if (Unconvert != null)
			{
                List<int> list1 = new List<int>();
                foreach (NumberedValue<FileInfo, int> fileNum in fileNums1) { list1.Add(fileNum.Number); }

                List<int> list2 = new List<int>();
                foreach (NumberedValue<FileInfo, int> fileNum in fileNums2) { list2.Add(fileNum.Number); }

                // Except yields distinct values, so a number repeated on one side and absent on
                // the other is added once. Unconvert is appended to and then sorted as a whole.
                IEnumerable<int> unconverts1 = list1.Except(list2);
				IEnumerable<int> unconverts2 = list2.Except(list1);

				foreach (int unconvert in unconverts1) { Unconvert.Add(unconvert); }
				foreach (int unconvert in unconverts2) { Unconvert.Add(unconvert); }
				Unconvert.Sort();
			}
		}

		/// <summary>
		/// 指定したファイル情報の名前から、ファイル番号を解釈した結果を返します。
		/// </summary>
		/// <param name="info">ファイル情報オブジェクトです。</param>
		/// <returns>ファイル番号です。</returns>
		private int FileInfoToFileNumber(FileInfo info)
		{
			// 数字だけを取る
			return int.Parse(Regex.Match(
				Path.GetFileNameWithoutExtension(info.FullName),
				@"\d+").Value);
		}

		/// <summary>
		/// 進捗状況の報告イベント値を設定します。
		/// </summary>
		private int CalcProgressReportEvent(int current, int max, int offset, int totalCount)
		{
			// This clamps current/max to a percentage between 0 and 100.
			double progress = Math.Max(0, Math.Min(((double)current / max) * 100, 100));
			// The percentage is mapped into the range offset to offset+totalCount. The int cast
			// truncates, so 56.25 becomes 56.
			double total = Math.Max(offset, Math.Min((progress * (totalCount / 100.0)) + offset, offset + totalCount));

			return (int)total;
		}

		/// <summary>
		/// 進捗状況を通知するメソッドです。
		/// </summary>
		/// <param name="progress">進捗状況です。</param>
		private void RaiseProgressReportEvent(int progress)
		{
			if (this.lastProgress != null)
			{
				// A value equal to the last report is dropped, so repeated calls with the same
				// percentage reach the callback once.
				if (this.lastProgress.Value == progress)
				{
					return;
				}
			}

			if (this.progressCallback != null)
			{
				this.progressCallback(this, new ProgressChangedEventArgs(
					progress, Resources.RES_ProgressMessage));
			}

			// lastProgress is updated even when no callback is set.
			this.lastProgress = progress;
		}

		/// <summary>
		/// 処理を中断すべきかどうかをチェックし、その場合は例外をスローします。
		/// </summary>
		private void CheckCancellationRequested()
		{
			// 処理を中止すべきかを判定
			if (this.cancelToken != null)
			{
				// ThrowIfCancellationRequested throws OperationCanceledException, which leaves the
				// unpack without setting IsSucceeded.
				this.cancelToken.Value.ThrowIfCancellationRequested();
			}
		}

		#endregion

		#region publicクラス定義

		/// <summary>
		/// ZLB解凍の設定を表現したコンテキスト情報を表すクラスです。
		/// </summary>
		public class UnpackingContext
		{
			/// <summary>
			/// UnpackingContext クラスの新しいインスタンスを初期化します。
			/// </summary>
			public UnpackingContext()
			{
				// The list exists from construction, so MergeDestFileInfos does not throw on it.
				// Its setter is private, so it is filled only by unpacking.
				this.DestFilePaths = new List<Tuple<int, string, string>>();
			}

			/// <summary>
			/// コマンドファイルとセットのファイルパスを取得・設定します。
			/// </summary>
			public string FilePathForNL1 { get; internal set; }

			/// <summary>
			/// コマンドファイルとセットのファイルパスを取得・設定します。
			/// </summary>
			public string FilePathForNL2 { get; internal set; }

			/// <summary>
			/// 解凍先のディレクトリパスを取得・設定します。
			/// </summary>
			public string DestDirectoryPath { get; internal set; }

			/// <summary>
			/// 解凍されたセットファイル・コマンドファイルのパスのリストを取得・設定します。
			/// </summary>
			public List<Tuple<int, string, string>> DestFilePaths { get; private set; }

			/// <summary>
			/// ZLBアーカイブ解凍の進捗状況を報告する通知ハンドラを取得・設定します。
			/// </summary>
			public ProgressChangedEventHandler ProgressCallback { get; internal set; }

			/// <summary>
			/// ZLBアーカイブ解凍処理のキャンセルトークンを取得・設定します。
			/// </summary>
			public CancellationToken? CancelToken { get; internal set; }

			/// <summary>
			/// ZLBアーカイブ解凍に成功したかどうかを取得します。
			/// </summary>
			public bool IsSucceeded { get; internal set; }
		}

		#endregion

		#region privateクラス定義

		/// <summary>
		/// ZLBファイル情報を読み取るためのクラスです。
		/// </summary>
		private class ZlbFileInfo
		{
			#region 変数

			/// <summary>
			/// ZLBファイル情報の長さです。
			/// </summary>
			public static uint Length = 48;

			#endregion

			#region コンストラクタ

			/// <summary>
			/// ZlbFileInfo クラスの新しいインスタンスを初期化します。
			/// </summary>
			private ZlbFileInfo()
			{
				this.CompressedSize = 0;
				this.FileSize = 0;
				this.DateModified = null;
				this.Attr = 0;
				this.FileName = string.Empty;
				this.Name = string.Empty;
				this.CompressType = 0;
			}

			#endregion

			#region プロパティ

			/// <summary>
			/// 圧縮サイズを取得します。
			/// </summary>
			public uint CompressedSize { get; private set; }

			/// <summary>
			/// 展開サイズを取得します。
			/// </summary>
			public uint FileSize { get; private set; }

			/// <summary>
			/// 最終更新日時を取得します。
			/// </summary>
			public DateTime? DateModified { get; private set; }

			/// <summary>
			/// ファイルの属性を表す値を取得します。
			/// </summary>
			public ushort Attr { get; private set; }

			/// <summary>
			/// ファイル名を取得します。
			/// </summary>
			public string FileName { get; private set; }

			/// <summary>
			/// 内部名称を取得します。
			/// </summary>
			public string Name { get; private set; }

			/// <summary>
			/// 圧縮形式を表す値を取得します。
			/// </summary>
			public byte CompressType { get; private set; }

			#endregion

			#region publicメソッド

			/// <summary>
			/// 指定したバイトデータ列をZLBファイルのヘッダと解釈し、それに基づいて新しいインスタンスを初期化します。
			/// </summary>
			/// <param name="data">ZLBファイル情報を表すバイトデータ列です。</param>
			public static ZlbFileInfo CreateInstance(byte[] data)
			{
				// Every instance is filled by Interpret, which throws on null or on data shorter
				// than Length.
				ZlbFileInfo instance = new ZlbFileInfo();
				instance.Interpret(data);

				return instance;
			}

			/// <summary>
			/// ヘッダを除く圧縮データのバイト長を返します。
			/// </summary>
			/// <returns>圧縮データのバイト長です。</returns>
			public long GetDataLength()
			{
				// CompressedSize counts the 48-byte header itself, so the data that follows is
				// CompressedSize minus Length.
				return Math.Max(0, this.CompressedSize - Length);
			}

			#endregion

			#region privateメソッド

			/// <summary>
			/// 指定したバイトデータ列をZLBファイル情報と解釈し、それに基づいて値を設定します。
			/// </summary>
			/// <param name="data">ZLBファイル情報を表すバイトデータ列です。</param>
			private void Interpret(byte[] data)
			{
				#region 引数チェック

				if (data == null)
				{
					throw new ArgumentNullException("data");
				}

				if (Length > data.Length)
				{
					throw new ArgumentException(
						"ZLB用のヘッダの解釈には48バイト以上のデータが必要です。", "data");
				}

				#endregion

				// Header layout: size at 0, unpacked size at 4, DOS date at 8, DOS time at 10,
				// attributes at 12, a 13-byte Shift-JIS file name at 14, a 20-byte name at 27, and
				// the compression type in the last byte, 47.
				this.CompressedSize = BitConverter.ToUInt32(data, 0);
				this.FileSize = BitConverter.ToUInt32(data, 4);

				UInt16 date = BitConverter.ToUInt16(data, 8);
				UInt16 time = BitConverter.ToUInt16(data, 10);

				this.Attr = BitConverter.ToUInt16(data, 12);
				// Both names are fixed-width fields padded with NUL, which TrimEnd removes.
				this.FileName = EncodingBox.SJIS.GetString(data, 14, 13).TrimEnd('\0');
				this.Name = EncodingBox.SJIS.GetString(data, 27, 20).TrimEnd('\0');
				this.CompressType = data[47];

				// DOS packing: the date holds the day in bits 0-4, the month in 5-8 and years
				// since 1980 in 9-15. The time holds halved seconds in 0-4, minutes in 5-10 and
				// hours in 11-15.
				int mday = date & 0x1f;
				int mon = (date >> 5) & 0xf;
				int year = ((date >> 9) & 0x7f) + 1980;
				int sec = time & 0x1f;
				int min = (time >> 5) & 0x3f;
				int hour = (time >> 11) & 0x1f;
				// Seconds are doubled back, so a stored 29 becomes 58. A zero day or month, or any
				// other impossible field, makes the DateTime constructor throw
				// ArgumentOutOfRangeException.
				this.DateModified = new DateTime(year, mon, mday, hour, min, sec << 1, DateTimeKind.Local);
			}

			#endregion
		}
	}

	#endregion
}
