/*
 * Builds command packets with an 8-byte header and a 16-bit ones'-complement checksum, exchanges
 * them through Send and Recv, and validates the replies. A Datagram holds one packet buffer. The
 * Set calls append 32-bit arguments and padded data after the header, Prepare stamps the length,
 * unique ID and checksum, and the Get calls read values back. Datalink keeps one prepared request
 * and one reply buffer for each fixed sequence command, and runs each command up to max_redo times
 * under critical_section. Exchange carries all other commands: it stamps a rolling uid and, on
 * failure, either resends the request or fetches the controller's stored reply, throwing when
 * neither works.
 */
using System;
using System.Text;

using InTheHand.Net.Sockets;
using InTheHand.Net;

using System.Threading;
using System.Windows.Forms;

using System.Net.Sockets;

namespace VeltaLor
{
	public partial class Datalink : Hardware
	{
		// パケットヘッダー （コマンド）
		// 一貫系はconstでなく、プロパティや任意の格納場所にしてもいいよ
		const int HEADER_LEN = 8;		// ヘッダーサイズ（Udp,Serial）8byte

		const int CMD_FIELD    = 0;		// [0][ﾌﾗｸﾞ][ﾁｪｯｸｻﾑ下][ﾁｪｯｸｻﾑ上] byte,byte,byte,byte
		const int SUBCMD_FIELD = 1;		// [ｺﾏﾝﾄﾞID][ｻﾌﾞｺﾏﾝﾄﾞID][ﾊﾟﾗﾒｰﾀ0～1] byte,byte,byte,byte
		const int CHKSUM_FIELD = 2;		// [ﾊﾟｹｯﾄ数3][ﾊﾟｹｯﾄ数2]||[ﾊﾟｹｯﾄID2][ﾊﾟｹｯﾄID1]
		/// <summary>
		/// Prepare writes dlen as four bytes at this offset and then overwrites bytes 6 and 7 with
		/// the uid, so only the low 16 bits of the length survive; isRxFrameError masks with 0xffff
		/// for that reason.
		/// </summary>
		const int CMDLEN_FIELD = 4;		// [ﾊﾟｹｯﾄ数1][ﾊﾟｹｯﾄ数0]||[ｺﾏﾝﾄﾞ長1][ｺﾏﾝﾄﾞ長0]
		const int CMDUID_FIELD = 6;		// [ｺﾏﾝﾄﾞ長3][ｺﾏﾝﾄﾞ長2]||[ｺﾏﾝﾄﾞID1][ｺﾏﾝﾄﾞID0]
		/// <summary>
		/// This equals HEADER_LEN, so argument index 0 is the first word after the header;
		/// GetArg(idx) and ResetIndex both count from here.
		/// </summary>
		const int ARGS_FIELD = 8;		// パケットヘッダー後からのデータフィールド

		/// <summary>
		/// Exchange ORs this bit into every rolling uid, so its packets carry IDs 0x8000 to 0xFFFF,
		/// while the fixed sequence commands prepared in the constructor keep ID 0.
		/// </summary>
		const uint uid_mask = 0x8000;	// ユニークＩＤのビンマスク
		/// <summary>
		/// Raised by one after each Exchange that does not throw, and wrapped to 0 on reaching
		/// 0x8000 so the masked value stays within 16 bits.
		/// </summary>
		private ushort uid = 0x0000;	// ユニークＩＤ 16bit sequential

		public bool dbg_enabled;
		/// <summary>
		/// Lock taken by every public command method and by Exchange. Transaction,
		/// DetermineErrorType and RecoverResponse take no lock and are called only from inside
		/// those methods.
		/// </summary>
		private object critical_section;

		/// <summary>
		/// Fixed size of every packet buffer. Appending past it makes Array.Copy or the padding
		/// loop throw rather than grow the buffer.
		/// </summary>
		private const int DMAX = 4224;

		// 送受信
		// いわゆるパケットバッファ
		// GetCommand, GetArg, GetData メソッド等のインデックス類は送受信で共通
		// LMの制約で、ペイロード（ヘッダ以外）には、前方に32bitパラメータ、後方にデータバイナリという構造をとる

		public class Datagram
		{
			/// <summary>
			/// Raw packet bytes, with the header in bytes 0 to 7 and 32-bit arguments followed by
			/// data after that.
			/// </summary>
			public byte[] data = new byte[DMAX];	// 受発信データ
			/// <summary>
			/// When sending, this is the write position for the next Set call. After Transaction,
			/// it holds Recv's return value, which is 0 or less on timeout.
			/// </summary>
			public int dlen;						// 受付長（ヘッダーサイズを含む）
			/// <summary>
			/// Read cursor for GetArg() and GetData. GetArg(idx) ignores it.
			/// </summary>
			public int didx;						// データ読出し位置（論理位置0はHEADER_LEN）

			// パケットの初期化（先頭8byteのことです）
			public Datagram()
			{
				// 0xff is Cmd.Unknown, so a buffer that was never filled reads back as Unknown
				// instead of a real command.
				data[CMD_FIELD] = 0xff;					// 判別用初期値
				dlen = HEADER_LEN;						// パケット長はヘッダーサイズ
				didx = HEADER_LEN;						// データ読出し位置（論理位置0はHEADER_LEN）
			}

			// メッセージを組み立てるメソッド
			// メソッドはアプリから使う

