/*
 * Declares a sealed class in the base-data namespace that has no members.
 */
using LmData;
using System.Windows;

namespace Navi.Models.BaseData
{
    public sealed class BasicDataManager
    {
    }
}
