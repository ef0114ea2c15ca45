/*
 * Declares the connection side of the partial IConnectableFigure interface. It exposes read-only
 * links to the next and previous figure, settable start and end points, and paired guest and host
 * calls for connecting, reconnecting, reversing and disconnecting.
 */
using System.Xml.Serialization;
using LmCore.Utility;
using System.ComponentModel;
using System.Windows.Media;
using System.Drawing;

namespace LmCore.MarkingData
{
    public partial interface IConnectableFigure
    {
        #region プロパティ
        /// <summary>
        /// Browsable(false) hides this and both link properties from property grids.
        /// </summary>
        [Browsable(false)]
        bool IsConnected { get; }

        [Browsable(false)]
        IConnectableFigure NextFigure { get; }

        [Browsable(false)]
        IConnectableFigure PreviousFigure { get; }

        System.Drawing.Point StartPoint { get; set; }
        System.Drawing.Point EndPoint { get; set; }

        #endregion

        #region メソッド
        /// <summary>
        /// Each guest-taking call has an Accept counterpart that takes the host.
        /// </summary>
        void ConnectBack(IConnectableFigure guest);
        void ConnectForward(IConnectableFigure guest);
        IConnectableFigure AcceptConnectBack(IConnectableFigure host);
        IConnectableFigure AcceptConnectForward(IConnectableFigure host);

        void ReconnectBack();
        void ReconnectForward();

        void Reverse();

        void Disconnect();
        void AcceptDisconnect(IConnectableFigure host);
        #endregion
    }


}