			public void SetCmd(Cmd cmd)
			{
				data[CMD_FIELD] = (byte)cmd;
			}
			public void SetSubcmd(Subcmd subcmd)
			{
				data[SUBCMD_FIELD] = (byte)subcmd;
			}
			public void SetArg(UInt32 arg)
			{
				// Appends at dlen, so arguments must be set before any data if the receiver reads
				// them with fixed indices through GetArg(idx).
				System.Array.Copy(BitConverter.GetBytes(arg), 0, data, dlen, 4);
				dlen += 4;
			}
			public void SetData(byte[] dbyte, int dbcnt)
			{
				System.Array.Copy(dbyte, 0, data, dlen, dbcnt);
				dlen += dbcnt;
				// Pads with zeros up to the next multiple of 4, keeping later arguments
				// word-aligned and dlen valid for isRxFrameError; for example, dlen 12 plus 5
				// bytes gives 17, which is padded to 20.
				while ((dlen & (4-1)) != 0) { data[dlen] = 0; dlen++; }
			}
			public void SetData(byte[] dbyte, int dbofs, int dbcnt)
			{
				System.Array.Copy(dbyte, dbofs, data, dlen, dbcnt);
				dlen += dbcnt;
				while ((dlen & (4-1)) != 0) { data[dlen] = 0; dlen++; }
			}
			/// <summary>
			/// Each word adds exactly 4 bytes, so no padding step is needed.
			/// </summary>
			public void SetData(UInt32[] dword, int dwcnt)
			{
				int idx;
				for( idx = 0; idx < dwcnt; idx++ ) {
					System.Array.Copy(BitConverter.GetBytes(dword[idx]), 0, data, dlen, 4);
					dlen += 4;
				}
			}

			// メッセージを完成させるメソッド
			public bool Prepare(UInt16 uid)
			{
				// The checksum field must be zero while the sum is computed, otherwise the
				// previous checksum would be added into the new one.
				data[CHKSUM_FIELD+0] = 0;
				data[CHKSUM_FIELD+1] = 0;
				System.Array.Copy(BitConverter.GetBytes(dlen), 0, data, CMDLEN_FIELD, 4);
				System.Array.Copy(BitConverter.GetBytes(uid), 0, data, CMDUID_FIELD, 2);
				// Example for cmd_ini: the bytes F0 7F 00 00 08 00 00 00 give the words 0x7FF0 +
				// 0x0008 = 0x7FF8, whose complement 0x8007 is stored as 07 80, so the receiver's
				// sum becomes 0xFFFF.
				System.Array.Copy(BitConverter.GetBytes(chksum_calc(data, dlen)), 0, data, CHKSUM_FIELD, 2);
				return true;
			}
			// 省略版
			public bool Prepare()
			{
				// ユニークＩＤなし（0）指定で
				return Prepare(0);
			}

			// メッセージを抽出するメソッド

			public Cmd GetCommand()
			{
				return (Cmd)(data[CMD_FIELD]);
			}
			public Response GetResponse()
			{
				return (Response)(data[SUBCMD_FIELD]);
			}
			public UInt16 GetUniqueID()
			{
				return BitConverter.ToUInt16(data, CMDUID_FIELD);
			}
			public UInt32 GetArg()
			{
				// Reads sequentially from didx. Transaction does not reset didx, so ResetIndex
				// must be called before reading a new reply this way.
				UInt32 res = BitConverter.ToUInt32(data, didx);
				didx += 4;
				return res;
			}
			public UInt32 GetArg(int idx)
			{
				// Absolute read at ARGS_FIELD + idx*4, for example idx 2 reads bytes 16 to 19;
				// this is what all the command methods below use.
				return BitConverter.ToUInt32(data, ARGS_FIELD + idx*4);
			}
			public void GetData(byte[] dbyte, int dbcnt)
			{
				System.Array.Copy(data, didx, dbyte, 0, dbcnt);
				didx += dbcnt;
				// Rounds the cursor up to the next word boundary, mirroring the zero padding added
				// by SetData.
				while ((didx % 4) != 0) { didx++; }
			}
			public void GetData(byte[] dbyte, int dbofs, int dbcnt)
			{
				System.Array.Copy(data, didx, dbyte, dbofs, dbcnt);
				didx += dbcnt;
				while ((didx % 4) != 0) { didx++; }
			}
			public void ResetIndex()
			{
				didx = ARGS_FIELD;
			}		

			// データダンプ
			public void PrintData(string s)
			{
				int i;
				Console.Write("{0}[{1}]:", s, dlen);
				for (i=0; i<dlen; i++) {
					Console.Write("{0:X2} ", data[i]);
				}
				Console.WriteLine("");
			}

			public bool isTimeoutError()
			{
				// Recv reporting 0 or a negative count is treated as a timeout.
				if (dlen <= 0) return true;	// タイムアウト
				return false;
			}

			public bool isRxFrameError()
			{
				// The length checks must run before chksum_ok, because the checksum loop reads
				// byte pairs up to dlen and needs a whole, word-aligned packet.
				if (dlen < HEADER_LEN) return true;	// 最小パケットでもヘッダーサイズ
				if ((dlen % 4) != 0) return true;	// パケット長は必ず４の倍数
				if (!chksum_ok(data, dlen)) return true;
				// The length stamped in the header must match the count actually received, using
				// only the low 16 bits because the uid shares that word.
				if (dlen != (BitConverter.ToUInt32(data, CMDLEN_FIELD) & 0xffff)) return true;
				return false;
			}

