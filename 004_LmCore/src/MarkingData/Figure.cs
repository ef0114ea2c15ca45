/*
 * Base for marking figures, holding dashed-line settings and an optional doubly linked chain
 * between connectable figures. Subclasses opt into chaining by overriding IsConnectable to true,
 * and must then implement IConnectableFigure, because every link method casts this to that
 * interface. ConnectBack and ConnectForward ask the guest to accept the link: the guest moves
 * itself relative to the host's end or start point and records the host, while the caller records
 * the guest from the return value. Disconnect unlinks a figure and joins its two neighbours, and
 * the Reconnect methods recompute position after a neighbour changes.
 */
using System;
using System.Linq;
using LmCore.Utility;
using LmData.Properties;
using System.ComponentModel;

namespace LmCore.MarkingData
{
    /// <summary>
    /// 図形オブジェクト.
    /// </summary>
    [Serializable]
    public abstract class Figure : MarkingObjectBase
    {
        /// <summary>
        /// 接続の有無.
        /// </summary>
        private bool isConnected;

        /// <summary>
        /// オブジェクトの一つ前の図形.
        /// </summary>
        private IConnectableFigure previousFigure;

        /// <summary>
        /// オブジェクトの一つ次の図形.
        /// </summary>
        private IConnectableFigure nextFigure;

        /// <summary>
        /// その図形は破線の直線か.
        /// </summary>
        private bool brokenLine;

        /// <summary>
        /// 線端処理.
        /// </summary>
        private Taperless taperless;


        /// <summary>
        /// 線を引く長さ.
        /// </summary>
        private int lineLength = 1000;

        /// <summary>
        /// 切れる長さ.
        /// </summary>
        private int brokenLength = 1000;

        /// <summary>
        /// プロパティの表示順序を定義するenum.
        /// </summary>
        private enum DisplayOrder
        {
            /// <summary>
            /// 図形オブジェクトのタイプ.
            /// </summary>
            FigureObjectType,

            /// <summary>
            /// 破線の直線か.
            /// </summary>
            BrokenLine,

            /// <summary>
            /// 切れる長さ.
            /// </summary>
            BrokenLength,

            /// <summary>
            /// 線を引く長さ.
            /// </summary>
            LineLength
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="name">オブジェクト名</param>
        protected Figure(string name) : base(name, MarkingObjectType.FIGURE)
        {
            // Every figure starts as a straight line; subclasses can replace the type through the
            // protected setter.
            this.FigureObjectType = FigureType.STRAIGHT_LINE;
        }

        /// <summary>
        /// 図形オブジェクトのタイプ.
        /// 要素は予約語.
        /// </summary>
        [LocalizedCategoryName("FigureBaseCat")]
        [PropertyOrder((int)DisplayOrder.FigureObjectType)]
        [LocalizedDisplayName("FigureTypeName")]
        [LocalizedDescription("")]
        public FigureType FigureObjectType { get; protected set; }

        /// <summary>
        /// 破線の直線か.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [LocalizedCategoryName("FigureLineCat")]
        [PropertyOrder((int)DisplayOrder.BrokenLine)]
        [LocalizedDisplayName("FigureBrokenLineName")]
        [LocalizedDescription("")]
        public bool BrokenLine
        {
            get
            {
                return brokenLine;
            }

            set
            {
                brokenLine = value;
                // Because RefreshProperties.All is on this property, a property grid re-reads
                // every property after this change.
                this.RaisePropertyChanged("BrokenLine");
            }
        }

        /// <summary>
        /// 切れる長さ.
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "BrokenLengthMin", "BrokenLengthMax",
            ErrorMessageResourceName="E2018",
            ErrorMessageResourceType=typeof(LmData.Properties.Resources)
            )]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureLineCat")]
        [PropertyOrder((int)DisplayOrder.BrokenLength)]
        [LocalizedDisplayName("FigureBrokenLengthName")]
        [LocalizedDescription("")]
        public int BrokenLength
        {
            get
            {
                return brokenLength;
            }

            set
            {
                // The setter stores any value; the bounds named BrokenLengthMin and
                // BrokenLengthMax, and error E2018, come only from the attribute above.
                brokenLength = value;
                this.RaisePropertyChanged("BrokenLength");
            }
        }

