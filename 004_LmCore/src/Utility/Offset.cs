/*
 * Groups X, Y and Z offsets of one formattable, equatable type with an angle of another and prints
 * them on one line. Default is never assigned, so every member keeps its type's default value.
 */
using System;

namespace LmCore.Utility
{
    /// <summary>
    /// X,Y,Zのオフセット値をまとめた構造体です。
    /// </summary>
    public struct Offset<T1, T2> where T1 : IFormattable, IEquatable<T1> where T2 : IFormattable, IEquatable<T2>
    {
        /// <summary>
        /// デフォルト状態のOffsetを取得します。
        /// </summary>
        public static readonly Offset<T1, T2> Default;

        public T1 X { get; set; }
        public T1 Y { get; set; }
        public T1 Z { get; set; }
        public T2 Angle { get; set; }

        public override string ToString()
        {
            return string.Format("X = {0}, Y = {1}, Z = {2}, Angle = {3}", X, Y, Z, Angle);
        }
    }
}