			public bool isTxFrameError()
			{
				// A reply whose command byte is FrameError means the controller rejected the
				// frame, even though it arrived intact.
				if (GetCommand() == Cmd.FrameError) return true;
				return false;
			}

			public bool isFrameError()
			{
				if (isTimeoutError()) return true;
				if (isRxFrameError()) return true;
				if (isTxFrameError()) return true;
				return false;
			}

			// チェックサム（２の補数和）計算
			private bool chksum_ok(byte[] d, int len)
			{
				// チェックサムが正しければ オール１＝UInt16.MaxValue になるらしい
				uint i = 0, chks = 0;
				// Adds each little-endian 16-bit word, including the stored checksum, so a valid
				// packet sums to 0xFFFF after folding.
				for (i=0; i<len; i+=2){
					UInt16 db;
					db  = (UInt16)(d[i+0] +0); 
					db |= (UInt16)(d[i+1] << 8);
					chks += (uint)db;
				}
				// Folds carries back into the low 16 bits, for example 0x1FFFE becomes 0xFFFE + 1
				// = 0xFFFF.
				while(((chks >> 16) & 0xffff) != 0) {
					// 繰り上がり分を足す
					chks = (chks & 0xffff) + ((chks >> 16) & 0xffff);
				}
				if (chks != UInt16.MaxValue) return false;
				return true;
			}

			private UInt16 chksum_calc(byte[] d, int len)
			{
				uint i = 0, chks = 0;
				for (i=0; i<len; i+=2){
					UInt16 db;
					db  = (UInt16)(d[i+0] +0); 
					db |= (UInt16)(d[i+1] << 8);
					chks += (uint)db;
				}
				while (((chks >> 16) & 0xffff) != 0) {
					// 繰り上がり分を足す
					chks = (chks & 0xffff) + ((chks >> 16) & 0xffff);
				}
				// Returns the ones' complement of the folded sum, so that adding it to the packet
				// brings the total to 0xFFFF.
				return (UInt16)(~chks & 0xffff);
			}
		};

		// ネットワーク送受信バッファ
		private Datagram cmd_ini;
		/// <summary>
		/// Each fixed command has its own reply buffer, which Transaction overwrites on every call.
		/// </summary>
		private Datagram res_ini;
		private Datagram cmd_inx;
		private Datagram res_inx;
		private Datagram cmd_kkd;
		private Datagram res_kkd;
		private Datagram cmd_kkq;
		private Datagram res_kkq;
		private Datagram cmd_uid;
		private Datagram res_uid;
		private Datagram cmd_rsd;
		private Datagram res_rsd;
		private Datagram cmd_nam;
		private Datagram res_nam;
		private Datagram cmd_usr;
		private Datagram res_usr;
		private Datagram cmd_fnm;
		private Datagram res_fnm;
		private Datagram cmd_inf;
		private Datagram res_inf;
		private Datagram cmd_sts;
		private Datagram res_sts;
		private Datagram cmd_ter;
		private Datagram res_ter;


		// フレームまたはデータ異常時のリカバリの実行有効化
		private bool recovery_enabled = true;

		// リトライ回数
		private readonly int max_redo = 3;
		// 分類される情報は内部管理される
		public  UInt32 transaction_error_count = 0;

		/// <summary>
		/// Prepares every fixed sequence request once, with uid 0. Nothing in this class calls
		/// Prepare on these buffers again, so their headers and checksums stay as built here.
		/// </summary>
		protected Datalink(): base() {

			// 同期オブジェクト
			recovery_enabled = true;
			critical_section = new object();
			transaction_error_count = 0;

			// 送受信オブジェクト初期化
			cmd_ini = new Datagram();
			res_ini = new Datagram();
			cmd_inx = new Datagram();
			res_inx = new Datagram();
			cmd_kkd = new Datagram();
			res_kkd = new Datagram();
			cmd_kkq = new Datagram();
			res_kkq = new Datagram();
			cmd_uid = new Datagram();
			res_uid = new Datagram();
			cmd_rsd = new Datagram();
			res_rsd = new Datagram();
			cmd_nam = new Datagram();
			res_nam = new Datagram();
			cmd_usr = new Datagram();
			res_usr = new Datagram();
			cmd_fnm = new Datagram();
			res_fnm = new Datagram();
			cmd_inf = new Datagram();
			res_inf = new Datagram();
			cmd_sts = new Datagram();
			res_sts = new Datagram();
			cmd_ter = new Datagram();
			res_ter = new Datagram();

			// 同期用のコマンドパケット準備
			cmd_ini.SetCmd(Cmd.SeqInit);
			cmd_ini.SetSubcmd(Subcmd.None);
			// Prepare with no argument stamps uid 0, which isCommandError then expects to see
			// echoed in the reply.
			cmd_ini.Prepare();
			cmd_inx.SetCmd(Cmd.SeqInit);
			cmd_inx.SetSubcmd(Subcmd.Expanded);
			cmd_inx.Prepare();


			// キック用のコマンドパケット準備
			cmd_kkd.SetCmd(Cmd.SeqInit);
			cmd_kkd.SetSubcmd(Subcmd.Clr);
			cmd_kkd.Prepare();
			cmd_kkq.SetCmd(Cmd.SeqInit);
			cmd_kkq.SetSubcmd(Subcmd.Get);
			cmd_kkq.Prepare();

			cmd_uid.SetCmd(Cmd.SeqUid);
			cmd_uid.SetSubcmd(Subcmd.None);
			cmd_uid.Prepare();

			cmd_rsd.SetCmd(Cmd.SeqResend);
			cmd_rsd.SetSubcmd(Subcmd.None);
			cmd_rsd.Prepare();

			cmd_nam.SetCmd(Cmd.SeqName);
			cmd_nam.SetSubcmd(Subcmd.None);
			cmd_nam.Prepare();

			cmd_usr.SetCmd(Cmd.SeqName);
			cmd_usr.SetSubcmd(Subcmd.Get);
			cmd_usr.Prepare();

			cmd_fnm.SetCmd(Cmd.SeqName);
			cmd_fnm.SetSubcmd(Subcmd.New);
			cmd_fnm.Prepare();

			cmd_inf.SetCmd(Cmd.SeqInfo);
			cmd_inf.SetSubcmd(Subcmd.None);
			cmd_inf.Prepare();

			cmd_sts.SetCmd(Cmd.SeqStatus);
			cmd_sts.SetSubcmd(Subcmd.None);
			cmd_sts.Prepare();

			cmd_ter.SetCmd(Cmd.SeqTerminate);
			cmd_ter.SetSubcmd(Subcmd.None);
			cmd_ter.Prepare();			
		}
		~Datalink() {
		}

