/*
 * Converts a legacy backup folder, which holds a BACKUP subfolder with SYSTEM.INI, COMMON.CLM,
 * font and logo files and the paired NL1/NL2 archives, into an ArchivedFileLocalData package for a
 * target machine. Create picks the machine parameter table, the three converters and the
 * compatible mode that match the folder kind, and the static helpers read names from the folder's
 * INI files without building a reader. ReadArchiveData converts the environment first, then the
 * CLM data, fonts, logos and finally each marking file, all sharing one FileConversionContext. The
 * context carries the target environment, the root file and the per-step InputData from one step
 * to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LmCore.Conversion.Nlm;
using LmCore.Conversion.Utilities;
using LmCore.Exceptions;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Packaging;
using LmCore.Session;
using LmCore.Utility;
using LmVect.LogoConv;

namespace LmCore.Conversion
{
    internal class CompatibleBackupFileReader
    {
        /// <summary>
        /// File and folder names are resolved relative to the backup folder; all of them except
        /// BKUP.INI sit inside the BACKUP subfolder.
        /// </summary>
        private const string BKUP_INI_FILE_NAME = "BKUP.INI";
        private const string BKUP_DIRECTORY_NAME = "BACKUP";
        private const string SYSTEM_INI_FILE_NAME = "SYSTEM.INI";
        private const string NL1_ALL_FILE_NAME = "NL1_ALL.ZLB";
        private const string NL2_ALL_FILE_NAME = "NL2_ALL.ZLB";
        private const string COMMON_CLM_FILE_NAME = "COMMON.CLM";
        private const string WINLMK_INI_FILE_NAME = "WinLmk.INI";

        /// <summary>
        /// Source-side lookups and converters chosen by Create for the detected backup kind; each
        /// instance is bound to one kind for its whole life.
        /// </summary>
        private readonly CompatibleMachineParameters _machineInfoList = null;
        private readonly CompatibleMarkingFileConverter _fileConverter = null;
        private readonly ClmFileConverter _clmFileConverter = null;
        private readonly SysIniFileConverter _sysIniFileConverter = null;
        /// <summary>
        /// The initializer value is always replaced by the constructor; the mode is later written
        /// into the target environment and decides whether the laser type mapping in
        /// ConvertSysIniFile runs.
        /// </summary>
        private readonly PlatformCompatibleMode _compatibleMode = PlatformCompatibleMode.Lp400Compat;

        /// <summary>
        /// Private so that instances come only from Create, which guarantees that the parameter
        /// table, converters and mode belong to the same backup kind; the constructor rejects null
        /// for all four reference arguments.
        /// </summary>
        private CompatibleBackupFileReader(CompatibleMachineParameters machineInfoList, CompatibleMarkingFileConverter fileConverter, 
            ClmFileConverter clmFileConverter, SysIniFileConverter sysIniFileConverter, PlatformCompatibleMode compatibleMode)
        {
            ThrowIf.Null(machineInfoList, "machineInfoList");
            ThrowIf.Null(fileConverter, "fileConverter");
            ThrowIf.Null(clmFileConverter, "clmFileConverter");
			ThrowIf.Null(sysIniFileConverter, "sysIniFileConverter");

            this._machineInfoList = machineInfoList;
            this._fileConverter = fileConverter;
            this._clmFileConverter = clmFileConverter;
			this._sysIniFileConverter = sysIniFileConverter;
			this._compatibleMode = compatibleMode;
        }

        /// <summary>
        /// Classifies the path through ConversionUtil and returns a reader wired to the singleton
        /// converters of that kind; any other classification, including a path that is not a
        /// recognised backup directory, throws NotSupportedException carrying the path.
        /// </summary>
        internal static CompatibleBackupFileReader Create(string path)
        {
            NaviFileType fileType = ConversionUtil.GetInstance().ConvertToFileType(path);

            switch (fileType)
            {
                case NaviFileType.SolsaviaBkupDirectory:
                    LmdauMachineParameters nlmMachineInfoList = LmdauMachineParameters.GetInstance();
                    NlmFileConverter nlmFileConverter = NlmFileConverter.GetInstance();
                    LmdauClmFileConverter lmdauClmFileConverter = LmdauClmFileConverter.GetInstance();
                    LmdauSysIniFileConverter lmdauSysIniFileConverter = LmdauSysIniFileConverter.GetInstance();
					// Each backup kind pairs with its own compatible mode; this one is written to
					// MarkerActionSetting.PlatformCompatibleMode during SYSTEM.INI conversion.
					PlatformCompatibleMode nlmCompatibleMode = PlatformCompatibleMode.Lp400Compat;
                    return new CompatibleBackupFileReader(nlmMachineInfoList, nlmFileConverter, lmdauClmFileConverter, lmdauSysIniFileConverter, nlmCompatibleMode);

                case NaviFileType.SolsaviaBackupDirectory:
                    Zlm.LmuMachineParameters zlmMachineInfoList = Zlm.LmuMachineParameters.GetInstance();
                    Zlm.ZlmFileConverter zlmFileConverter = Zlm.ZlmFileConverter.GetInstance();
                    Zlm.LmuClmFileConverter lmuClmFileConverter = Zlm.LmuClmFileConverter.GetInstance();
                    Zlm.LmuSysIniFileConverter lmuSysIniFileConverter = Zlm.LmuSysIniFileConverter.GetInstance();
					// With this mode, ConvertSysIniFile additionally maps the source laser type
					// name to a PlatformCompatibleTargetMSZ value.
					PlatformCompatibleMode zlmCompatibleMode = PlatformCompatibleMode.LpMSZCompat;
                    return new CompatibleBackupFileReader(zlmMachineInfoList, zlmFileConverter, lmuClmFileConverter, lmuSysIniFileConverter, zlmCompatibleMode);

                default:
                    throw new NotSupportedException("対応していないディレクトリです。: " + path);
            }
        }

        /// <summary>
        /// 指定されたパスがディレクトリバックアップ形式であるかどうかを判定します。
        /// </summary>
        internal static bool IsValidFileComposition(string path)
        {
            DirectoryInfo pathInfo = new DirectoryInfo(path);
            if (pathInfo.Exists == false)
            {
                return false;
            }

            // Only the presence of the BACKUP subfolder is checked here; the INI and ZLB files
            // inside it are not tested, so later reads may still find them missing or empty.
            DirectoryInfo backupDir = new DirectoryInfo(Path.Combine(path, BKUP_DIRECTORY_NAME));
            if (backupDir.Exists == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// バックアップのフォルダ名を返します。
        /// </summary>
        /// <param name="path">バックアップフォルダ</param>
        internal static string GetBackupName(string path)
        {
            ThrowIf.DirectoryNotFound(path, "path");
            // BKUP.INI lives in the backup folder itself, not in the BACKUP subfolder like the
            // other files read here.
            string filePath = Path.Combine(path, BKUP_INI_FILE_NAME);
            string section = "BackUp";
            string key = "Name";
            IniFileData data = IniFileReaderEx.ReadValue(filePath, section, key);
            // The lookup is given string.Empty as its default, so an absent section or key yields
            // an empty name.
            string name = data.GetString(section, key, string.Empty);
            return name ?? new DirectoryInfo(path).Name ?? string.Empty;
        }

        /// <summary>
        /// BACKUP/WINLMK.INIからモデル名を取得します。
        /// </summary>
        /// <param name="path">バックアップフォルダ</param>
        internal static string GetModelName(string path)
        {
            ThrowIf.DirectoryNotFound(path, "path");
            // The model name and serial number both come from the System section of the same
            // WinLmk.INI file in the BACKUP subfolder.
            string filePath = Path.Combine(path, BKUP_DIRECTORY_NAME, WINLMK_INI_FILE_NAME);
            string section = "System";
            string key = "ModelName";
            IniFileData data = IniFileReaderEx.ReadValue(filePath, section, key);
            // An absent ModelName key falls back to string.Empty through the default passed to
            // GetString.
            string name = data.GetString(section, key, string.Empty);
            return name ?? string.Empty;
        }

        /// <summary>
        /// BACKUP/WINLMK.INIからシリアルナンバーを取得します。
        /// </summary>
        /// <param name="path">バックアップフォルダ</param>
        internal static string GetSerialNumber(string path)
        {
            ThrowIf.DirectoryNotFound(path, "path");
            string filePath = Path.Combine(path, BKUP_DIRECTORY_NAME, WINLMK_INI_FILE_NAME);
            string section = "System";
            string key = "SerialNo";
            IniFileData data = IniFileReaderEx.ReadValue(filePath, section, key);
            // An absent SerialNo key yields string.Empty, the same way as the model name.
            string name = data.GetString(section, key, string.Empty);
            return name ?? string.Empty;
        }

        /// <summary>
        /// The target machine parameters are made current through MachineParameterContext for the
        /// whole conversion, and that scope is left on return or on any exception. A null result
        /// from the inner read is turned into a fatal LaserMarkerException with code E2501.
        /// </summary>
        internal ArchivedFileLocalData ReadArchiveData(FileConversionRequestData requestData)
        {
            ThrowIf.Null(requestData, "requestData");

            using(new MachineParameterContext(requestData.TargetMachineParameters))
            {
                ArchivedFileLocalData archiveData = InternalReadArchiveData(requestData);
                if (archiveData == null)
                {
                    throw new LaserMarkerException("E2501", LaserMarkerException.ErrorType.Fatal);
                }
                return archiveData;
            }
        }

        private ArchivedFileLocalData InternalReadArchiveData(FileConversionRequestData requestData)
        {
            ThrowIf.Null(requestData, "requestData");
            LmCore.MarkingData.MachineParameters target = requestData.TargetMachineParameters;
            // The target parameters are needed both for the model name and inside
            // CreateConverterContext, so a request without them is rejected before any file is
            // touched.
            if (target == null)
            {
                throw new ArgumentException("requestData.TargetMachineParameters is NULL", "requestData");
            }

            PackagingUtil packaging = PackagingUtil.GetInstance();

            string sourceFilePath = requestData.SourceFilePath;
            string sourceModelName = requestData.SourceModelName;
            string workingDir = requestData.WorkingDir;
            // The source parameter table is looked up by the source model name from the request;
            // it is stored in the context and later read for the laser type name.
            IniFileData sourceMachineInfoList = _machineInfoList.GetParameters(sourceModelName);
            string targetModelName = target.ModelName;
			FileConversionContext convContext = CreateConverterContext(sourceMachineInfoList, requestData);
			
            EnvironmentSetting environmentSetting = null;
            RootFile rootFile = null;

            LmFileInfoList lmFileInfoList = new LmFileInfoList();
            PackageFileList packageFileList = new PackageFileList();
            // packageFileManager writes into packageFileList and lmFileInfoList, and both lists
            // are handed to the result at the end, so they must be the same instances created
            // here.
            PackageFileManager packageFileManager = new PackageFileManager(packageFileList, lmFileInfoList);
            CachedResourceInfo referenceResource = new CachedResourceInfo();
            CounterList counterList = new CounterList();

            FileConversionLogger logger = FileConversionLogger.GetInstance();
            string targetSessionName = string.Empty;
            IList<string> conversionLogList = null;
            try
            {
                // Log entries written during the steps below are gathered in this session; the
                // finally block always ends it so the session does not stay open after a failure.
                targetSessionName = logger.BeginLogSession();


				// [SYSTEM.INI] 
				IEnumerable<ResourceFile> resFiles = ConvertSysIniFile(this._sysIniFileConverter, sourceFilePath, targetModelName, convContext);
                // SYSTEM.INI is converted first because it fills the target environment and
                // returns the font resources handled below.
                environmentSetting = convContext.TargetEnvironment;

                // [COMMON.CLM]
                ConvertClmFile(this._clmFileConverter, sourceFilePath, convContext);
                // The root file comes from the context created in CreateConverterContext, after
                // the CLM converter has had a chance to fill it; fonts and logos are attached to
                // it afterwards.
                rootFile = convContext.TargetRootFile;

                // フォント
				foreach(ResourceFile resFile in resFiles)
				{
					// Each font is converted into a temporary .$FON file in the working folder
					// only to test whether conversion succeeds; the temporary file is deleted at
					// once and the original resource is the one that gets added.
					string converteFilePath = Path.ChangeExtension(Path.Combine(workingDir, resFile.Filename), ".$FON");
					bool is2d = FontSlot.Is2dFont(resFile.Key);
					bool isConverted = FontConverter.ConvertFonToFonx(resFile.Filepath, converteFilePath, is2d, false);
					WinFileSystemHelper.DeleteFile(converteFilePath);
					if (isConverted)
					{
						rootFile.AddResource(resFile);
					}
					else
					{
						// A failed font is logged as its own conversion entry with file number -1
						// and left out of the root file, but it is still passed to
						// AddFsysResourceFiles below together with the other fonts.
						convContext.Logger2.BeginFileConversion(-1, "Font error");
						string[] args1 = new string[]{Properties.Resources.NLM_FontFile, resFile.Filename};
						convContext.Logger2.Add(FileConversionLog.Create(FileConversionResults.CanNotConvert, args1));
						convContext.Logger2.EndFileConvertion();
					}
				}
				
                // ロゴ
				IEnumerable<ResourceFile> logos = CreateLogoFiles(sourceFilePath, workingDir, rootFile, sourceModelName, convContext);
				foreach (var file in logos)
				{
					rootFile.AddResource(file);
				}
                
				// Fonts and logos are registered with the package after the root file has been
				// updated, so the package file list and the root file resources are built from the
				// same sets.
				packaging.AddFsysResourceFiles(resFiles, workingDir, packageFileManager);
				packaging.AddFsysResourceFiles(logos, workingDir, packageFileManager);

                // [BACKUP/NL1_ALL.ZLB] , [BACKUP/NL2_ALL.ZLB] 
                string unpackedDataDir = TempDirectoryHelper.CreateTempDirectoryPath(TempDirectoryID.OldFileConversion);
                // The inner finally removes the temporary unpack folder whether or not marking
                // conversion succeeds, and it runs before the outer finally ends the log session.
                try
                {
					// バックアップからマーキングファイルデータを展開
					IEnumerable<Tuple<int, string, string>> markingMainFiles = UnpackZlbFiles(sourceFilePath, unpackedDataDir, convContext);

					// Every marking file is added with the sequence number taken from the root
					// file at this point.
					int seqId = rootFile.FileInfo.Fileno;
					if (markingMainFiles.Count() > 0)
					{
						foreach (var markingMainFile in markingMainFiles)
						{
							var fileNo = markingMainFile.Item1;
							// Item1 is the file number, and Item2 and Item3 are the unpacked NL1
							// and NL2 INI paths for that number.
							var nl1MkData = IniFileReaderEx.ReadAllValues(markingMainFile.Item2);
							var nl2MkData = IniFileReaderEx.ReadAllValues(markingMainFile.Item3);

							// NL1、NL2でマージします
							nl1MkData.Merge(nl2MkData);
							if (nl1MkData.IsEmpty())
							{
								continue;
							}

							// 実際にファイルを読込マーキングファイルを作成
							convContext.InputData = nl1MkData;
							MarkingFile mkFile = this._fileConverter.Read(convContext, fileNo);
							if (mkFile == null)
							{
								continue;
							}

							// The converter may assign a file number other than the source number,
							// so range checks and registration use the converted number.
							int newFileNo = mkFile.FileInfo.Fileno;
							if (LmFileSpec.IsInRangeMarkingFileNo(newFileNo) == false)
							{
								// マーキングファイルの登録範囲ではなかったときはスキップ
								continue;
							}

							// PrepareArchiveFile fills the shared reference resource cache and
							// counter list, both of which go into the result.
							packaging.PrepareArchiveFile(newFileNo, mkFile, rootFile, referenceResource, counterList);

							// Any file already registered under the same number is removed first,
							// so when two source files convert to one number the later one
							// replaces the earlier.
							packageFileManager.RemoveMarkingFile(newFileNo);

							packageFileManager.AddMarkingFile(newFileNo, mkFile, workingDir, seqId, true);
						}
					}

                }
                finally
                {
                    WinFileSystemHelper.DeleteDirectory(unpackedDataDir);
                    unpackedDataDir = string.Empty;
                }
            }
            finally
            {
                conversionLogList = logger.EndLogSession(targetSessionName);
            }

            string bkupFileName = string.Empty;
			// environmentSetting was set from the context before any later step could fail; an
			// exception before that point leaves this method through the finally blocks, so this
			// code is not reached.
			SystemInfo systemInfo = environmentSetting.SystemInfoSetting;
			VersionInfo versionInfo = environmentSetting.VersionInfoSetting;
			string limitRsrcFilePath = string.Empty;

			// System info, version info and system reserve data are cleaned by PackagingUtil
			// before they are stored, and the model type is filled from the target only if it is
			// still empty.
			packaging.WashSystemInfo(systemInfo, versionInfo);
			packaging.WashSystemReserve(environmentSetting.SystemReserveSetting);
			packaging.SetSystemInfoModelTypeIfEmpty(systemInfo, targetModelName);
			// The backup info is always tagged with the current navigator and spec versions and
			// the target model, not the source's.
			BackupInfo fileInfo = new BackupInfo(NaviFileType.BACKUP_WINLMK, targetModelName, NaviVersion.Current, SpecVersion.Current, systemInfo, versionInfo, limitRsrcFilePath, false);
			IFunctionLimitChecker checker = packaging.CreateFunctionLimitChecker(target, bkupFileName, environmentSetting.SystemReserveSetting);
			// Filtering runs against the finished root file and environment, with the checker
			// built from the target parameters and the system reserve settings.
			MarkingDataFilterResults filterResults = packaging.Filter(rootFile, environmentSetting, checker);
			LmAltpInfo altpInfo = null;
			// No ALTP info is read from this backup format, so null is passed here and also stored
			// in the result below.
			packageFileManager.AddEnvironmentSetting(environmentSetting, rootFile.FlyingSetting, altpInfo, workingDir, checker, true);
            
			// Log entries collected in the session ended above are turned into one text stored
			// with the result.
			string conversionLogText = logger.FormatLogs(conversionLogList);

            ArchivedFileLocalData archivedFileData = new ArchivedFileLocalData();
            archivedFileData.SetBackupInfo(fileInfo);
            archivedFileData.SetRootFile(rootFile);
            archivedFileData.SetPackageFileList(packageFileList);
            archivedFileData.SetLmFileInfoList(lmFileInfoList);
            archivedFileData.SetAltpInfo(null);
            archivedFileData.SetEnvironmentSetting(environmentSetting);
            archivedFileData.SetReferenceResourceList(referenceResource);
            archivedFileData.SetFilterResults(filterResults);
            archivedFileData.SetCounterList(counterList);
            archivedFileData.SetFileConversionLog(conversionLogText);
            
			return archivedFileData;
        }

		/// <summary>
		/// Builds the context shared by every conversion step: a fresh root file stamped with the
		/// current time and the target model name, a default environment for the target parameters,
		/// the singleton logger and a new validator. InputData starts as null and each step sets it
		/// before calling its converter.
		/// </summary>
		private FileConversionContext CreateConverterContext(IniFileData sourceMachineParameters, FileConversionRequestData requestData)
		{
			ThrowIf.Null(sourceMachineParameters, "sourceMachineParameters");
			ThrowIf.Null(requestData, "requestData");
			MachineParameters machineParameters = requestData.TargetMachineParameters;
			if (machineParameters == null)
			{
				throw new ArgumentException("requestData.TargetMachineParameters is NULL", "requestData");
			}

			RootFile rootFile = new RootFile(DateTime.Now, machineParameters.ModelName);
			PackagingUtil packaging = PackagingUtil.GetInstance();
			EnvironmentSetting environment = packaging.CreateDefaultEnvironmentSetting(machineParameters, true);

			return new FileConversionContext
			{
				InputData = null,
				TargetMachineParameters = machineParameters,
				Logger2 = FileConversionLogger.GetInstance(),
				Validator = new CompatibleFileValidator(),
				TargetRootFile = rootFile,
				SourceMachineParameters = sourceMachineParameters,
				TargetEnvironment = environment,
				WorkingDir = requestData.WorkingDir,
				UseExternalSensor = requestData.UseExternalSensor,
			};
		}

		/// <summary>
		/// Prepares the target environment before reading SYSTEM.INI: system reserve values are
		/// initialised for the target model, the compatible mode is set, and fixed character
		/// mapping and compatibility options are applied. These presets stay in place even when
		/// SYSTEM.INI is empty and no resources are returned.
		/// </summary>
		private IEnumerable<ResourceFile> ConvertSysIniFile(SysIniFileConverter converter, string path, string targetModelName, FileConversionContext convContext)
		{
			ThrowIf.Null(converter, "converter");
			ThrowIf.DirectoryNotFound(path, "path");
			ThrowIf.NullOrEmpty(targetModelName, "targetModelName");
			ThrowIf.Null(convContext, "convContext");

            EnvironmentSetting environment = convContext.TargetEnvironment;
            SystemReserveInitializer.Instance.SetInitValues(targetModelName, environment.SystemReserveSetting);
            environment.MarkerActionSetting.PlatformCompatibleMode = this._compatibleMode;

			CompatibilitySetting compatible = environment.Compatibility;
			compatible.ASCIICode5COption = ASCIICode5C.ReverseSolidus;	// 5C ”\”
			compatible.ASCIICode60Option = ASCIICode60.UseAtmark;		// 60 ”@”
			compatible.ASCIICode7EOption = ASCIICode7E.Overline;		// 7E ”~”
			compatible.PrescanOptimizationLevel = PrescanOptimization.ByObject;			// オブジェクトごと

            compatible.AdjustCharacterWidth = false;
			compatible.UnspecifiedLogoFileWarning = false;
            compatible.IsEnableDXFPathCheck = false;
            compatible.IsDisableTriggerDistance = false;

			string systemIniPath = Path.Combine(path, BKUP_DIRECTORY_NAME, SYSTEM_INI_FILE_NAME);
			IniFileData sectionData = IniFileReaderEx.ReadAllValues(systemIniPath);
			// An empty or unreadable SYSTEM.INI returns no resources, so no fonts are converted,
			// but the defaults set above remain in the environment.
			if (sectionData.IsEmpty())
			{
				// 本来は異常
				return new ResourceFile[0];
			}	

			convContext.InputData = sectionData;
            string resourceDir = Path.Combine(path, BKUP_DIRECTORY_NAME);
			// The converter reads resource files from the BACKUP subfolder and updates the
			// context's environment; the model type is then set to the target name after this
			// call, replacing any value the read left there.
			IEnumerable<ResourceFile> sysIniResources = converter.Read(convContext, resourceDir);
			environment.SystemInfoSetting.ModelType = targetModelName;
			
			SystemReserveSetting sysResv = environment.SystemReserveSetting;
			// When this info option flag is set, laser stop 2 is made to act as laser stop 1.
			if (sysResv.HasInfoOptionFlag(InfoOptionFlags.dual_laser_stop1_forced_and_remote_interlock))
			{
				environment.IOSetting.LaserStop2ActionKind = LaserStop2ActionKind.LASER_STOP1;
			}
			// The twelve edge, corner and curve values are copied from system reserve into the
			// power correction parameters only when correction is enabled and info_model equals
			// 20; InitializeParameter runs after all of them are set.
			if (sysResv.IsPowerCorrectionEnabled() && sysResv.info_model == 20)
            {
				PowerCorrectionParameterSetting edit = environment.PowerCorrection.ParameterSetting;
                edit.RightEdgePowerCorrectionValue = sysResv.altp_config_power_value_0;
                edit.LeftEdgePowerCorrectionValue = sysResv.altp_config_power_value_1;
                edit.TopEdgePowerCorrectionValue = sysResv.altp_config_power_value_2;
                edit.BottomEdgePowerCorrectionValue = sysResv.altp_config_power_value_3;
                edit.LeftTopCornerPowerCorrectionValue = sysResv.altp_config_power_corner_0;
                edit.RightTopCornerPowerCorrectionValue = sysResv.altp_config_power_corner_1;
                edit.LeftBottomCornerPowerCorrectionValue = sysResv.altp_config_power_corner_2;
                edit.RightBottomCornerPowerCorrectionValue = sysResv.altp_config_power_corner_3;
                edit.XPosCurvePowerCorrectionValue = sysResv.altp_config_power_curve_0;
                edit.XNegCurvePowerCorrectionValue = sysResv.altp_config_power_curve_1;
                edit.YPosCurvePowerCorrectionValue = sysResv.altp_config_power_curve_2;
                edit.YNegCurvePowerCorrectionValue = sysResv.altp_config_power_curve_3;
				edit.InitializeParameter();
            }

			// Only this compatible mode maps the laser type name from the source parameter table
			// to a target; the two names that share one case map to the same target, and any other
			// name falls to the default.
			if (this._compatibleMode == PlatformCompatibleMode.LpMSZCompat)
			{
				string laserTypeName;
				convContext.SourceMachineParameters.TryGetString("LaserType", "Name", out laserTypeName);
				switch (laserTypeName)
				{
					case "LP-Z130":
						environment.MarkerActionSetting.PlatformCompatibleTargetMSZ = PlatformCompatibleTargetMSZ.LpZ130Compat;
						break;
					case "LP-Z250":
					case "LP-Z256":
						environment.MarkerActionSetting.PlatformCompatibleTargetMSZ = PlatformCompatibleTargetMSZ.LpZ250Compat;
						break;
					default:
						environment.MarkerActionSetting.PlatformCompatibleTargetMSZ = PlatformCompatibleTargetMSZ.LpMSCompat;
						break;
				}
			}
			
			return sysIniResources;
		}

		/// <summary>
		/// COMMON.CLM is read from the BACKUP subfolder into the shared context; an empty file
		/// skips the converter, leaving the root file as it was created.
		/// </summary>
		private void ConvertClmFile(ClmFileConverter converter, string path, FileConversionContext convContext)
		{
			ThrowIf.Null(converter, "converter");
			ThrowIf.DirectoryNotFound(path, "path");
			ThrowIf.Null(convContext, "convContext");

			string clmFilePath = Path.Combine(path, BKUP_DIRECTORY_NAME, COMMON_CLM_FILE_NAME);
			IniFileData sectionData = IniFileReaderEx.ReadAllValues(clmFilePath);
			if (sectionData.IsEmpty())
			{
				// 本来は異常
				return;
			}

			convContext.InputData = sectionData;
			converter.Read(convContext);
		}
		
		/// <summary>
		/// Collects logo resources from the BACKUP subfolder in two passes, first VEC files and
		/// then VEC-EX files, chosen by extension. Every skipped logo is logged inside one "Logo"
		/// conversion entry, and the finally block closes that entry even if a conversion throws.
		/// </summary>
		private IEnumerable<ResourceFile> CreateLogoFiles(string srcFilePath, string workingDir, RootFile rootFile, string sourceModelName, FileConversionContext convContext)
		{
			ThrowIf.DirectoryNotFound(srcFilePath, "srcFilePath");
			ThrowIf.DirectoryNotFound(workingDir, "workingDir");
			ThrowIf.Null(rootFile, "rootFile");
			ThrowIf.NullOrEmpty(sourceModelName, "sourceModelName");
			ThrowIf.Null(convContext, "convContext");

			ResourceFileValidator validator = ResourceFileValidator.GetInstance();
			List<ResourceFile> logoResourceList = new List<ResourceFile>();

			string bkupDirPath = Path.Combine(srcFilePath, BKUP_DIRECTORY_NAME);
			string[] globalFiles = Directory.GetFiles(bkupDirPath);
			string[] logoFiles = globalFiles.Where(p => LmCore.LmFileTypeExtention.IsValidExtension(LmFileType.VecFile, Path.GetExtension(p))).ToArray();
			string[] logoVecExFiles = globalFiles.Where(p => LmCore.LmFileTypeExtention.IsValidExtension(LmFileType.LOGO_VECTOR_EXTENDED, Path.GetExtension(p))).ToArray();

			// 共用データ
			convContext.Logger2.BeginFileConversion(-1, "Logo");
			try
			{
				LogoFileRegistrationSpec logoSpec = LogoFileRegistrationSpec.GetInstance();

				// ロゴ .VEC
				foreach (var logoTargetPath in logoFiles)
				{
					string fileName = Path.GetFileName(logoTargetPath);
					string convertedFilePath = logoTargetPath;

					// A name rejected by the validator is logged as NotFound and that logo is
					// skipped.
					if (validator.IsValidLogoFileName(fileName, bkupDirPath) == false)
					{
						string[] args1a = new string[]{Properties.Resources.NLM_LogoFile, fileName};
						string[] args1b = new string[]{LmData.Properties.Resources.RES_LogoFile, fileName};
						convContext.Logger2.Add(FileConversionLog.Create(FileConversionResults.NotFound, args1a, args1b, logoTargetPath));
						continue;
					}

					// 機種と異なるマーキングスケールで書かれたファイルであればマーキングスケールを調整したファイルを作成
					bool isConverted = false;
					VecFile logovec = null;
					// A VEC file is rewritten into the working folder at the compatible scale for
					// the source model; if validation or rescaling fails, it is logged as
					// CanNotConvert and not added.
					if (validator.IsValidVecFile(logoTargetPath, out logovec))
					{
						string newFilePath = Path.Combine(workingDir, fileName);
						uint targetMarkingScale = this._machineInfoList.GetCompatibleVecScale(sourceModelName);
						bool converted = VecFileHelper.TryChangeVecScale(logovec, newFilePath, targetMarkingScale);
						if (converted)
						{
							convertedFilePath = newFilePath;
							isConverted = true;
						}
					}

					if (isConverted == false)
					{
						string[] args1a = new string[]{Properties.Resources.NLM_LogoFile, fileName};
						string[] args1b = new string[]{LmData.Properties.Resources.RES_LogoFile, fileName};
						convContext.Logger2.Add(FileConversionLog.Create(FileConversionResults.CanNotConvert, args1a, args1b, logoTargetPath));
						continue;
					}

					// The rescaled copy is passed as the resource file path, with the original
					// file name kept as its name.
					ResourceFile logoResourceFile = logoSpec.CreateNewResource(convertedFilePath, fileName, string.Empty);
					logoResourceList.Add(logoResourceFile);
				}

				// ロゴ VEC-EX
				foreach (var logoTargetPath in logoVecExFiles)
				{
					string fileName = Path.GetFileName(logoTargetPath);
					// VEC-EX files are first copied into the working folder, and the conversion
					// parameter is built from that copy and disposed at the end of each pass.
					string workingFilePath = logoSpec.CopyFileTo(logoTargetPath, workingDir);

					using (VecConvertParameter parameter = VecConvertParameterFactory.GetInstance().Create(workingFilePath, rootFile, null))
					{
						parameter.IsFixedVecConvertParameter = false;	// 機種マーキングスケールの値ではなくロゴマーキングスケールの値を使うのでオフ

						string errorMessage = string.Empty;
						if (logoSpec.CanUpgradeVecExFile(parameter, out errorMessage) == false)
						{
							string[] args1a = new string[]{Properties.Resources.NLM_LogoFile, fileName};
							string[] args1b = new string[]{LmData.Properties.Resources.RES_LogoFile, fileName};
							convContext.Logger2.Add(FileConversionLog.Create(FileConversionResults.CanNotConvert, args1a, args1b, logoTargetPath));
							continue;
						}

						uint targetVecScale = convContext.TargetMachineParameters.VecScale;
						// Converts to the target machine's vector scale and produces the converted
						// file without vector data; the original and converted paths both become
						// part of the resource.
						VecExConversion.GetInstance().GenerateConvertedFileWithoutVecData(parameter, targetVecScale);

						string originalFilePath = parameter.OriginalFilePath;
						string convertedFilePath = parameter.ConvertedFilePath;
						// Read-only and hidden attributes are removed from both files, and the
						// converted file gets the current time as its last write time.
						WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(originalFilePath);
						WinFileSystemHelper.RemoveReadOnlyAndHiddenAttributes(convertedFilePath);
						WinFileSystemHelper.SetLastWriteTime(convertedFilePath, DateTime.Now);

						ResourceFile logovecex = logoSpec.CreateNewResource(originalFilePath, string.Empty, convertedFilePath);
						logoResourceList.Add(logovecex);
					}
				}
			}
			finally
			{
				convContext.Logger2.EndFileConvertion();
			}

			return logoResourceList;
		}

		/// <summary>
		/// バックアップからマーキングファイルデータを展開する
		/// </summary>
		/// <param name="path">バックアップフォルダ</param>
		private IEnumerable<Tuple<int, string, string>> UnpackZlbFiles(string path, string workingDir, FileConversionContext convContext)
		{
			ThrowIf.DirectoryNotFound(path, "path");
			ThrowIf.DirectoryNotFound(workingDir, "workingDir");
			ThrowIf.Null(convContext, "convContext");

			ZlbArchive.UnpackingContext unpackingContext = new ZlbArchive.UnpackingContext 
			{
				FilePathForNL1 = Path.Combine(path, BKUP_DIRECTORY_NAME, NL1_ALL_FILE_NAME),
				FilePathForNL2 = Path.Combine(path, BKUP_DIRECTORY_NAME, NL2_ALL_FILE_NAME),
				DestDirectoryPath = workingDir,
				ProgressCallback = null,
				CancelToken = null
			};


			// [BACKUP/NL1_ALL.ZLB] , [BACKUP/NL2_ALL.ZLB] 
			List<int> mismatchedFileNumberList = new List<int>();
			ZlbArchive.Unpack(unpackingContext, mismatchedFileNumberList);
			// File numbers whose NL1 and NL2 parts did not match are logged as CanNotConvert under
			// one entry, with the number padded to four digits, so 7 is shown as #0007.
			if (mismatchedFileNumberList.Count > 0)
			{
				convContext.Logger2.BeginFileConversion(-1, "NL1/NL2 Mismatch");
				foreach (var fileNo in mismatchedFileNumberList)
				{
					string[] args1 = new string[] { Properties.Resources.NLM_MarkingFile + " #" + fileNo.ToString("D4") };
					convContext.Logger2.Add(FileConversionLog.Create(FileConversionResults.CanNotConvert, args1, null));
				}
				convContext.Logger2.EndFileConvertion();
			}

			// If unpacking did not succeed, an empty sequence is returned, so the caller converts
			// no marking files but still goes on to build the package.
			bool hasSuccess = unpackingContext.IsSucceeded;
			var filePaths = hasSuccess ? unpackingContext.DestFilePaths : null;	// 専用iniだが拡張子は臨時ファイルのまま
			IEnumerable<Tuple<int, string, string>> markingMainFiles = filePaths ?? Enumerable.Empty<Tuple<int, string, string>>();
			return markingMainFiles;
		}
	}
}