        /// <summary>
        /// 線を引く長さ.
        /// </summary>
        [TypeConverter(typeof(FixedPointConverter))]
        [ShiftableRange(typeof(int), "LineLengthMin", "LineLengthMax",
            ErrorMessageResourceName="E2018",
            ErrorMessageResourceType=typeof(LmData.Properties.Resources)
            )]
        [FixedPoint(3)]
        [LocalizedCategoryName("FigureLineCat")]
        [PropertyOrder((int)DisplayOrder.LineLength)]
        [LocalizedDisplayName("FigureLineLengthName")]
        [LocalizedDescription("")]
        public int LineLength
        {
            get
            {
                return lineLength;
            }

            set
            {
                // As with BrokenLength, there is no check here; the field starts at 1000 and the
                // bounds come from LineLengthMin and LineLengthMax through the attribute.
                lineLength = value;
                this.RaisePropertyChanged("LineLength");
            }
        }

        /// <summary>
        /// 図形間接続が有効かどうか.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsConnectable
        {
            //サブクラスでオーバーライドしていない場合は常にfalse
            get { return false; }
        }

        /// <summary>
        /// 他の図形と接続しているかどうか.<br />
        /// IsConnectableがfalseの場合は常にfalse.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsConnected
        {
            // Both the subclass opt-in and the stored flag must hold, so a figure whose
            // IsConnectable is false reports false even if the flag is still set.
            get { return this.IsConnectable && this.isConnected; }
        }

        /// <summary>
        /// このオブジェクトの次の図形オブジェクトを取得する.
        /// </summary>
        [Browsable(false)]
        public IConnectableFigure NextFigure
        {
            get { return nextFigure; }
            // The protected setter writes the link on this side only; the other figure's back link
            // is not touched.
            protected set { this.nextFigure = value; }
        }

        /// <summary>
        /// このオブジェクトの一つ前の図形オブジェクトを取得する.
        /// </summary>
        [Browsable(false)]
        public IConnectableFigure PreviousFigure
        {
            get { return previousFigure; }
            protected set { this.previousFigure = value; }
        }

        /// <summary>
        /// 図形オブジェクト生成.
        /// </summary>
        /// <param name="type">図形オブジェクトのタイプ</param>
        /// <returns>図形オブジェクト</returns>
        internal static MarkingObjectBase CreateNewFigureObject(FigureType type)
        {
            MarkingObjectBase obj = null;
            // Any FigureType other than STRAIGHT_LINE and POINT falls through the switch, so
            // callers receive null.
            switch (type)
            {
                case FigureType.STRAIGHT_LINE:
                    obj = new StraightLineFigure();
                    break;
                case FigureType.POINT:
                    obj = new PointIrradFigure();
                    break;
            }
            return obj;
        }