		public void DbgEnable(bool dbg)
		{
			dbg_enabled = dbg;
		}
		
		public void UidEnable(bool ena)
		{
			recovery_enabled = ena;
		}

		/// <summary>
		/// A reply belongs to the request only if it echoes both the command byte and the uid that
		/// were sent.
		/// </summary>
		private bool isCommandError(Datalink.Datagram smsg, Datalink.Datagram rmsg)
		{
			if (smsg.GetCommand() != rmsg.GetCommand()) {
				// ｺﾏﾝﾄﾞｴﾗｰ ｺﾏﾝﾄﾞIDが一致しない
				return true;
			}
			if (smsg.GetUniqueID() != rmsg.GetUniqueID()) {
				// ｺﾏﾝﾄﾞｴﾗｰ UIDが一致しない
				return true;
			}
			return false;
		}

		// thread-safeでないのでコマンド要求はexclusiveにしてくだされ
		private bool Transaction(Datagram smsg, Datagram rmsg)
		{
			// コマンド送信
			if (dbg_enabled) smsg.PrintData("smsg");
			// Sends exactly dlen bytes, so Prepare must have been called after the last Set call.
			Send(smsg.data, smsg.dlen);

			// 応答受信
			// Streamによって得られたデータ数
			rmsg.dlen = Recv(rmsg.data);
			if (dbg_enabled) rmsg.PrintData("rmsg");
			// Frame errors return false so the caller can retry. A command or uid mismatch throws
			// instead and ends the caller's retry loop, releasing its lock.
			if (rmsg.isFrameError()) return false;
			if (isCommandError(smsg, rmsg)) {
				System.NotImplementedException e = new System.NotImplementedException("ｺﾏﾝﾄﾞｴﾗｰ : ｺﾏﾝﾄﾞID又はUIDが一致しない");
				throw e;
			}
			return true;
		}

		// リンク初期化
		public Datalink.LinkResult Initialize()
		{
			// Clears transaction_error_count, then sends cmd_ini up to max_redo times and maps the
			// first recognised response to a LinkResult.
			lock (critical_section)
			{
				transaction_error_count = 0;

				// リトライはexと共通化
				int retry = 0;
				while (retry < max_redo)
				{
					retry += 1;

					// A reply with an intact frame but a response other than OK, NG, FAILED or
					// DENIED uses up an attempt, the same as a frame error.
					if (Transaction(cmd_ini, res_ini))
					{
						// uidリセットはここでは実行しなくていい
						// リンクライブラリ内部でリカバリするときはuidリセットすることになっているため
						if (res_ini.GetResponse() == Response.OK)
						{
							return LinkResult.Success;
						}
						if (res_ini.GetResponse() == Response.NG)
						{
							// 他デバイスが接続しているので回復しない？
							// リカバリまで無効にしちゃいましょう
							recovery_enabled = false;
							// NG also clears recovery_enabled, so later Exchange failures throw at
							// once instead of running recovery.
							return LinkResult.Error;
						}
						if (res_ini.GetResponse() == Response.FAILED)
						{
							// 接続数オーバー
							return LinkResult.Failed;
						}
						if (res_ini.GetResponse() == Response.DENIED)
						{
							// 接続数オーバー
							return LinkResult.Denied;
						}
					}
				}
			}
			// ﾘﾝｸﾞﾊﾞｯﾌｧのﾌﾗｼｭやUIDを同期するために、
			// Deviceクラスではコネクション状態の判定にこのメソッドを使用します。
			// 煩雑な処理はHardware層に依存してしまうことになるが、
			// これらの情報は再接続のたびに回復させなければ致命的な状態になる？ので、
			// Datalinkにしてもこれらの最小同期手順はDevice層にもっていてほしい（やむを得ない）です。
			return LinkResult.Timeout;
		}

