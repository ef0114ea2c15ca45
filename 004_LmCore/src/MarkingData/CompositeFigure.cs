/*
 * Groups connectable figures into one object whose members are kept in connection order in a
 * linked list. The group reads its position as 0 and treats a position write as a shift of every
 * member. Start and end points and connection calls are passed to the first or last member.
 * AddForward and AddBack connect a guest at one end of the group and then take in the guest's
 * members, or the guest itself, and raise CollectionChanged; a composite guest is emptied in the
 * process. The Disconnect methods remove members and raise a Remove notification listing what
 * left.
 */
using LmCore.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace LmCore.MarkingData
{
	/// <summary>
	/// 複数の図形をグループ化して扱いたいときに利用。
	/// </summary>
	[Serializable]
	public partial class CompositeFigure : MarkingObjectBase, IConnectableFigure
	{
		/// <summary>
		/// Putting NonSerialized on the field keeps handlers out of serialized data, so a
		/// deserialized group starts with no subscribers.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler<CompositeFigureChangedEventArgs> CompositeFigureChanged;

		/// <summary>
		/// The first node is where ConnectForward and AcceptConnectBack act, and the last node is
		/// where ConnectBack and AcceptConnectForward act.
		/// </summary>
		private LinkedList<IConnectableFigure> figureList = new LinkedList<IConnectableFigure>();

		public CompositeFigure()
			: base(string.Empty, MarkingObjectType.COMPOSITE)
		{
		}

		public CompositeFigure(IConnectableFigure figure1)
			: this()
		{
			Initialize(figure1);
		}

		/// <summary>
		/// 座標Xxを0に固定
		/// </summary>
		[Browsable(false)]
		public override int PositionX
		{
			get
			{
				return 0;
			}

			set
			{
				// グループ図形は座標を持たない
				foreach (var item in Items.OfType<MarkingObjectBase>())
				{
					// The value is an offset, since the group reads as 0: setting 10 moves
					// every member 10 along X.
					item.PositionX += value;
				}
			}
		}

		/// <summary>
		/// 座標Yを0に固定
		/// </summary>
		[Browsable(false)]
		public override int PositionY
		{
			get
			{
				return 0;
			}

			set
			{
				// グループ図形は座標を持たない
				foreach (var item in Items.OfType<MarkingObjectBase>())
				{
					// As with PositionX, every member is shifted by the value along Y.
					item.PositionY += value;
				}
			}
		}

		/// <summary>
		/// グループ図形のコネクトは非サポート
		/// </summary>
		[Browsable(false)]
		public bool IsConnected => false;

		/// <summary>
		/// グループ図形の次図形プロパティは非サポート
		/// </summary>
		[Browsable(false)]
		public IConnectableFigure NextFigure => null;

		/// <summary>
		/// グループ図形の前図形プロパティは非サポート
		/// </summary>
		[Browsable(false)]
		public IConnectableFigure PreviousFigure => null;

		/// <summary>
		/// 先頭の図形。空の場合は null。
		/// </summary>
		private IConnectableFigure FirstFigure => this.figureList.First?.Value;

		/// <summary>
		/// 末尾の図形。空の場合は null。
		/// </summary>
		private IConnectableFigure LastFigure => this.figureList.Last?.Value;

		/// <summary>
		/// 先頭図形の始点
		/// </summary>
		[Browsable(false)]
		public System.Drawing.Point StartPoint
		{
			// An empty group reads Point.Empty and ignores writes; EndPoint behaves the same way
			// with the last member.
			get { return this.FirstFigure?.StartPoint ?? System.Drawing.Point.Empty; }
			set { if (this.FirstFigure != null) this.FirstFigure.StartPoint = value; }
		}

		/// <summary>
		/// 末尾図形の終点
		/// </summary>
		[Browsable(false)]
		public System.Drawing.Point EndPoint
		{
			get { return this.LastFigure?.EndPoint ?? System.Drawing.Point.Empty; }
			set { if (this.LastFigure != null) this.LastFigure.EndPoint = value; }
		}

		/// <summary>
		/// 図形のリストを取得
		/// </summary>
		[Browsable(false)]
		public override ReadOnlyCollection<ItemBase> Items => figureList.Select(a => (ItemBase)a).ToList().AsReadOnly();

		public override object Clone()
		{
			var ret = (CompositeFigure)base.Clone();

			// The new list holds the same figure references, so the clone has its own list but
			// shares its members with this group.
			ret.figureList = new LinkedList<IConnectableFigure>(this.figureList);

			return ret;
		}

		/// <summary>
		/// コレクション内の全図形をクリア
		/// </summary>
		internal void Clear()
		{
			this.figureList.Clear();
		}

		/// <summary>
		/// 末尾の図形へ加算する
		/// </summary>
		/// <param name="guest">加算対象</param>
		public void ConnectBack(IConnectableFigure guest)
		{
			var lastFigure = LastFigure;
			// With an empty group nothing is connected and no CompositeFigureChanged event is
			// raised.
			if (lastFigure != null)
			{
				lastFigure.ConnectBack(guest);
				RaiseCompositeFigureChangedEvent(guest);
			}
		}

		/// <summary>
		/// 先頭の図形へ加算する
		/// </summary>
		/// <param name="guest">加算対象</param>
		public void ConnectForward(IConnectableFigure guest)
		{
			var frontFigure = FirstFigure;
			if (frontFigure != null)
			{
				frontFigure.ConnectForward(guest);
			}
			// This call sits outside the null check, so an empty group still raises the event for
			// the guest.
			RaiseCompositeFigureChangedEvent(guest);
		}

		/// <summary>
		/// 末尾の図形への加算を受け付ける
		/// </summary>
		/// <param name="host">加算する図形</param>
		/// <returns>厳密接続できない図形</returns>
		public IConnectableFigure AcceptConnectBack(IConnectableFigure host)
		{
			// 図形を接続
			var rear = FirstFigure?.AcceptConnectBack(host);
			// After the first member accepts the host, every member reconnects forward in list
			// order. An empty group returns null.
			foreach (var item in figureList)
			{
				item.ReconnectForward();
			}

			// 厳密接続できない図形を返却
			return rear;
		}

		/// <summary>
		/// 先頭図形への加算を受け付ける
		/// </summary>
		/// <param name="host">加算する図形</param>
		/// <returns>厳密接続できない図形</returns>
		public IConnectableFigure AcceptConnectForward(IConnectableFigure host)
		{
			// 図形を接続
			var rear = LastFigure?.AcceptConnectForward(host);
			// This mirrors AcceptConnectBack: the last member accepts the host, then the members
			// reconnect backward from last to first.
			var reverseCollection = figureList.Reverse<IConnectableFigure>();
			foreach (var item in reverseCollection)
			{
				item.ReconnectBack();
			}

			// 厳密接続できない図形を返却
			return rear;
		}

		/// <summary>
		/// 切断する
		/// </summary>
		/// <param name="host">切断する図形</param>
		public void AcceptDisconnect(IConnectableFigure host)
		{
		}

		/// <summary>
		/// 未実装
		/// </summary>
		public void ReconnectBack()
		{
		}

		/// <summary>
		/// 未実装
		/// </summary>
		public void ReconnectForward()
		{
		}

		/// <summary>
		/// 図形をコレクションから一旦すべて削除する
		/// </summary>
		public void Disconnect()
		{
			foreach (IConnectableFigure item in this.figureList)
			{
				item.Disconnect();
			}

			// raise event
			RaiseCollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, this.figureList.ToList()));

			// Clearing comes after the event, whose arguments hold a ToList snapshot, so listeners
			// still receive the removed members.
			this.figureList.Clear();
		}

		public List<IConnectableFigure> Disconnect(IConnectableFigure[] figures, Dictionary<MarkingDataBase, MarkingDataBase> oldItems)
		{
			// The Remove notification carries exactly the list DisconnectCore built, which can
			// include figures that were not in this group.
			var removed = DisconnectCore(figures, oldItems);

			// raise event
			RaiseCollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, removed));

			return removed;
		}

		internal override void Add(MarkingDataBase obj)
		{
			base.Add(obj);

			var f = obj as IConnectableFigure;
			if (f != null)
			{
				// base.Add runs first. Only items that implement IConnectableFigure also join the
				// figure list, where AddBack connects them after the current last member.
				this.AddBack(f);
			}
		}

		internal override void InsertMarkingData(int index, MarkingDataBase data)
		{
			throw new NotImplementedException("複合図形は未リリース");
		}

		/// <summary>
		/// 図像グループ先頭へ図形を追加
		/// </summary>
		/// <param name="guest">追加図形</param>
		internal void AddForward(IConnectableFigure guest)
		{
			// Connecting happens before the guest's list is cleared below, so the
			// CompositeFigureChanged event raised here still lists the guest's members.
			ConnectForward(guest);

			// 複合図形の場合はこちらのコレクションにも加える（構造を維持して加える）
			if (guest is CompositeFigure c)
			{
				// The list is reversed before AddFirst so the guest keeps its order at the front.
				// For example, guest [a, b] and group [x] give [b, x] and then [a, b, x]. The Add
				// notification carries the reversed list [b, a].
				var added = c.figureList.Reverse().ToList();
				foreach (var i in added)
				{
					this.figureList.AddFirst(i);
				}

				// 接続先図形を解放
				c.figureList.Clear();

				// raise event
				RaiseCollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, added));
			}
			else
			{
				// 複合図形ではない図形は無条件追加
				this.figureList.AddFirst(guest);

				// raise event
				RaiseCollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, guest));
			}
		}

		/// <summary>
		/// 図像グループ末尾へ図形を追加
		/// </summary>
		/// <param name="guest">追加図形</param>
		internal void AddBack(IConnectableFigure guest)
		{
			// As in AddForward, connecting comes before the guest's list is cleared, so the event
			// still sees its members.
			ConnectBack(guest);

			// 複合図形の場合はこちらのコレクションにも加える（構造を維持して加える）
			if (guest is CompositeFigure c)
			{
				// The snapshot is taken before the clear below so the Add notification still names
				// the moved members. AddLast in guest order keeps that order at the tail.
				var added = c.figureList.ToList();
				foreach (var i in c.figureList)
				{
					this.figureList.AddLast(i);
				}

				// 接続先図形を解放
				c.figureList.Clear();

				// raise event
				RaiseCollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, added));
			}
			else
			{
				// 複合図形ではない図形は無条件追加
				this.figureList.AddLast(guest);

				// raise event
				RaiseCollectionChanged(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, guest));
			}
		}

		public void Reverse()
		{
			// Member order is reversed first, then each member's own direction, so the old last
			// member becomes the first.
			this.figureList = new LinkedList<IConnectableFigure>(this.figureList.Reverse());

			foreach (var item in this.figureList)
			{
				item.Reverse();
			}
		}

		private void Initialize(IConnectableFigure figure1)
		{
			// 複合図形の場合は構造を維持して加える
			if (figure1 is CompositeFigure c)
			{
				// Unlike AddBack, this leaves the source composite's list untouched, so both
				// groups then refer to the same members.
				foreach (var i in c.figureList)
				{
					figureList.AddLast(i);
				}
			}
			else
			{
				// 複合図形ではない図形は無条件追加
				figureList.AddLast(figure1);
			}

			// ベクタ情報は図形コレクションが持っている要素から算出
			this.Vector = new TVVector[0];
		}

		/// <summary>
		/// 図像グループから図像を切断
		/// </summary>
		/// <remarks>
		/// 戻り値:図像コレクションから削除された図像
		/// </remarks>
		private List<IConnectableFigure> DisconnectCore(IConnectableFigure[] figures, Dictionary<MarkingDataBase, MarkingDataBase> args)
		{
			var ret = new List<IConnectableFigure>();

			foreach (var item in figures)
			{
				// 複合図形の場合はこちらのコレクションを漁る
				if (item is CompositeFigure c)
				{
					// A composite argument stands for its members. They are removed from this list
					// without Disconnect or Update being called on them.
					foreach (var i in c.Items.OfType<IConnectableFigure>())
					{
						figureList.Remove(i);
						ret.Add(i);
					}
				}
				else
				{
					// 複合図形ではない図形は無条件削除
					if (args != null && args.TryGetValue((MarkingDataBase)item, out var origin))
					{
						((MarkingDataBase)item).Update(origin);
					}

					// This runs after any restore from args. LinkedList.Remove returns false
					// without error for a figure that was not a member, yet that figure is still
					// added to the result.
					item.Disconnect();
					this.figureList.Remove(item);
					ret.Add(item);
				}
			}

			return ret;
		}

		#region イベント
		private void RaiseCompositeFigureChangedEvent(IConnectableFigure guest)
		{
			// イベント発行
			if (this.CompositeFigureChanged != null)
			{
				// Runs only when there are subscribers. A composite guest reports its members,
				// each cast to Figure, and the cast throws if one is not a Figure. Any other guest
				// goes through an as cast, which gives a null entry when it is not a Figure.
				if (guest is CompositeFigure c)
				{
					this.CompositeFigureChanged.Invoke(this, new CompositeFigureChangedEventArgs(c.figureList.Select(a => (Figure)a).ToArray()));
				}
				else
				{
					this.CompositeFigureChanged.Invoke(this, new CompositeFigureChangedEventArgs(new[] { guest as Figure }));
				}
			}
		}
		#endregion
	}
}
