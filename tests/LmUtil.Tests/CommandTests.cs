using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using VeltaLor.Tests;
using Xunit;

namespace LmUtil.Tests
{
    /// <summary>
    /// Runs LmUtil.exe, the program itself, against the marker stand-in on a loopback port: one test
    /// per command or per group of commands that build on each other. LmUtil keeps one settings file
    /// for the machine, so all runs stay in this class, one after another.
    /// </summary>
    public sealed class CommandTests : IDisposable
    {
        private readonly StandInProcess _marker = new StandInProcess();
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lmutil-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// The stand-in runs firmware 1.1, whose limits strip a converted file's 3D settings, so
        /// puts go on without them (FUNCTIONLIMIT 1) unless a test sets otherwise.
        /// </summary>
        public CommandTests() => Run("/C", "FUNCTIONLIMIT", "1");

        public void Dispose()
        {
            Run("/C", "FUNCTIONLIMIT", "0");
            _marker.Dispose();
            Directory.Delete(_dir, true);
        }

        /// <summary>Starts LmUtil.exe (under mono where the tests run on Mono) in the test folder.</summary>
        private (int Code, string Output) Run(params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LmUtil.exe");
            string line = string.Join(" ", args.Select(a => a.Contains(" ") ? "\"" + a + "\"" : a));
            bool mono = Type.GetType("Mono.Runtime") != null;
            var psi = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + line)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = _dir,
            };
            using (var p = Process.Start(psi))
            {
                var output = p.StandardOutput.ReadToEndAsync();
                if (!p.WaitForExit(120000)) p.Kill();
                p.WaitForExit();
                return (p.ExitCode, output.Result.Trim());
            }
        }

        /// <summary>Runs a marker command after /T and returns its output, which must end in success.</summary>
        private string Ok(params string[] args)
        {
            var r = Run(new[] { "/T", "127.0.0.1:" + _marker.Port }.Concat(args).ToArray());
            Assert.True(r.Code == 0, r.Output);
            return r.Output;
        }

        private static bool Lists(string output, string start) => output.Split('\n').Any(l => l.StartsWith(start));

        /// <summary>
        /// Writes a file into the test folder and returns its name. Files and folders are given to
        /// LmUtil relative to that folder, its working directory: a Linux path begins with '/',
        /// which LmUtil reads as an option.
        /// </summary>
        private string Write(string name, byte[] bytes)
        {
            File.WriteAllBytes(Path.Combine(_dir, name), bytes);
            return name;
        }

        private string Write(string name, string text) => Write(name, Encoding.ASCII.GetBytes(text.Replace("\n", "\r\n")));

        private static byte[] Bytes(Action<BinaryWriter> write)
        {
            var ms = new MemoryStream();
            using (var w = new BinaryWriter(ms)) write(w);
            return ms.ToArray();
        }

        /// <summary>A DXF drawing of one line.</summary>
        private const string Line = "0\nSECTION\n2\nENTITIES\n0\nLINE\n8\n0\n10\n0\n20\n0\n11\n10\n21\n5\n0\nENDSEC\n0\nEOF\n";

        private string Folder(string name) => Directory.CreateDirectory(Path.Combine(_dir, name)).Name;

        /// <summary>A hand-made legacy (NLM) marking file, for a source model that converts to any marker.</summary>
        private string LegacyFile() =>
            Write("SAMPLE.nlm", "[Model]\nName=LP-430\n[Set]\nComment=NLMFILE\n[String]\n0=XYZ\n[M0]\nSt=0\nE=0\n[BAR0]\nM=0\nL0=654321\n");

        /// <summary>
        /// An XML marking file whose one group holds a text and a QR code. The code prints no
        /// text: fetched as XML from the stand-in's firmware, such text keeps its offsets but
        /// not its auto positioning, and the file then reads back inconsistent.
        /// </summary>
        private string MarkingFile() =>
            Write("MINE.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<LaserMarkerFile fileVer=\"3.5.4\">\n" +
                "<FileHeader><FileInfo><FileName>MINE</FileName><TargetModel>LP-RH300S</TargetModel></FileInfo></FileHeader>\n" +
                "<ObjectSettings><ObjectGroup id=\"0\" type=\"Normal\">\n" +
                "<CharacterObject id=\"0\" type=\"Direct\"><CharacterFormat><Text>MINE-77</Text></CharacterFormat></CharacterObject>\n" +
                "<BarcodeObject id=\"1\" type=\"QR Code\"><Code><CodeData>HELLO</CodeData></Code>" +
                "<HumanReadableText><Enabled>OFF</Enabled></HumanReadableText></BarcodeObject>\n" +
                "</ObjectGroup></ObjectSettings>\n</LaserMarkerFile>\n");

        /// <summary>Fetches a marking file as XML and returns what it holds.</summary>
        private string FetchXml(int no)
        {
            Ok("/GM", no.ToString(), ".", "Format=XML");
            return File.ReadAllText(Path.Combine(_dir, $"XML{no:0000}.xml"));
        }

        [Fact]
        public void Target_ShowsTheMarker_AndListsItsMarkingGraphicAndFontFiles()
        {
            Assert.Contains("LP-RH300S", Ok());
            Assert.Contains("No.   Change date", Ok("/LM"));
            Assert.Contains("Change date          Size (byte)  File name", Ok("/LG"));
            Assert.Contains("Slot  Change date", Ok("/LF"));
        }

        [Fact]
        public void LegacyFile_IsConvertedSentAndVerified_OrStoppedWhereLimitsWouldStripIt()
        {
            string legacy = LegacyFile();
            Run("/C", "FUNCTIONLIMIT", "0");
            Assert.EndsWith("NG(0401)", Run("/T", "127.0.0.1:" + _marker.Port, "/PL", "1", legacy).Output);
            Assert.False(Lists(Ok("/LM"), "0001 "));

            Run("/C", "FUNCTIONLIMIT", "1");
            Ok("/PL", "1", legacy);

            Assert.True(Lists(Ok("/LM"), "0001 "));
            // The firmware's limits drop the text; the barcode and its group arrive.
            Assert.Contains("<CodeData>654321</CodeData>", FetchXml(1));
            Assert.Contains("MD5 hash of the file in LM", Ok("/VL", "1", legacy));
        }

        [Fact]
        public void MarkingFile_IsFetchedInBothFormats_PutBack_VerifiedAndDeleted()
        {
            Ok("/PM", "1", MarkingFile());
            FetchXml(1);
            Ok("/GM", "1", ".");

            string xml = Path.GetFileName(Directory.GetFiles(_dir, "XML0001.*").Single());
            string lzs = Path.GetFileName(Directory.GetFiles(_dir, "LZS0001.*").Single());

            Ok("/PM", "2", xml);
            // A file fetched from the marker goes back within the marker's limits.
            Run("/C", "FUNCTIONLIMIT", "0");
            Ok("/PM", "3", lzs);
            Assert.Contains("MD5 hash of the file in LM", Ok("/VM", "3", lzs));
            string back = FetchXml(3);
            Assert.True(back.Contains("<Text>MINE-77</Text>") && back.Contains("<CodeData>HELLO</CodeData>"), back);
            Ok("/DM", "2");

            string list = Ok("/LM");
            Assert.True(!Lists(list, "0002 ") && Lists(list, "0003 "), list);
        }

        [Fact]
        public void Graphics_FromVecDxfAndBitmap_AreStoredFetchedAndDeleted()
        {
            // Two VEC points, a start and an end, after the 40-byte header.
            Ok("/PV", Write("LOGO.vec", Bytes(w =>
            {
                w.Write(2); w.Write(1); w.Write(0); w.Write(new byte[28]);
                w.Write((short)0); w.Write((short)0); w.Write((byte)1);
                w.Write((short)1000); w.Write((short)1000); w.Write((byte)3);
            })));
            Ok("/PD", Write("DRAW.dxf", Line));
            // A 2 x 2, 24-bit bitmap: one white pixel.
            Ok("/PI", Write("PIC.bmp", Bytes(w =>
            {
                w.Write(new[] { (byte)'B', (byte)'M' }); w.Write(70); w.Write(0); w.Write(54);
                w.Write(40); w.Write(2); w.Write(2); w.Write((short)1); w.Write((short)24); w.Write(0); w.Write(16);
                w.Write(new byte[16]); w.Write(new byte[] { 255, 255, 255 }); w.Write(new byte[13]);
            })), "Dpi=200");

            var names = Ok("/LG").Split('\n').Select(l => l.Trim().Split(' ').Last()).ToList();
            Assert.Contains(names, n => n.StartsWith("DRAW"));
            Assert.Contains(names, n => n.StartsWith("PIC"));
            string logo = names.Single(n => n.StartsWith("LOGO"));
            string outDir = Folder("out");
            Ok("/GG", logo, outDir);
            Assert.True(File.Exists(Path.Combine(_dir, outDir, logo)));

            Ok("/DG", "LOGO*");
            Assert.DoesNotContain("LOGO", Ok("/LG"));
        }

        [Fact]
        public void Font_IsStoredInASlotFetchedAndDeleted()
        {
            // The font file: its size, one character code and that character's data.
            Ok("/PF", "1", Write("FONTA.fon", Bytes(w => { w.Write(16); w.Write(1); w.Write(0x41); w.Write(0); })));
            Assert.Contains("FONTA", Ok("/LF"));

            string outDir = Folder("out");
            Ok("/GF", "1", outDir);
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(_dir, outDir), "*.fon"));

            Ok("/DF", "1");
            Assert.DoesNotContain("FONTA", Ok("/LF"));
        }

        [Fact]
        public void Execute_RunsEachRowOfAListFile()
        {
            string legacy = LegacyFile();
            Ok("/X", Write("list.txt", "# two jobs\n/PL 4 " + legacy + "\n\n/PL 5 " + legacy + "\n"));

            string list = Ok("/LM");
            Assert.True(Lists(list, "0004 ") && Lists(list, "0005 "), list);
        }

        [Fact]
        public void Backup_ThenRestore_BringsBackADeletedMarkingFileAndGraphic()
        {
            Ok("/PM", "1", MarkingFile());
            Ok("/PD", Write("DRAW.dxf", Line));
            string backupDir = Folder("backup");
            Ok("/BK", backupDir, "Comment=nightly");
            string backup = Path.Combine(backupDir, Path.GetFileName(Directory.GetFiles(Path.Combine(_dir, backupDir)).Single()));
            Ok("/DM", "1");
            Ok("/DG", "DRAW*");

            Assert.Contains("restart the laser marker", Ok("/RS", backup));
            Assert.Contains("<Text>MINE-77</Text>", FetchXml(1));
            Assert.Contains("DRAW", Ok("/LG"));
        }

        [Fact]
        public void Config_SetsReadsAndListsASetting_AndRefusesAValueOutOfRange()
        {
            try
            {
                Assert.Equal((0, "OK"), Run("/C", "CONTINUE", "1"));
                Assert.Equal((0, "1"), Run("/C", "continue"));
                Assert.Contains("CONTINUE=1", Run("/C").Output);
                Assert.Equal((4, "NG(0004)"), Run("/C", "CONTINUE", "2"));
                Assert.Equal((0, "OK"), Run("/C", "CHARENCODING", "utf-8"));
                Assert.Equal((0, "OK"), Run("/C", "CHARENCODING", "default"));
                Assert.Equal((0, "default"), Run("/C", "charencoding"));
            }
            finally
            {
                Run("/C", "CONTINUE", "0");
            }
        }

        [Fact]
        public void Help_ListsTheCommands_AndShowsOneCommandsHelp()
        {
            var all = Run("/H");
            Assert.Equal(0, all.Code);
            Assert.Contains("/PutMarkingFile (/PM)", all.Output);
            Assert.StartsWith("/GetMarkingFile (/GM) <no>", Run("/?", "GM").Output);
        }

        [Fact]
        public void Version_PrintsTheVersionAndTheLicenceNotice()
        {
            var v = Run("/V");
            Assert.Equal(0, v.Code);
            Assert.Matches(@"^LmUtil Version [1-9]\d*\.\d+\.\d+\.\d+", v.Output);
            Assert.Contains("MIT License", v.Output);
        }

        [Theory]
        [InlineData(3, new[] { "/T" })]          // the target lacks its address and port
        [InlineData(2, new[] { "/LM" })]         // a marker command without /T
        [InlineData(1, new[] { "/Q" })]          // an unknown option
        public void Mistake_GivesItsResultCodeAndMessage(int code, string[] args)
        {
            var r = Run(args);

            Assert.Equal(code, r.Code);
            Assert.EndsWith($"NG({code:0000})", r.Output);
        }
    }
}