		// リンク初期化（機能拡張版）
		public Datalink.LinkResult Initializex()
		{
			// Same sequence as Initialize, but sends the request with Subcmd.Expanded and uses its
			// own reply buffer.
			lock (critical_section)
			{
				transaction_error_count = 0;

				// リトライはexと共通化
				int retry = 0;
				while (retry < max_redo)
				{
					retry += 1;

					if (Transaction(cmd_inx, res_inx))
					{
						// uidリセットはここでは実行しなくていい
						// リンクライブラリ内部でリカバリするときはuidリセットすることになっているため
						if (res_inx.GetResponse() == Response.OK)
						{
							return LinkResult.Success;
						}
						if (res_inx.GetResponse() == Response.NG)
						{
							// 他デバイスが接続しているので回復しない？
							// リカバリまで無効にしちゃいましょう
							recovery_enabled = false;
							return LinkResult.Error;
						}
						if (res_inx.GetResponse() == Response.FAILED)
						{
							// 接続数オーバー
							return LinkResult.Failed;
						}
						if (res_inx.GetResponse() == Response.DENIED)
						{
							// 接続数オーバー
							return LinkResult.Denied;
						}
					}
				}
			}
			// ﾘﾝｸﾞﾊﾞｯﾌｧのﾌﾗｼｭやUIDを同期するために、
			// Deviceクラスではコネクション状態の判定にこのメソッドを使用します。
			// 煩雑な処理はHardware層に依存してしまうことになるが、
			// これらの情報は再接続のたびに回復させなければ致命的な状態になる？ので、
			// Datalinkにしてもこれらの最小同期手順はDevice層にもっていてほしい（やむを得ない）です。
			return LinkResult.Timeout;
		}


			////////////////////////////////////////
			// cmd [0][SEQ-Kick][0][-1]
			// res [0][OK][0][0]

		public Response KickDemand()
		{
			// Returns whatever response the first valid reply carries, and FAILED only when all
			// max_redo attempts fail at the frame level.
			lock (critical_section) {
				int retry = 0;
				while (retry < max_redo) {
					retry++;
					if (Transaction(cmd_kkd, res_kkd)) {
						return res_kkd.GetResponse();
					}
				}
			}
			// リトライ回数終了
			return Response.FAILED;
		}

		// kickquery結果の正当性は呼び出し元にゆだねられます。
		public Response KickQuary(out UInt32 status, out UInt32 request)
		{
			status = 0;
			request = 0;
			lock (critical_section) {
				int retry = 0;
				while (retry < max_redo) {
					retry++;
					// status and request are words 0 and 1 of the reply. Both stay 0 when every
					// attempt fails.
					if (Transaction(cmd_kkq, res_kkq)) {
						status = res_kkq.GetArg(0);
						request = res_kkq.GetArg(1);
						return res_kkq.GetResponse();
					}
				}
			}
			// リトライ回数終了
			return Response.FAILED;
		}

		///////////////////////////////////////////////////////////////////
		// 切断要求 cmd [0][SEQ-Terminate][0][-1]
		//          res [0][OK][0][0] 切断出来ます
		//
		//          res [0][NG][0][0] 切断出来ません（ﾛｯｸ操作中）
		//
		public bool Terminate()
		{
			// Returns true only for OK. NG returns false at once, and any other response is
			// retried up to max_redo attempts in total.
			lock (critical_section )
			{
				int retry = 0;
				while (retry < max_redo)
				{
					retry += 1;

					if (Transaction(cmd_ter, res_ter))
					{
						if (res_ter.GetResponse() == Response.OK) {
							return true;
						} else if (res_ter.GetResponse() == Response.NG) {
							return false;
						}
					}
				}
				// リトライ回数終了
				// 煩雑な処理はHardware層に依存してしまうことになるが...
				
				return false;
			}				
		}

		////////////////////////////////////////
		// cmd [0][SEQ-Name][0][-1]
		// res [0][OK][0][24][0000427e][0000003b][00000032][00000000][00000000][00000000][00000000][00000000]

		// lmpdが無い場合はres[0][NG][0][0]
		// "no device name"

		public bool LmpdName(out string lmpd_name)
		{
			lmpd_name = "";
			lock (critical_section)
			{
				int retry = 0;
				while (retry < max_redo)
				{
					retry += 1;

					if (Transaction(cmd_nam, res_nam))
					{
						if (res_nam.GetResponse() == Response.OK) {
							ASCIIEncoding ascii = new ASCIIEncoding();
							// Word 0 gives the name length, capped at 32 because only 8 words are
							// buffered; the name text starts at word 1.
							int size = (int)res_nam.GetArg(0);
							byte [] byte_array = new byte [32];
							uint [] unit_array = new uint [8];

							if(32 <= size){
								size = 32;
							}
							int idx = 0;
							// Copies one word per 4 bytes, rounding up; for example, a size of 10
							// reads words 1 to 3 and keeps 10 bytes of the string.
							for (int offset = 0; offset < size; offset += 4) {
								unit_array[idx] = res_nam.GetArg (idx + 1);
								idx ++;
							}
							// The words keep the byte order in which BitConverter read them, so
							// the text comes out in packet order.
							Buffer.BlockCopy (unit_array, 0, byte_array, 0, 32);
							lmpd_name = ascii.GetString (byte_array, 0, size);
							return true;
						} else if (res_nam.GetResponse() == Response.NG) {
							return false;
						}
					}
				}
				// リトライ回数終了
				// 煩雑な処理はHardware層に依存してしまうことになるが...
				
				return false;
			}
		}

		////////////////////////////////////////
		// cmd [0][SEQ-Name][1][-1]
		// res [0][OK][0x80000016][0000427e 0000003b 00000032 4a4b4b56 4e4d4110 00000000 00000000 00000000 00000000]
		// -> サポート、情報長０

