/*
 * Represents a four-part product version with range-checked parts. It also provides the version of
 * the LmData assembly, read once from its file version info and cached in a static field.
 * Instances come only from Current or Parse, since the constructor and setters are private. Both
 * routes assign through the checked setters, so an out-of-range part throws ArgumentException
 * instead of producing a NaviVersion.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace LmCore.Utility
{
    /// <summary>
    /// NaviVersionクラス。
    /// </summary>
    /// <remarks>
    /// LmDataのバージョン情報を保持しています。
    /// </remarks>
    public class NaviVersion
    {
        /// <summary>
        /// キャッシュされた情報
        /// </summary>
        private static NaviVersion CachedVersion;

        private uint major;
        private uint minor;
        private uint build;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        private NaviVersion() { }

        /// <summary>
        /// メジャーバージョン。
        /// </summary>
        public uint Major
        {
            get
            {
                return this.major;
            }
            private set
            {
                // Major accepts 0 to 9, a single decimal digit.
                if (0 <= value && value <= 9)
                {
                    major = value;
                    return;
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// マイナーバージョン。
        /// </summary>
        public uint Minor
        {
            get
            {
                return this.minor;
            }
            private set
            {
                if (0 <= value && value <= 9)
                {
                    minor = value;
                    return;
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// Build。
        /// </summary>
        public uint Build
        {
            get
            {
                return this.build;
            }
            private set
            {
                // Build accepts 0 to 99, unlike the single-digit Major and Minor.
                if (0 <= value && value <= 99)
                {
                    build = value;
                    return;
                }
                else
                {
                    throw new ArgumentException();
                }
            }
        }

        /// <summary>
        /// Revision。
        /// </summary>
        public uint Revision { get; private set; }

        /// <summary>
        /// 現在のアセンブリのバージョン情報を保持したNaviVersionクラスを取得します。
        /// </summary>
        /// <remarks>
        /// このメソッドで取得されるNaviVersionクラスを用いて、参照しているLmDataのバージョンを調べる事ができます。
        /// </remarks>
        public static NaviVersion Current
        {
            get
            {
                // The cache is filled only after the whole object is built, so when the lookup
                // throws nothing is cached and the next call tries again.
                if (CachedVersion == null)
                {
                    var path = AssemblyHelper.GetLmDataAssembly()?.Location;
                    if (string.IsNullOrEmpty(path))
                    {
                        throw new NotImplementedException("LmData.dllが見つかりません。");
                    }
                    var info = FileVersionInfo.GetVersionInfo(path);
                    if (info == null)
                    {
                        throw new NotImplementedException("LmData.dllのファイル情報を取得できません。");
                    }
                    // FileVersionInfo product parts are ints. Each is cast to uint and checked by
                    // the setters, so a product major part of 10 throws ArgumentException here.
                    CachedVersion = new NaviVersion()
                    {
                        Major = (uint)info.ProductMajorPart,
                        Minor = (uint)info.ProductMinorPart,
                        Build = (uint)info.ProductBuildPart,
                        Revision = (uint)info.ProductPrivatePart,
                    };
                }
                return CachedVersion;
            }
        }
        /// <summary>
        /// Reading this runs Current, so it throws in the same cases.
        /// </summary>
        public static string CurrentAsText => NaviVersion.Current.ToString();

        /// <summary>
        /// このNaviVersionをComponentVersionクラスに変換します。
        /// </summary>
        /// <remarks>
        /// 変換できない場合に、ArgumentExceptionが発生します。
        /// </remarks>
        public ComponentVersion ToComponentVersion()
        {
            return new ComponentVersion(this.Major, this.Minor, this.Build);
        }

        /// <summary>
        /// このNaviVersionをSpecVersionクラスに変換します。
        /// </summary>
        /// <remarks>
        /// 変換できない場合に、ArgumentExceptionが発生します。
        /// </remarks>
        public SpecVersion ToSpecVersion()
        {
            return new SpecVersion(this.ToComponentVersion());
        }

        /// <summary>
        /// このクラスのインスタンスを文字列化して返します。
        /// </summary>
        /// <returns>x.x.x.xの形式で、このクラスが表す値を文字列化した結果を返します。</returns>
        public override string ToString()
        {
            // All four parts are printed, so a version parsed as 2.3.15 without a revision prints
            // as 2.3.15.0.
            return string.Format("{0}.{1}.{2}.{3}", this.Major, this.Minor, this.Build, this.Revision);
        }

        /// <summary>
        /// このバージョンを整数値に変換します。
        /// </summary>
        public int ToInt()
        {
            // Example: 2.3.15 gives 2000 + 300 + 15 = 2315. Because Minor is at most 9 and Build
            // at most 99, Minor*100 + Build stays below 1000, so different Major, Minor and Build
            // triples give different numbers. Revision is not included.
            uint value = this.Major * 1000 + this.Minor * 100 + this.Build;
            return (int)value;
        }

        /// <summary>
        /// "x.x.x.x"形式の文字列からNaviVersionを作成します。
        /// </summary>
        /// <returns>3つ未満の値しか得られない場合はnull。</returns>
        public static NaviVersion Parse(string text)
        {
            var values = StringHelper.SplitAsUInt(text, ".", 4).ToArray();
            if (values.Length < 3)
            {
                return null;
            }
            return new NaviVersion()
            {
                Major = values[0],
                Minor = values[1],
                Build = values[2],
                Revision = values.ElementAtOrDefault(3),
            };
        }
    }
}