        /// <summary>
        /// 後方の図形を自身へ接続しつつ、
        /// 自身に接続している図形を相手の後方へ接続する.
        /// </summary>
        /// <param name="guest">後方へ連結する図形</param>
        public void ConnectBack(IConnectableFigure guest)
        {
            // A non-connectable host throws below; a connectable host does nothing when it already
            // has a next figure or the guest already has a previous one, so existing links are
            // never overwritten.
            if (this.IsConnectable)
            {
                var me = (IConnectableFigure)this;
                if (!(null != this.nextFigure || null != guest.PreviousFigure))
                {
                    // The guest positions itself and stores this as its previous link before
                    // returning itself; if the guest is not connectable it throws, and nextFigure
                    // stays unchanged.
                    this.nextFigure = guest.AcceptConnectBack(me);
                    this.isConnected = true;
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 前方の図形を自身へ接続しつつ、
        /// 自身に接続している図形を相手の前方へ接続する.
        /// </summary>
        /// <param name="guest">前方へ連結する図形</param>
        public void ConnectForward(IConnectableFigure guest)
        {
            // Mirror of ConnectBack: it proceeds only when this has no previous figure and the
            // guest has no next figure.
            if (this.IsConnectable)
            {
                var me = (IConnectableFigure)this;
                if (!(null != this.previousFigure || null != guest.NextFigure))
                {
                    // The guest offsets itself from this figure's start point and links this as
                    // its next figure.
                    this.previousFigure = guest.AcceptConnectForward(me);
                    this.isConnected = true;
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 後方の図形を受け入れながら、後方の図形へ接続する.
        /// </summary>
        /// <param name="host">後方の図形</param>
        /// <returns>自身</returns>
        public IConnectableFigure AcceptConnectBack(IConnectableFigure host)
        {
            if (this.IsConnectable)
            {
                IConnectableFigure connectable = (IConnectableFigure)this;
                // Example: host end X 5000 and own start X 1000 give PositionX 4000; Y is computed
                // the same way.
                this.PositionX = host.EndPoint.X - connectable.StartPoint.X;
                this.PositionY = host.EndPoint.Y - connectable.StartPoint.Y;
                // Only this side's back link is set here; ConnectBack sets its own nextFigure from
                // the returned value.
                this.previousFigure = host;
                this.isConnected = true;
                return connectable;
            }
            else
            {
                throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// 前方の図形を受け入れながら、前方の図形へ接続する.
        /// </summary>
        /// <param name="host">前方の図形</param>
        /// <returns>自身</returns>
        public IConnectableFigure AcceptConnectForward(IConnectableFigure host)
        {
            if (this.IsConnectable)
            {
                IConnectableFigure connectable = (IConnectableFigure)this;
                // The offset is the host's start point minus this figure's end point, e.g. host
                // start X 2000 minus own end X 3000 gives PositionX -1000.
                this.PositionX = host.StartPoint.X - connectable.EndPoint.X;
                this.PositionY = host.StartPoint.Y - connectable.EndPoint.Y;
                this.nextFigure = host;
                this.isConnected = true;
                return connectable;
            }
            else
            {
                throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// 既に後方の図形と接続しているが、後方の図形が変化した場合に使用する.
        /// </summary>
        public void ReconnectBack()
        {
            // Unlike the connect methods, this returns without error when the figure is not
            // connectable or has no next figure.
            if (this.IsConnectable && null != this.nextFigure)
            {
                IConnectableFigure connectable = (IConnectableFigure)this;
                // Recomputes the same offset as AcceptConnectForward against the current next
                // figure's start point.
                this.PositionX = this.nextFigure.StartPoint.X - connectable.EndPoint.X;
                this.PositionY = this.nextFigure.StartPoint.Y - connectable.EndPoint.Y;
            }
        }

        /// <summary>
        /// 既に前方の図形と接続しているが、前方の図形が変化した場合に使用する.
        /// </summary>
        public void ReconnectForward()
        {
            // Skips quietly when not connectable or when no previous figure is linked.
            if (this.IsConnectable && null != this.previousFigure)
            {
                IConnectableFigure connectable = (IConnectableFigure)this;
                // Same offset as AcceptConnectBack, taken from the current previous figure's end
                // point.
                this.PositionX = this.previousFigure.EndPoint.X - connectable.StartPoint.X;
                this.PositionY = this.previousFigure.EndPoint.Y - connectable.StartPoint.Y;
            }
        }

        /// <summary>
        /// 接続を解除する.
        /// </summary>
        public void Disconnect()
        {
            if (this.IsConnectable)
            {
                // For a middle figure, both neighbours first drop their links to this, which
                // clears previous.nextFigure and next.previousFigure so the ConnectBack below
                // passes its null checks; the next figure is then repositioned after the previous
                // one.
                if (null != this.previousFigure && null != this.nextFigure)
                {
                    this.previousFigure.AcceptDisconnect((IConnectableFigure)this);
                    this.nextFigure.AcceptDisconnect((IConnectableFigure)this);
                    this.previousFigure.ConnectBack(this.nextFigure);
                }
                else if (null != this.nextFigure)
                {
                    // Head of a chain: only the next figure has to forget this one.
                    this.nextFigure.AcceptDisconnect((IConnectableFigure)this);
                }
                else if (null != this.previousFigure)
                {
                    // Tail of a chain: only the previous figure is told.
                    this.previousFigure.AcceptDisconnect((IConnectableFigure)this);
                }
                // Own links and the flag are cleared in every connectable case, including a figure
                // that had no links at all.
                this.nextFigure = null;
                this.previousFigure = null;
                this.isConnected = false;
            }
            else
            {
                throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// 相手図形との接続を解除する.
        /// </summary>
        /// <param name="host">相手</param>
        public void AcceptDisconnect(IConnectableFigure host)
        {
            if (this.IsConnectable)
            {
                // Both checks run independently, so a host linked on both sides is removed from
                // both.
                if (this.previousFigure == host)
                {
                    this.previousFigure = null;
                }
                if (this.nextFigure == host)
                {
                    this.nextFigure = null;
                }
                // The flag drops only when no link remains; a figure still joined on its other
                // side stays connected.
                if (null == this.previousFigure && null == this.nextFigure)
                {
                    this.isConnected = false;
                }
            }
            else
            {
                throw new System.InvalidOperationException();
            }
        }
    }
}