		// lmpdが無い場合はres[0][NG][0][0]

		public bool LmpdUsername(out int supported, out int dcnt, Byte[] data)
		{
			supported = 0;
			dcnt = 0;
			lock (critical_section)
			{
				int retry = 0;
				while (retry < max_redo)
				{
					retry += 1;

					if (Transaction(cmd_usr, res_usr))
					{
						if (res_usr.GetResponse() == Response.OK) {
							dcnt = (int)res_usr.GetArg(0);
							// Bit 31 of word 0 marks the field as supported. Without it the call
							// still succeeds, with supported 0 and dcnt 0.
							if ((dcnt & 0x80000000) == 0x00000000) {
								dcnt = 0;
								return true;
							}
							supported = 1;
							byte [] byte_array = new byte [256];
							uint [] unit_array = new uint [64];
							// The low 16 bits are the byte count, capped at 256; for example,
							// 0x80000016 gives 22 bytes read from words 1 to 6.
							dcnt = dcnt & 0x0000ffff;

							if (256 <= dcnt)
							{
								dcnt = 256;
							}
							int idx = 0;
							for (int offset = 0; offset < dcnt; offset += 4) {
								unit_array[idx] = res_usr.GetArg (idx + 1);
								idx ++;
							}
							Buffer.BlockCopy (unit_array, 0, byte_array, 0, 256);
							// Only as many bytes as the caller's array holds are copied, and dcnt
							// reports that trimmed count.
							if (dcnt >= data.Length)
								dcnt = data.Length;
							for (int offset = 0; offset < dcnt; offset++){
								data[offset] = byte_array[offset];
							}
							return true;
						} else if (res_usr.GetResponse() == Response.NG) {
							return false;
						}
					}
				}
				// リトライ回数終了
				// 煩雑な処理はHardware層に依存してしまうことになるが...
				
				return false;
			}
		}

		public bool LmpdFilename(out int supported, out int fno, out int dcnt, Byte[] data)
		{
			supported = 0;
			dcnt = 0;
			fno = 0;
			lock (critical_section)
			{
				int retry = 0;
				while (retry < max_redo)
				{
					retry += 1;

					if (Transaction(cmd_fnm, res_fnm))
					{
						if (res_fnm.GetResponse() == Response.OK) {
							dcnt = (int)res_fnm.GetArg(0);
							// This command flags support with bit 30 rather than bit 31.
							if ((dcnt & 0x40000000) == 0x00000000) {
								dcnt = 0;
								return true;
							}
							supported = 1;
							// Word 1 carries fno, so the name bytes start at word 2 instead of
							// word 1.
							fno = (int)res_fnm.GetArg (1);
							byte [] byte_array = new byte [256];
							uint [] unit_array = new uint [64];
							dcnt = dcnt & 0x0000ffff;

							if (256 <= dcnt)
							{
								dcnt = 256;
							}
							int idx = 0;
							for (int offset = 0; offset < dcnt; offset += 4) {
								unit_array[idx] = res_fnm.GetArg (idx + 2);
								idx ++;
							}
							Buffer.BlockCopy (unit_array, 0, byte_array, 0, 256);
							if (dcnt >= data.Length)
								dcnt = data.Length;
							for (int offset = 0; offset < dcnt; offset++){
								data[offset] = byte_array[offset];
							}
							return true;
						} else if (res_fnm.GetResponse() == Response.NG) {
							return false;
						}
					}
				}
				// リトライ回数終了
				// 煩雑な処理はHardware層に依存してしまうことになるが...
				
				return false;
			}
		}

		////////////////////////////////////////
		// cmd [0][SEQ-Information][0][-1]
		// res [0][OK][0x00640001][0x000427e][0x000003b][0x00000000][0x00000032][0][0][0][0][0][0][0]

		// lmpdが無い場合はres [0][NG][0][0]

		public bool LmpdInfo(out uint device_type, out uint main_version, out uint system_type, out uint link_status, out string lmpd_info)
		{
			device_type = 0;
			main_version = 0;
			system_type = 0;
			link_status = 0;
			lmpd_info = "";
			lock (critical_section)
			{
				int retry = 0;
				while (retry < max_redo)
				{
					retry += 1;

					if (Transaction(cmd_inf, res_inf))
					{
						if (res_inf.GetResponse() == Response.OK) {
							ASCIIEncoding ascii = new ASCIIEncoding();
							// Words 0 to 3 are fixed fields, word 4 is the string length, and the
							// string starts at word 5.
							device_type = res_inf.GetArg(0);		// デバイス種別
							main_version = res_inf.GetArg(1);	// メインバージョン
							system_type = res_inf.GetArg(2);	// システム種別
							link_status = res_inf.GetArg(3);	// リンク動作状態
							int size = (int)res_inf.GetArg(4);		// バージョンストリング長
							byte [] byte_array = new byte [32];
							uint [] unit_array = new uint [8];

							if(32 <= size){
								size = 32;
							}
							int idx = 0;
							for (int offset = 0; offset < size; offset += 4) {
								unit_array[idx] = res_inf.GetArg (idx + 5);
								idx ++;
							}
							Buffer.BlockCopy (unit_array, 0, byte_array, 0, 32);
							lmpd_info = ascii.GetString (byte_array, 0, size);
							return true;
						} else if (res_inf.GetResponse() == Response.NG) {
							return false;
						}
					}
				}
				// リトライ回数終了
				// 煩雑な処理はHardware層に依存してしまうことになるが...
				
				return false;
			}
		}

