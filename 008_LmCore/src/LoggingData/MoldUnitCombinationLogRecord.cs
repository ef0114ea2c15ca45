/*
 * Holds the unit-combination details of one log entry as plain properties. For the main, head and
 * L-unit parts it keeps serial and lot strings and byte codes for the model, board type and board
 * version. It also keeps version strings and the Anybus and console information. The setters are
 * internal, so only code in this assembly fills the record, and other code can only read it.
 * Nothing is validated or defaulted: an unset string stays null and an unset byte stays zero.
 */
namespace LmCore.LoggingData
{
    public class MoldUnitCombinationLogRecord
    {
        public byte UnitCombi { get; internal set; }
        public string MainSerial { get; internal set; }
        public string MainLot { get; internal set; }
        public string HeadSerial { get; internal set; }
        public string HeadLot { get; internal set; }
        public string LUnitSerial { get; internal set; }
        public string LUnitLot { get; internal set; }
        public byte PowerType { get; internal set; }
        public byte MainModel { get; internal set; }
        public byte HeadModel { get; internal set; }
        public byte LUnitModel { get; internal set; }
        public byte MainBoardType { get; internal set; }
        public byte MainBoardVer { get; internal set; }
        public byte HeadBoardType { get; internal set; }
        public byte HeadBoardVer { get; internal set; }
        public byte LUnitBoardType { get; internal set; }
        public byte LUnitBoardVer { get; internal set; }
        public string MainVersion { get; internal set; }
        public string TermVersion { get; internal set; }
        public string HeadVersion { get; internal set; }
        public string LUnitVersion { get; internal set; }
        public string AnybusInfo { get; internal set; }
        public string ConsoleInfo { get; internal set; }
        public string ConsoleMainVer { get; internal set; }
        public string ConsoleTermVer { get; internal set; }
    }
}
