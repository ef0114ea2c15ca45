namespace VeltaLor
{
	public partial class Datalink
	{
		// コマンド関係の定義
		public enum Cmd:byte
		{
			// CONDUCTOR
			FileLoad			= 0,
			/// <summary>
			/// Values go in header byte 0 and must fit 0 to 255; an entry without a value is one
			/// more than the previous, and unnamed numbers such as 4 to 6 still cast to Cmd.
			/// </summary>
			FileInfo,	//1
			FileSaveStart,	//2
			FileSaveEnd,	//3

			// default Conductor
			FileSelect = 7,
			RootUpdate,	// 8
			RootParallel,	// 9
			RootSerialData,	// 10
			RootSerialOffset,	//11
			RootAltpFile,	//12
			RootAltpRead,	// 13
			RootAltpWrite,	//14
			RootAltpRequest,	//15
			TestResult,	//16
			TestIpgUart,	//17
			TestWdAdjust,	//18

			// user interrupts
			TestStart,	//19
			TestCancel,	//20
			TestStatus,	//21

			// SPOST組込
			TestFileWrite,	//22
			TestFileLoad,	//23

			// kadoStart
			KadoStart,	//24
			KadoStop,	//25
			KadoTrig,	//26
			KadoFilesel,	//27
			KadoRestart,	//28
			KadoStatus,	//29
			KadoReady,	//30
			KadoSuspend,	//31

			//アライメントコマンド
			GuideStart,		//32
			GuideInfo,		//33
			GuidePointer,	//34
			/// <summary>
			/// 35 is skipped; GuideStop follows as 37, and 38 and 39 are unnamed.
			/// </summary>
			GuideStatus = 36,
			GuideStop,		//37
			CheckStart		= 40,
			CheckStop,	//41
			CheckStatus, //42
			CheckSimulStart, //43
			CheckSimulStop, //44
			CheckSimulStatus, //45
			CheckSimulOutput, //46
			CheckZctrl,	//47

			// Laser
			LaserStart=48,
			LaserStop=49,
			LaserStatus=50,
			LaserTickle=51,
			LaserApply=52,
			LaserTestBegin=53,
			LaserTestEnd=54,
			LaserTestStep=55,

			// pmealigncmd
			PmeaNeverUse=48,
			PmeaStartStop=49,
			PmeaStatus=50,
			PmeaResult=51,
			PmeaParam=52,

			// spotmode
			SpotStart=56,
			SpotStop=57,
			SpotStatus=58,
			SpotParam=59,
			SpotMode=60,
			SpotPower=61,
			SpotPulse=62,
			SpotTimeout=63,

			TmeaStart=64,
			TmeaResult=65,
			TmeaStatus=66,
			TmeaCancel=67,
			TmeaAmtStart=68,
			TmeaAmtResult=69,

			// SPOST組込
			TmeaFileWrite = 70,
			TmeaFileLoad, //71

			// FMOD
			FmodLss	= 72,		//FMOD_LSS_CMD 72
			FmodLse,	//FMOD_LSE_CMD 73
			FmodParam,	//FMOD_PARAM_CMD 74
			FmodShare,	//FMOD_SHARE_CMD 75
			FmodFms,	//FMOD_FMS_CMD 76
			/// <summary>
			/// 77 and 78 are unnamed.
			/// </summary>
			FmodSave = 79,

			// LERLOG
			CountClear = 80,
			CountEnable,	//CLOG_ENABLE_CMD 81
			CountValue,	//CLOG_VALUE_CMD  82
			CountSave,	//CLOG_SAVE_CMD   83
			CountUsed,	//CLOG_USED_CMD   84
			CountList,	//CLOG_LIST_CMD   85
			CountEnlist,	//CLOG_ENLIST_CMD 86

			// 保護状態フラグ
			FlagBackup = 88,	//87は予約対応
			FlagRestore,	//89
			FlagLockpass,	//90
			FlagDbgInterlock,//91
			FlagDbglogSnap,//92
			FlagDbglogPage,//93
			FlagDbglogClear,//94
			FlagDswStatus,	//95

			// ログフォーマット（パスワード組込）
			LogErrorSnap = 96,	//LOGERR_SNAP_CMD  96
			LogErrorPage,
			LogErrorClear,
			LogErrorBlob,
			LogTermSnap,	//100
			LogTermPage,	//101
			LogTermClear,	//102
			LogExpansion,	//103

			//ダミー
			MtrxInfo = 104,	//MTRX_INFO_CMD
			MtrxReset,	//MTRX_RESET_CMD
			MtrxEncoder,	//MTRX_ENCODER_CMD
			MtrxAutoReset,	//MTRX_AUTORESET_CMD
			MtrxRemoteSup,	//MTRX_REMOTESUPP_CMD
			MtrxEncoderGen,	//MTRX_ENCODERGEN_CMD
			MtrxAnalog,	//110
			MtrxAnybus,	//111

			// sudo
			SudoMsn = 112,		// sudo mode status notify
			SudoFormat,			// sudo config format
			SudoConfigData,		// sudo config block read/write
            SudoConfigArray,    // sudo config byte array read/write
            SudoSettingApply,	// sudo setting apply
			SudoPowerApply,		// sudo power limit status notify select
			SudoModelApply,		// sudo model option re-configuration
			SudoConfigErase,	// sudo config sectorerase

			// fpga 
			FpgaBusy = 120,		//FPGA_BUSY_CMD = 0x78,	// fpga busy confirm
			FpgaRead,			//FPGA_READ_CMD = 0x79,	// fpga memory read
			FpgaErase,			//FPGA_ERASE_CMD = 0x7a,	// fpga sector erase
			FpgaWrite,			//FPGA_WRITE_CMD = 0x7b,	// fpga memory write
			FpgaProtect,		//FPGA_PROTECT_CMD = 0x7c,	// fpga protection
			FpgaStatus,			//FPGA_STATUS_CMD = 0x7d,	// fpga status (@0.4.3.x)
			FpgaRawStatus,		//FPGA_RAW_STATUS_CMD = 0x7e,	// fpga raw status (@0.4.4.x)
			/// <summary>
			/// Shares 0x7e with FpgaRawStatus; FpgaLase then continues at 0x7f.
			/// </summary>
			FpgaHead = 0x7e,	//FPGA_HEAD_CMD = 0x7e,	// fpga laser open-close (@0.5.2.x)
			FpgaLase,			//FPGA_LASE_CMD = 0x7f,	// fpga laser mode management

			// Communication
			CommSystem	= 128,		//COMM_SYSTEM_CMD 0x80
			CommReset,	//COMM_RESET_CMD 0x81
			CommDump,	//COMM_DUMP_CMD 0x82
			CommEcho,	//COMM_ECHO_CMD 0x83
			CommVersion,	//COMM_VERSION_CMD 0x84
			CommRead,	//COMM_READ_CMD 0x85
			CommVerlog,	//COMM_VERLOG_CMD 0x86
			CommNavi,	//COMM_NAVI_CMD 0x87

			// time
			TimeSystem = 0x88,	//TIME_SYSTEM_CMD = 0x88,	// system timer status notification
			TimeReset,			//TIME_RESET_CMD = 0x89,	// system timer reset
			/// <summary>
			/// 0x8a is skipped, and 0x8f after TimeSimHeni is unnamed.
			/// </summary>
			TimeStatus			=0x8b,	//TIME_STATUS_CMD = 0x8b,	// system timer status report
			TimeChartEnable,	//TIME_CHART_ENABLE_CMD = 0x8c,	// fpga interrupt interval measurement
			TimeChartData,		//TIME_CHART_DATA_CMD = 0x8d,	// same as above
			TimeSimHeni,		//TIME_SIMHENI_CMD = 0x8e,	// same as below

			CtrlAbort = 0x90,	//CTRL_ABORT_CMD = 0x90,	// command safe mutex
			CtrlReiki,			//CTRL_REIKI_CMD = 0x91,	// load initial (all devicess)
			CtrlRemote,			//CTRL_REMOTE_CMD = 0x92,	// external control select
			CtrlAlarmReset,		//CTRL_ALARMRESET_CMD = 0x93,	// external control alarm release
			CtrlKado,			//CTRL_KADO_CMD = 0x94,	// kado synchronize status output
			CtrlTrig,			//CTRL_TRIG_CMD = 0x95,	// head trig
			CtrlLase,			//CTRL_LASE_CMD = 0x96,	// immediate laser
			CtrlStop,			//CTRL_STOP_CMD = 0x97,	// immediate laser

			// virtio
			VirtFileSave = 0x98,	//VIRT_FILESAVE_CMD = 0x98,	// save blob to the storage with no name
			VirtFileRead,			//VIRT_FILEREAD_CMD = 0x99,	// read blob stored to the storage with no name
			VirtFileWrite,			//VIRT_FILEWRITE_CMD = 0x9a,	// save blob to the storage with id
			VirtFileLoad,			//VIRT_FILELOAD_CMD = 0x9b,	// read blob stored to the storage with id
			VirtTermOut,			//VIRT_TERMOUT_CMD = 0x9c,	// send data to the virtual term
			VirtIoOut,				//VIRT_IOOUT_CMD = 0x9d,	// very simple data directional control
			VirtTermIn,				//VIRT_TERMIN_CMD = 0x9e,	// receive data to the virtual term
			VirtIoIn,				//VIRT_IOIN_CMD = 0x9f,	// very simple data directional control

			// mcu
			McuSystem = 0xa0,	//MCU_SYSTEM_CMD = 0xa0,	// system status notification
			McuEcho,			//MCU_ECHO_CMD = 0xa1,	// echo request
			McuVersion,			//MCU_VERSION_CMD = 0xa2,	// version query
			McuFlashBusy,		//MCU_FLASHBUSY_CMD = 0xa3,	// nv-mem status
			McuFlashWrite,		//MCU_FLASHWRITE_CMD = 0xa4,	// nv-mem write
			McuFlashRead,		//MCU_FLASHREAD_CMD = 0xa5,	// nv-mem read
			McuFlashErase,		//MCU_FLASHERASE_CMD = 0xa6,	// nv-mem erase
			McuFlashProtect,	//MCU_FLASHPROTECT_CMD = 0xa7,	// nv-mem protect

            // bios reconf
            BiosSystem	= 0xb0,	//BIOS_SYSTEM_CMD = 0xb0,	// system status notification
			BiosReset,			//BIOS_RESET_CMD = 0xb1,	// system reset
			BiosDump,			//BIOS_DUMP_CMD = 0xb2,	// system dump
			BiosEcho,			//BIOS_ECHO_CMD = 0xb3,	// echo request
			BiosVersion,		//BIOS_VERSION_CMD = 0xb4,	// version query
			BiosProgram,		//BIOS_PROGRAM_CMD = 0xb5,	// prog request
			BiosDecode,			//BIOS_DECODE_CMD = 0xb6,	// dump-Z80-code
			BiosExecute,		//BIOS_EXECUTE_CMD = 0xb7,	// jump-to-address

			// mark parameter processor
			MarkSystem = 0xb8,	//MARK_SYSTEM_CMD = 0xb8,	// system status notification
			MarkReset,			//MARK_RESET_CMD = 0xb9,	// system reset
			MarkDump,			//MARK_DUMP_CMD = 0xba,	// system dump
			MarkEcho,			//MARK_ECHO_CMD = 0xbb,	// echo request
			MarkVersion,		//MARK_VERSION_CMD = 0xbc,	// version query
			MarkTransfer,		//MARK_TRANSFER_CMD = 0xbd,	// load x86 code
			MarkVerify,			//MARK_VERIFY_CMD = 0xbe,	// crc computation
			MarkExecute,		//MARK_EXECUTE_CMD = 0xbf,	// execute blob

			// file system
			FsysSystem = 0xc0,	//FSYS_SYSTEM_CMD = 0xc0,	// system status notification
			FsysReset,			//FSYS_RESET_CMD = 0xc1,	// system reset
			FsysDump,			//FSYS_DUMP_CMD = 0xc2,	// system dump
			FsysEcho,			//FSYS_ECHO_CMD = 0xc3,	// echo request
			FsysVersion,		//FSYS_VERSION_CMD = 0xc4,	// version query
			FsysRead,			//FSYS_READ_CMD = 0xc5,	// read raw block
			FsysWrite,			//FSYS_WRITE_CMD = 0xc6,	// write raw block
			FsysFormat,			//FSYS_FORMAT_CMD = 0xc7,	// format
			FsysEnhance,		//FSYS_ENHANCE_CMD = 0xc8,	// enhance-capable
			FsysExtCsd,			//FSYS_EXTCSD_CMD = 0xc9,	// view emmc mem-map

            // onmem file system
			LmfsDrive = 0xd0,	//LMFS_DRIVE_CMD = 0xd0,	// emmc drive formating
			LmfsList,			//LMFS_LIST_CMD = 0xd1,	// emmc display current filesystem
			LmfsTest,			//LMFS_TEST_CMD = 0xd2,	// emmc stability test(lmfs)
			LmfsFile,			//LMFS_FILE_CMD = 0xd3,	// emmc STDIO_EMU_CMD
			LmfsInfo,			//LMFS_INFO_CMD = 0xd4,	// emmc STDIO_EMU_CMD
			LmfsTouch,			//LMFS_TOUCH_CMD = 0xd5,	// emmc STDIO_EMU_CMD
			LmfsAlter,			//LMFS_ALTER_CMD = 0xd6,	// emmc STDIO_EMU_CMD
			LmfsRemove,			//LMFS_REMOVE_CMD = 0xd7,	// emmc STDIO_EMU_CMD
			LmfsWrite,			//LMFS_WRITE_CMD = 0xd8,	// emmc STDIO_EMU_CMD
			LmfsDelete,			//LMFS_DELETE_CMD = 0xd9,
			LmfsRead,			//LMFS_READ_CMD = 0xda,
			LmfsFix,			//LMFS_FIX_CMD = 0xdb,
			/// <summary>
			/// 0xdc to 0xde are unnamed.
			/// </summary>
			LmfsMove = 0xdf,	//LMFS_MOVE_CMD = 0xdf,

			// execution
			ExecShutter = 0xe0,	//EXEC_SHUTTER_CMD = 0xe0,	// shutter timing control
			ExecPrepare,	//EXEC_PREPARE_CMD = 0xe1,	// reset handmade biniary notification
			ExecSimulate,	//EXEC_SIMULATE_CMD = 0xe2,	// emulator-dependent operation
			ExecStatus,		//EXEC_STATUS_CMD = 0xe3,	// biniary execution status request
			ExecResult,		//EXEC_RESULT_CMD = 0xe4,	// binary execution result request
			ExecEFormat,	//EXEC_EFORMAT_CMD = 0xe5,	// erase and format emmc
			ExecHeadexp,	//EXEC_HEADEXP_CMD = 0xe6,	// head exposure
			/// <summary>
			/// Reuses 0xe6 from ExecHeadexp, so counting restarts there: ExecFinder is 0xe7.
			/// </summary>
			ExecDebug = 0xe6,		//EXEC_DEBUG_CMD = 0xe6,
			ExecFinder,		//EXEC_FINDER_CMD = 0xe7,	// finder exposure
			/// <summary>
			/// Shares 0xe7 with ExecFinder; ExecHeniSens continues at 0xe8.
			/// </summary>
			ExecLight = 0xe7,		//EXEC_LIGHT_CMD = 0xe7,
			ExecHeniSens,	//EXEC_HENISENS_CMD = 0xe8,	// henisens  
			ExecClient,		//EXEC_CLIENT_CMD = 0xe9,	// reset client state status
			ExecUpdate,		//EXEC_UPDATE_CMD = 0xea,	// ステムユニタイミング更新指示
			ExecImg,		//EXEC_IMG_CMD = 0xeb,
			
			// normal temrination
			SeqInit		= 0xf0,
			/// <summary>
			/// 0xf0 to 0xf7 are the link handshake commands; the Datalink constructor prepares all
			/// of them except SeqAlive.
			/// </summary>
			SeqUid,	//0xf1
			SeqResend,	//0xf2
			SeqAlive,	//0xf3
			SeqName,	//0xf4
			SeqInfo,	//0xf5
			SeqStatus,	//0xf6
			SeqTerminate,	//0xf7

			// Unknown message
			FrameError = 0xfe,
			/// <summary>
			/// FrameError in a reply fails isTxFrameError; Unknown is the first byte of every new
			/// Datagram.
			/// </summary>
			Unknown = 0xff,
		};

		// サブコマンド定義
		public enum Subcmd:byte
		{
			/// <summary>
			/// None is 0x7f, not 0, because 0 is Set; it lies above the highest value here, 0x76.
			/// </summary>
			None	= 0x7f,
				
			/// <summary>
			/// Set to Stop run 0x00 to 0x05; Lock and Status are 0x08 and 0x09.
			/// </summary>
			Set		= 0x00,
			Get,		
			New,		
			Clr,		
			Start,		
			Stop,		
			Lock	= 0x08,
			Status,
			Open	= 0x10,
			Data,
			Close,		
			Kado	= 0x20,
			Transfer = 0x30,
			Transend,	
			Touch,		//0x32

			/// <summary>
			/// Initializex sends SeqInit with Expanded; ExSet to KeyErase follow as 0x41 to 0x46.
			/// </summary>
			Expanded = 0x40,
			ExSet,
			ExGet,
			KeySet,
			KeyGet,
			KeyCheck,
			KeyErase,

			LerlogSnap = 0x50,
			LerlogBlob,
			LerlogInfo,
			LaslogBlob,

			PmealogSnap = 0x54,		//0x54
			PmealogClear,	//0x55
			PmealogBlob,	//0x56

			FllogSnap = 0x57,
			FllogClear = 0x58,
			FllogBlob = 0x59,
			FllogFlashErase = 0x5a,
			FllogFlashProtect = 0x5b,	//0x5b
			FllogFlashStatus = 0x5c,	//0x5c

			ShutlogClear = 0x5d,	//0x5d
			Shut1logSnap = 0x5e,	//0x5e
			Shut1logBlob = 0x5f,	//0x5f
			Shut2logSnap = 0x60,	//0x60
			Shut2logBlob = 0x61,	//0x61

			SsumlogClear = 0x62,	//0x62
			Ssum1logSnap = 0x63,	//0x63
			Ssum1logBlob = 0x64,	//0x64
			Ssum2logSnap = 0x65,	//0x65
			Ssum2logBlob = 0x66,	//0x66

			CmblogSnap = 0x67,   //0x67
			CmblogClear = 0x68,  //0x68
			CmblogBlob = 0x69,   //0x69
			CmblogTest = 0x6a,   //0x6a

			PcorlogSnap = 0x6b,	//0x6b
			PcorlogClear = 0x6c,	//0x6c
			PcorlogBlob = 0x6d,	//0x6d
			PmealogPage = 0x6e,	//0x6e
			PcorlogPage = 0x6f,	//0x6f
			PmeaPcorlogTest = 0x70,	//0x70
			BroadcastSend = 0x71,	//BROADCAST_SEND_SUBCMD  0x71
			BroadcastCount = 0x72,	//BROADCAST_COUNT_SUBCMD 0x72
			BroadcastData = 0x73,	//BROADCAST_DATA_SUBCMD  0x73

			MentlogSnap = 0x74,		// 0x74

			/// <summary>
			/// Continues from MentlogSnap: 0x75, then MentlogBlob 0x76.
			/// </summary>
			MentlogClear,		// 0x75
			MentlogBlob,		// 0x76

		};

		public enum LinkResult:uint
		{
			/// <summary>
			/// Initialize maps OK, NG, FAILED and DENIED to Success, Error, Failed and Denied;
			/// Timeout means every attempt failed or gave another response.
			/// </summary>
			Success,
            Error,
			Failed,
			Denied,
			Timeout,
			/// <summary>
			/// Names the callers use: OK and NoError are Success, COMMAND_DATALINK_ERROR is Error,
			/// and InvalidState, which Initialize never returns, stands for no result yet.
			/// </summary>
			OK = Success,
			NoError = Success,
			COMMAND_DATALINK_ERROR = Error,
			InvalidState = 5,
		};

		public enum LineMonitorType:uint
		{
			LineMonitorTypeSerial = 0,
			LineMonitorTypeEthernet = 1,
		}
		
		public enum HardwareGeneration : uint
		{
			/// <summary>
			/// Zero is Invalid, so a zeroed value never reads as a named generation.
			/// </summary>
			Invalid = 0,
			S25FL064L = 1,
		}

		public enum FirmType : uint
		{
			/// <summary>
			/// Starts at 1; 0 has no name.
			/// </summary>
			FirmTypeCtrl = 1,
			FirmTypeCons = 2,
			FirmTypeZVHeadFpga = 3,
			FirmTypeZVHeadFirm = 4,
			FirmTypeZVLaseFpga = 5,
			FirmTypeZVLaseFirm = 6,
			FirmTypeRHHeadFpga = 7,
			FirmTypeRHHeadFirm = 8,
		}

		public enum MetricType : uint
		{
			MetricTypeNone = 0, 

			MetricTypeMainPowerTime = 1,
			MetricTypeHeadReikiTime = 2,
			MetricTypeHeadLaserTime = 3,
			MetricTypeHeadShutterCount = 4,
			MetricTypeMainPowerCount = 5,
			MetricTypeHeadTestCount = 6,
			MetricTypeHeadTrigCount = 7,
			MetricTypeHeadGshtCount = 8,

			/// <summary>
			/// 9 and 10 are unnamed, as are 15 and 16 below.
			/// </summary>
			MetricTypeHeadFan0Time = 11,
			MetricTypeHeadFan1Time = 12,
			MetricTypeMainFan0Time = 13,
			MetricTypeMainFan1Time = 14,

			MetricTypeIntercnt = 17,
			MetricTypeInterall = 18,
			/// <summary>
			/// Shares 19 with MetricTypeAirFilter; both names compare equal, and Enum.ToString may
			/// print either.
			/// </summary>
			MetricTypeUserShutterCount = 19,
			MetricTypeAirFilter = 19, // これは型名と鯖上書式でテレコになっている
			MetricTypeProtectionGlass = 20,

			/// <summary>High part of the head mark count.</summary>
			HeadMarkCountH = 21,

			/// <summary>Low part of the head mark count.</summary>
			HeadMarkCountL = 22,
		}
	};
}