		public bool LmpdInfoEx(out DeviceInfo info)
		{
			info.device_type = 0;
			info.main_version = 0;
			info.system_type = 0;
			info.link_status = 0;
			info.lmpdname = "";

			info.ex_supported = false;
			info.access_0 = 0;
			info.access_1 = 0;
			info.access_2 = 0;
			info.access_3 = 0;

			info.initialized = 0;
			info.fatalcode = 0;
			info.cxlink = 0;

			lock (critical_section)
			{
				int retry = 0;
				while (retry < max_redo)
				{
					retry += 1;

					if (Transaction(cmd_inf, res_inf))
					{
						if (res_inf.GetResponse() == Response.OK)
						{
							ASCIIEncoding ascii = new ASCIIEncoding();
							info.device_type = res_inf.GetArg(0);		// デバイス種別
							info.main_version = res_inf.GetArg(1);	// メインバージョン
							info.system_type = res_inf.GetArg(2);	// システム種別
							info.link_status = res_inf.GetArg(3);	// リンク動作状態
							int size = (int)res_inf.GetArg(4);		// バージョンストリング長
							byte[] byte_array = new byte[32];
							uint[] unit_array = new uint[8];

							// Unlike LmpdInfo, a length of 32 or more makes the whole call return
							// false instead of being capped.
							if (32 <= size)
							{
								return false;
							}
							int idx = 0;
							for (int offset = 0; offset < size; offset += 4)
							{
								unit_array[idx] = res_inf.GetArg(idx + 5);
								idx++;
							}
							Buffer.BlockCopy(unit_array, 0, byte_array, 0, 32);
							info.lmpdname = ascii.GetString(byte_array, 0, size);

							// Compares the upper 16 bits of main_version with 1300 to decide
							// whether the extended words are present after the string.
							if (1300 <= ((info.main_version >> 16) & 0xffff))
							{
								// ドライバにv2機能ありと認めているかどうかの判断はバージョンで判定する
								info.ex_supported = true;
								// The extended words follow the string words, so their indices
								// shift with the string length; for example, size 10 gives idx 3
								// and access_0 at word 8.
								info.access_0 = res_inf.GetArg(5+idx);
								idx++;
								info.access_1 = res_inf.GetArg(5 + idx);
								idx++;
								info.access_2 = res_inf.GetArg(5 + idx);
								idx++;
								info.access_3 = res_inf.GetArg(5 + idx);
								idx++;

								info.initialized = res_inf.GetArg(5 + idx);	// 機器初期化状態
								idx++;
								info.fatalcode = res_inf.GetArg(5 + idx);	// 機器至命的状態ステータスコード
								idx++;
								info.cxlink = res_inf.GetArg(5 + idx);	// 通信リンク確立有無
								idx++;
							}
							return true;
						}
						else if (res_inf.GetResponse() == Response.NG)
						{
							return false;
						}
					}
				}
				// リトライ回数終了
				// 煩雑な処理はHardware層に依存してしまうことになるが...

				return false;
			}
		}

		// ステータス要求
		// パケット構成から、ステータスは最大３２ワードとする
		// 戻り値はステータス数
		////////////////////////////////////////
		// cmd [0][SEQ-Status][0][-1]
		// res [0][OK][...]
		//
		// res [0][NG][0][0]
		public int LmpdStatusx(int[] args)
		{
			lock (critical_section)
			{
				int retry = 0;
				while (retry < max_redo)
				{
					retry += 1;

					if (Transaction(cmd_sts, res_sts))
					{
						if (res_sts.GetResponse() == Response.OK)
						{
							int n;
							// Counts payload words after the header, capped at args.Length; for
							// example, dlen 24 gives 4.
							n = (res_sts.dlen - HEADER_LEN) / 4;
							if (n >= args.Length) n = args.Length;
							// Fills every slot of args from the reply buffer, so slots past n hold
							// bytes that this reply did not carry.
							for (int x = 0; x < args.Length; x++)
							{
								args[x] = (int)res_sts.GetArg(x);
							}
							return n;
						}
						else if (res_sts.GetResponse() == Response.NG)
						{
							return -1;
						}
					}
				}
				// リトライ回数終了
				// 煩雑な処理はHardware層に依存してしまうことになるが...				
				return -1;
			}
		}
		public int LmpdStatus(int[] args)
		{
			lock (critical_section) {
				int retry = 0;
				while (retry < max_redo) {
					retry += 1;

					if (Transaction(cmd_sts, res_sts)) {
						if (res_sts.GetResponse() == Response.OK) {
							// 認識するステータスは最大32ワードとする
							for (int x = 0; x < 32; x++) {
								// args must hold at least 32 entries, and the method returns 32
								// whatever the reply length is.
								args[x] = (int)res_sts.GetArg(x);
							}
							return 32;
						} else if (res_sts.GetResponse() == Response.NG) {
							return -1;
						}
					}
				}
				// リトライ回数終了
				// 煩雑な処理はHardware層に依存してしまうことになるが...				
				return -1;
			}
		}

		// 戻り値 1:ｺﾏﾝﾄﾞ送信ｴﾗｰ 0:ﾎｽﾄ送信ｴﾗｰ -1:ｺﾈｸｼｮﾝﾛｽﾄ、ﾀｲﾑｱｳﾄ
		private int DetermineErrorType() {
			// Asks the controller for the last uid it saw. It returns 1 when that uid matches the
			// current masked uid, 0 when it differs, and -1 when no OK reply arrives in max_redo
			// attempts.
			ushort cmduid_new = 0;

			int retry = 0;

			while( retry < max_redo) {
				if (Transaction(cmd_uid, res_uid)) {
					if (res_uid.GetResponse() == Response.OK) {
						cmduid_new = (ushort)res_uid.GetArg(0);
						// A match means the controller already holds this request's uid, so
						// Exchange fetches the stored reply instead of sending the request again.
						if ((uid | uid_mask) == cmduid_new) {
							// ﾘｶﾊﾞﾘｴﾗｰ：ｺﾏﾝﾄﾞ送信ｴﾗｰ
							return 1;
						} else {
							// ﾘｶﾊﾞﾘｴﾗｰ：ﾎｽﾄ送信ｴﾗｰ
							return 0;
						}
					}
				}
				// A frame error or a non-OK response both use up an attempt here.
				retry += 1;
			}
			// ﾘｶﾊﾞﾘｴﾗｰ：ｺﾈｸｼｮﾝﾛｽﾄ、ﾀｲﾑｱｳﾄ
			return -1;
		}

		private bool RecoverResponse(Datagram smsg, Datagram rmsg) {
			int retry = 0;

			while (retry < max_redo) {
				if (Transaction(cmd_rsd, res_rsd)) {
					if (res_rsd.GetResponse() == Response.OK) {
						// 前回の応答情報ヘッダーを取り除いて受信関数へ返す
						// 受信用バッファに戻す幸い先に前回応答が来てるので送信にも影響なし
						rmsg.dlen = res_rsd.dlen - HEADER_LEN;
						// The resend reply wraps the earlier reply after its own header, so
						// dropping that header leaves a complete packet that is checked again
						// below.
						System.Array.Copy(res_rsd.data, HEADER_LEN, rmsg.data, 0, rmsg.dlen);

						// 前回応答が達成されているとは限らない
						if (rmsg.isFrameError()) return false;
						// 前回応答が同一処理によるものでない場合も
						if (isCommandError(smsg, rmsg)) return false;

						return true;
					}
				}
				retry += 1;
			}
			return false;
		}



		// 送受信に失敗したらエラー種別を判別してリカバリを行う
		// リカバリに失敗したら例外を励起する
		protected void Exchange(Datagram smsg, Datagram rmsg)
		{
			// Exchange is the retrying path for application commands, run under the same lock as
			// the fixed commands so packets never interleave.
			lock (critical_section)
			{
				int retry = 0;
				int lerr = 0;
				bool done = false;

				// リカバリが無効ならエラー処理のために例外へ
				System.Action<string> exceptional = delegate(string err) {
					// Every recovery failure is raised through this delegate as a
					// NotImplementedException carrying the reason, and the lock is released as it
					// leaves.
					System.NotImplementedException e = new System.NotImplementedException(err);
					throw e;
				} ;

				do
				{
					// マスキング patch
					smsg.Prepare((ushort)(uid | uid_mask));

					// The request is stamped again on every attempt so its header carries the
					// current masked uid and a fresh checksum.
					if (Transaction(smsg, rmsg))
					{
						// 正常系
						done = true;
						break;
					}

					// フレームエラー
					// バッファフラッシュ
					BufferClear();

					// データ受信失敗の記録はこの辺で
					transaction_error_count += 1;

					// When recovery is disabled, the first failed attempt throws without asking
					// the controller anything.
					if (!recovery_enabled) {
						exceptional("ﾘｶﾊﾞﾘｴﾗｰ：ﾘｶﾊﾞﾘ無効");
					}

					// A result of 0 loops back to resend the request. The do-while allows up to
					// max_redo + 1 sends in all, for example 4 when max_redo is 3.
					lerr = DetermineErrorType();
					if( lerr < 0) {
						exceptional("ﾘｶﾊﾞﾘｴﾗｰ：ｺﾈｸｼｮﾝﾛｽﾄ、ﾀｲﾑｱｳﾄ");
					}
					// A result of 1 stops resending, because sending the same uid again could make
					// the controller run the command twice.
					if (lerr != 0) {
						// ﾘｶﾊﾞﾘｴﾗｰ：ｺﾏﾝﾄﾞ送信ｴﾗｰ
						break;
					}
					// ﾘｶﾊﾞﾘｴﾗｰ：ﾎｽﾄ送信ｴﾗｰ ならリトライ
				} while (retry++ < max_redo);

				// After the loop, done is false either when resends ran out (lerr 0) or when the
				// stored reply is needed (lerr 1).
				if (!done)
				{
					// Every resend reached the controller-side check but none returned a valid
					// reply.
					if (lerr == 0) {
						// リトライしたが矢張り失敗した。
						exceptional("ﾘｶﾊﾞﾘｴﾗｰ：ﾎｽﾄ送信ｴﾗｰ");
					}
					// コントローラ側の前回応答を再送してもらう
					if (lerr > 0 && !RecoverResponse(smsg, rmsg)) {
						// Hardware Error
						exceptional("ﾘｶﾊﾞﾘｴﾗｰ：ｺﾝﾄﾛｰﾗ送信ｴﾗｰ");
					}
				}

				// The uid advances only when Exchange returns normally, so the next request gets a
				// new ID that DetermineErrorType can tell apart.
				uid += 1;
				if (uid >= uid_mask) uid = 0;
			}
		}
	};
}
