/*
 * Edits coordinate-correction settings held in the view model's Sysdata: reference spacings for a
 * square grid of 25, 49 or 81 points, an optional height value, and three separate sets of sampled
 * points. On Loaded, DoLoaded unpacks 16-bit reference halves and packed 32-bit sample words into
 * fields and into three CoordinateCorrectionSample lists built by PopulateBase. The DataGrid shows
 * whichever list the radio buttons pick, and that same list is the one DoCalc, Clear and the CSV
 * import and export work on. Each sample edit queues DoCalc, which redraws the grid on the canvas
 * and, once every shown sample has both ok flags, centres and rotates the points and grades their
 * deviations. Changing the point count or a reference spacing calls PopulateReset, which rebuilds
 * all three lists and so drops their sample values. Nothing is written back to Sysdata until
 * ApplySampleDataAll packs the fields again, from the Apply button or from Close after the user
 * confirms.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media;
using ZenlaLix;
using System.Windows.Controls.Primitives;
using LmCore.Utility;
using Navi.ViewModels;

namespace ZenlaLix.WPF.Dialogs
{    /// <summary>
	/// CoordinateCorrectionEditor.xaml の相互作用ロジック
	/// </summary>
	public partial class CoordinateCorrectionEditor : Dialog, INotifyPropertyChanged
	{
        /// <summary>
        /// Set to true only near the end of DoLoaded, once the fields and lists hold the Sysdata
        /// values; both combo box handlers return at once while it is false, so selection events
        /// raised while the XAML is still being built do not rebuild the lists or mark the data as
        /// changed.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Bit 0 of info_option, read in DoLoaded; PopulateBase shows the dpRefH panel only when it
        /// is nonzero.
        /// </summary>
        public int CCzmo;

        /// <summary>
        /// Copied from info_workarea in DoLoaded and used in two places: as the divisor that turns
        /// a reference spacing into canvas pixels, and to set the largest edge value the edge
        /// setters accept.
        /// </summary>
        private int infowork;
        /// <summary>
        /// The red marker for the selected grid row; ViewerUpdateUserSelection removes the previous
        /// one before it adds a new one, so at most one marker is tracked at a time.
        /// </summary>
        private Ellipse ellipse;
        /// <summary>
        /// Pixel positions of the grid lines across the work area, in ascending order from the left
        /// or top edge, one per column and reused for rows; filled by ViewerUpdate25,
        /// ViewerUpdate49 or ViewerUpdate81 and read by ViewerUpdateUserSelection.
        /// </summary>
        private List<double> ellist;
        /// <summary>
        /// Canvas offset of the work area, added to each ellist position when the marker is placed.
        /// </summary>
        private double elltopleft;
        /// <summary>
        /// Number of points in one row of the current grid: 5, 7 or 9. It divides a list index into
        /// a column and a row for the marker.
        /// </summary>
        private int elldiv;

        /// <summary>
        /// Not a fourth list but a second reference to whichever of the three lists is shown.
        /// DoCalc, DoCalculateResult, ClearButton_Click and both CSV handlers act only on the list
        /// it points to.
        /// </summary>
        public List<CoordinateCorrectionSample> CCSampleList;
        /// <summary>
        /// Each of the three lists holds its own CoordinateCorrectionSample objects in the same
        /// grid order, so an edit in one list never shows up in another; PopulateInit and
        /// ApplySampleDataAll tie list 1, 2 and 3 to the sample1, sample2 and sample3 fields of
        /// Sysdata.
        /// </summary>
        public List<CoordinateCorrectionSample> CCSampleList1;
        public List<CoordinateCorrectionSample> CCSampleList2;
        public List<CoordinateCorrectionSample> CCSampleList3;

        /// <summary>
        /// Raised by DoLoaded only, for the bound properties after they are loaded from Sysdata;
        /// the property setters further down do not raise it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public CoordinateCorrectionEditor()
        {
            InitializeComponent();
            // A capacity of 81 covers the largest grid, 9 by 9, so PopulateBase can fill any grid
            // size without the lists growing.
            CCSampleList1 = new List<CoordinateCorrectionSample>(81);
            CCSampleList2 = new List<CoordinateCorrectionSample>(81);
            CCSampleList3 = new List<CoordinateCorrectionSample>(81);
            // Points the shown list at list 1 from the start, so CCSampleList is never null even
            // before DoLoaded runs.
            CCSampleList = CCSampleList1;
            // The Sysdata values come from the DataContext, which is read in DoLoaded on the
            // Loaded event rather than here.
            Loaded += DoLoaded;
            dgData.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            dgData.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            // This static flag is shared by all sample objects; CSVimport_Click sets it around its
            // read loop, and a new editor begins with it cleared.
            CoordinateCorrectionSample.SuppressValueChanged = false;
        } // CoordinateCorrectionEditor

        // destructor
        ~CoordinateCorrectionEditor()
        {
            // Finalizers run on the garbage collector's thread at no set time; this one only
            // writes a console line.
            Console.WriteLine("Destructor called...");
        } // ~CoordinateCorrectionEditor

        /// <summary>
        /// Runs once the window is loaded. It reads settings and samples from the view model's
        /// Sysdata, builds the lists, announces the bound values, binds list 1 to the grid and runs
        /// a first DoCalc. The order matters: the lists must be filled before loaded is set, and
        /// the count combo must be detached while the properties are announced.
        /// </summary>
        public void DoLoaded(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not a CoordinateCorrectionViewModel the method does nothing,
            // and the dialog keeps its field defaults and empty sample lists.
            if (DataContext is CoordinateCorrectionViewModel vm)
            {
                // These defaults (disabled, 25 points, combo index 0) remain whenever
                // altc_config_machine is zero; in that case the reference spacings also keep their
                // field initialisers.
                CCdisabled = 1;
                CCcount = 25;
                CCindex = 0;
                // Masking with 0x1 keeps only bit 0, so CCzmo is always 0 or 1.
                CCzmo = vm.Sysdata.info_option & 0x1;
                infowork = vm.Sysdata.info_workarea;
                if (vm.Sysdata.altc_config_machine != 0)
                {
                    // CCdisabled is the inverse of bit 0 of altc_config_enable: bit set gives 0
                    // (enabled), bit clear gives 1. ApplySampleDataAll writes it back inverted in
                    // the same way.
                    CCdisabled = ((vm.Sysdata.altc_config_enable & 0x1) != 0) ? 0 : 1;
                    CCcount = vm.Sysdata.altc_config_count;
                    // Turns the point count into the count combo's index: 25 gives 0, 49 gives 1,
                    // 81 gives 2; any other count gives 3, which the check just below treats as
                    // unsupported.
                    CCindex = ((CCcount == 81) ? 2 : ((CCcount == 49) ? 1 : ((CCcount == 25) ? 0 : 3)));
                    // Each reference word holds two 16-bit values, low half first. For example, a
                    // reference_data_0 of 0x1F40_3E80 gives CCedgex25 = 0x3E80 = 16000 and
                    // CCmid0x25 = 0x1F40 = 8000. ApplySampleDataAll packs the same fields into the
                    // same halves.
                    CCedgex25 = (vm.Sysdata.altc_reference_data_0 & 0xFFFF);
                    CCmid0x25 = ((vm.Sysdata.altc_reference_data_0 >> 16) & 0xFFFF);
                    CCedgex49 = (vm.Sysdata.altc_reference_data_2 & 0xFFFF);
                    CCmid2x49 = ((vm.Sysdata.altc_reference_data_2 >> 16) & 0xFFFF);
                    CCmid1x49 = (vm.Sysdata.altc_reference_data_4 & 0xFFFF);
                    CCedgex81 = ((vm.Sysdata.altc_reference_data_4 >> 16) & 0xFFFF);
                    CCmid3x81 = (vm.Sysdata.altc_reference_data_6 & 0xFFFF);
                    CCmid2x81 = ((vm.Sysdata.altc_reference_data_6 >> 16) & 0xFFFF);
                    CCmid1x81 = (vm.Sysdata.altc_reference_data_8 & 0xFFFF);
                    // Unlike the other values, the high half here is not masked, and >> on an int
                    // is an arithmetic shift, so the sign is kept: a high half of 0xF63C gives
                    // -2500, which CCheightS shows as "-2.5".
                    CCheightx = (vm.Sysdata.altc_reference_data_8 >> 16);
                }
                // An unsupported count from the machine falls back to the 25-point grid, so the
                // rest of the code only ever sees 25, 49 or 81 at this point.
                if (CCindex >= 3)
                {
                    CCindex = 0;
                    CCcount = 25;
                }
                // PopulateInit builds the lists and fills them from Sysdata; it has to run before
                // loaded becomes true and before the grid is bound.
                PopulateInit(vm);
                loaded = true;

                // The detach covers the PropertyChanged calls below. If the combo's selection
                // follows CCindex, that change would otherwise reach ComboBox_SelectionChanged,
                // whose PopulateReset rebuilds every list and throws away the samples that were
                // just loaded.
                cmbCount.SelectionChanged -= ComboBox_SelectionChanged;
                // The fields were set directly, without notification, so each bound property is
                // announced here to make its binding read the value loaded from Sysdata. The
                // string properties format the raw integer fields through CCconvert and
                // CCconvertH.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCdisabled"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCindex"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCedgeS25"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCmid0S25"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCedgeS49"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCmid1S49"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCmid2S49"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCedgeS81"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCmid1S81"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCmid2S81"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCmid3S81"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CCheightS"));
                // Binds the grid to list 1 and resets the shown-list reference to it, whichever
                // list was bound before.
                dgData.ItemsSource = CCSampleList = CCSampleList1;
                cmbCount.SelectionChanged += ComboBox_SelectionChanged;
                // The values on screen now equal Sysdata, so nothing is pending; Close_Click only
                // asks about applying when this is true.
                ApplyNeeded = false;
                // Dispatcher.Invoke called from the UI thread runs the delegate at once, so the
                // first drawing and result pass finishes before DoLoaded returns.
                Dispatcher.Invoke((Action) (() => { DoCalc(); }));
            }
        } // DoLoaded


        /// <summary>
        /// Places a red marker on the canvas at the grid point of the grid's current row, or
        /// removes the marker when no cell is selected. It relies on ellist, elltopleft and elldiv
        /// from the last ViewerUpdate call.
        /// </summary>
        private void ViewerUpdateUserSelection()
        {
            int userIndex = -1;
            if (dgData.SelectedCells.Count > 0)
            {
                // The row index of the current item is also the sample's position in the grid
                // order built by PopulateBase.
                userIndex = dgData.Items.IndexOf(dgData.CurrentItem);
            }
            if (userIndex >= 0)
            {
                // The old marker is taken off the canvas before a new one is added, so only one
                // marker is tracked.
                if (ellipse != null)
                {
                    cvView.Children.Remove(ellipse);
                    ellipse = null;
                }
                ellipse = new Ellipse()
                {
                    Width = 20,
                    Height = 20,
                    Fill = Brushes.Red
                };
                // The list index splits into a column (remainder) and a row (quotient) of the
                // elldiv-wide grid. With 25 points (elldiv 5), row 7 gives xi = 2 and yi = 1, so
                // the marker goes to the third vertical line and the second horizontal line.
                int xi = userIndex % elldiv;
                int yi = userIndex / elldiv;
                // Half the marker's size is subtracted so the circle is centred on the point. With
                // elltopleft 100, ellist[2] = 200 and ellist[1] = 120, row 7 puts the marker at
                // left 290 and top 210.
                double px_x = ellist[xi] + elltopleft - ellipse.Width / 2;
                double px_y = ellist[yi] + elltopleft - ellipse.Height / 2;
                Canvas.SetLeft(ellipse, px_x);
                Canvas.SetTop(ellipse, px_y);
                cvView.Children.Add(ellipse);
            }
            else
            {
               // No current row: any existing marker is removed and the field cleared.
               if(ellipse != null)
                {
                    cvView.Children.Remove(ellipse);
                    ellipse = null;
                }
            }
        } // ViewerUpdateUserSelection

        /// <summary>
        /// Adds one black line to the canvas. The end points are given relative to the work area,
        /// and Canvas.SetLeft/SetTop move the whole line by the offset, so callers never add the
        /// offset to each coordinate.
        /// </summary>
        private void ViewerUpdateAddLine(double x1, double y1, double x2, double y2, double xoffset, double yoffset)
        {
            var line = new Line()
            {
                X1 = x1,
                Y1 = y1,
                X2 = x2,
                Y2 = y2,
                Stroke = Brushes.Black
            };
            Canvas.SetLeft(line, xoffset);
            Canvas.SetTop(line, yoffset);
            cvView.Children.Add(line);
        } // ViewerUpdateAddLine

        /// <summary>
        /// Draws the 5 by 5 grid: the centre lines, the square at the edge spacing and the lines at
        /// the middle spacing, then stores the five line positions in ellist for the marker.
        /// </summary>
        private void ViewerUpdate25(double px_topleft, double px_workarea)
        {
            double edgeRaw25 = CCedgex25 * 10;
            // The spacing is scaled by 10 and doubled (one value to each side of the centre), then
            // taken as a share of infowork. With px_workarea 400, infowork 400000 and CCedgex25
            // 16000: 400 * (320000 / 400000) = 320 pixels across.
            double edgePx25 = px_workarea * ((edgeRaw25 * 2) / infowork);
            // Centres the span in the work area: (400 - 320) / 2 = 40, so the edge lines sit at 40
            // and 360 and the centre at 200.
            double edgeTopLeftPx25 = (px_workarea - edgePx25) / 2;
            double edgeBottomRightPx25 = edgePx25 + edgeTopLeftPx25;
            double edgeCenterPx25 = px_workarea / 2;
            // Two centre lines, then the four sides of the edge square. Every line spans only from
            // edge to edge, not the full work area.
            ViewerUpdateAddLine(edgeTopLeftPx25, edgeCenterPx25, edgeBottomRightPx25, edgeCenterPx25, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeCenterPx25, edgeTopLeftPx25, edgeCenterPx25, edgeBottomRightPx25, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx25, edgeTopLeftPx25, edgeBottomRightPx25, edgeTopLeftPx25, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx25, edgeTopLeftPx25, edgeTopLeftPx25, edgeBottomRightPx25, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeBottomRightPx25, edgeBottomRightPx25, edgeBottomRightPx25, edgeTopLeftPx25, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeBottomRightPx25, edgeBottomRightPx25, edgeTopLeftPx25, edgeBottomRightPx25, px_topleft, px_topleft);

            // The same scaling for the middle spacing: CCmid0x25 8000 gives 160 pixels, so lines
            // at 120 and 280.
            double mid0Raw25 = CCmid0x25 * 10;
            double mid0Px25 = px_workarea * ((mid0Raw25 * 2) / infowork);
            double mid0TopLeftPx25 = (px_workarea - mid0Px25) / 2;
            double mid0BottomRightPx25 = mid0Px25 + mid0TopLeftPx25;
            ViewerUpdateAddLine(edgeTopLeftPx25, mid0TopLeftPx25, edgeBottomRightPx25, mid0TopLeftPx25, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid0TopLeftPx25, edgeTopLeftPx25, mid0TopLeftPx25, edgeBottomRightPx25, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx25, mid0BottomRightPx25, edgeBottomRightPx25, mid0BottomRightPx25, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid0BottomRightPx25, edgeTopLeftPx25, mid0BottomRightPx25, edgeBottomRightPx25, px_topleft, px_topleft);

            // Positions in ascending pixel order, which holds because the setters keep the middle
            // spacing below the edge spacing; in the example above this gives 40, 120, 200, 280
            // and 360.
            ellist = new List<double>()
                    {
                        edgeTopLeftPx25,
                        mid0TopLeftPx25,
                        edgeCenterPx25,
                        mid0BottomRightPx25,
                        edgeBottomRightPx25
                    };
            elltopleft = px_topleft;
            elldiv = 5;
        } // ViewerUpdate25

        /// <summary>
        /// Draws the 7 by 7 grid in the same way as ViewerUpdate25, with two middle spacings. The
        /// setters keep CCmid1x49 &lt; CCmid2x49 &lt; CCedgex49, which gives ellist its ascending
        /// order.
        /// </summary>
        private void ViewerUpdate49(double px_topleft, double px_workarea)
        {
            double edgeRaw49 = CCedgex49 * 10;
            double edgePx49 = px_workarea * ((edgeRaw49 * 2) / infowork);
            double edgeTopLeftPx49 = (px_workarea - edgePx49) / 2;
            double edgeBottomRightPx49 = edgePx49 + edgeTopLeftPx49;
            double edgeCenterPx49 = px_workarea / 2;
            ViewerUpdateAddLine(edgeTopLeftPx49, edgeCenterPx49, edgeBottomRightPx49, edgeCenterPx49, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeCenterPx49, edgeTopLeftPx49, edgeCenterPx49, edgeBottomRightPx49, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx49, edgeTopLeftPx49, edgeBottomRightPx49, edgeTopLeftPx49, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx49, edgeTopLeftPx49, edgeTopLeftPx49, edgeBottomRightPx49, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeBottomRightPx49, edgeBottomRightPx49, edgeBottomRightPx49, edgeTopLeftPx49, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeBottomRightPx49, edgeBottomRightPx49, edgeTopLeftPx49, edgeBottomRightPx49, px_topleft, px_topleft);

            // The innermost spacing; it sits closest to the centre line.
            double mid1Raw49 = CCmid1x49 * 10;
            double mid1Px49 = px_workarea * ((mid1Raw49 * 2) / infowork);
            double mid1TopLeftPx49 = (px_workarea - mid1Px49) / 2;
            double mid1BottomRightPx49 = mid1Px49 + mid1TopLeftPx49;
            ViewerUpdateAddLine(edgeTopLeftPx49, mid1TopLeftPx49, edgeBottomRightPx49, mid1TopLeftPx49, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid1TopLeftPx49, edgeTopLeftPx49, mid1TopLeftPx49, edgeBottomRightPx49, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx49, mid1BottomRightPx49, edgeBottomRightPx49, mid1BottomRightPx49, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid1BottomRightPx49, edgeTopLeftPx49, mid1BottomRightPx49, edgeBottomRightPx49, px_topleft, px_topleft);

            // The outer middle spacing, between mid1 and the edge.
            double mid2Raw49 = CCmid2x49 * 10;
            double mid2Px49 = px_workarea * ((mid2Raw49 * 2) / infowork);
            double mid2TopLeftPx49 = (px_workarea - mid2Px49) / 2;
            double mid2BottomRightPx49 = mid2Px49 + mid2TopLeftPx49;
            ViewerUpdateAddLine(edgeTopLeftPx49, mid2TopLeftPx49, edgeBottomRightPx49, mid2TopLeftPx49, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid2TopLeftPx49, edgeTopLeftPx49, mid2TopLeftPx49, edgeBottomRightPx49, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx49, mid2BottomRightPx49, edgeBottomRightPx49, mid2BottomRightPx49, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid2BottomRightPx49, edgeTopLeftPx49, mid2BottomRightPx49, edgeBottomRightPx49, px_topleft, px_topleft);

            // Seven positions from the left or top: edge, mid2 and mid1 before the centre, then
            // the same in mirror order after it.
            ellist = new List<double>()
                    {
                        edgeTopLeftPx49,
                        mid2TopLeftPx49,
                        mid1TopLeftPx49,
                        edgeCenterPx49,
                        mid1BottomRightPx49,
                        mid2BottomRightPx49,
                        edgeBottomRightPx49
                    };
            elltopleft = px_topleft;
            elldiv = 7;
        } // ViewerUpdate49

        /// <summary>
        /// Draws the 9 by 9 grid with three middle spacings; the setters keep mid1 &lt; mid2 &lt;
        /// mid3 &lt; edge, so the lines stay in the order ellist needs.
        /// </summary>
        private void ViewerUpdate81(double px_topleft, double px_workarea)
        {
            double edgeRaw81 = CCedgex81 * 10;
            double edgePx81 = px_workarea * ((edgeRaw81 * 2) / infowork);
            double edgeTopLeftPx81 = (px_workarea - edgePx81) / 2;
            double edgeBottomRightPx81 = edgePx81 + edgeTopLeftPx81;
            double edgeCenterPx81 = px_workarea / 2;
            ViewerUpdateAddLine(edgeTopLeftPx81, edgeCenterPx81, edgeBottomRightPx81, edgeCenterPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeCenterPx81, edgeTopLeftPx81, edgeCenterPx81, edgeBottomRightPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx81, edgeTopLeftPx81, edgeBottomRightPx81, edgeTopLeftPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx81, edgeTopLeftPx81, edgeTopLeftPx81, edgeBottomRightPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeBottomRightPx81, edgeBottomRightPx81, edgeBottomRightPx81, edgeTopLeftPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeBottomRightPx81, edgeBottomRightPx81, edgeTopLeftPx81, edgeBottomRightPx81, px_topleft, px_topleft);

            // Each spacing below adds two horizontal and two vertical lines, placed symmetrically
            // about the centre and running edge to edge.
            double mid1Raw81 = CCmid1x81 * 10;
            double mid1Px81 = px_workarea * ((mid1Raw81 * 2) / infowork);
            double mid1TopLeftPx81 = (px_workarea - mid1Px81) / 2;
            double mid1BottomRightPx81 = mid1Px81 + mid1TopLeftPx81;
            ViewerUpdateAddLine(edgeTopLeftPx81, mid1TopLeftPx81, edgeBottomRightPx81, mid1TopLeftPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid1TopLeftPx81, edgeTopLeftPx81, mid1TopLeftPx81, edgeBottomRightPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx81, mid1BottomRightPx81, edgeBottomRightPx81, mid1BottomRightPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid1BottomRightPx81, edgeTopLeftPx81, mid1BottomRightPx81, edgeBottomRightPx81, px_topleft, px_topleft);

            double mid2Raw81 = CCmid2x81 * 10;
            double mid2Px81 = px_workarea * ((mid2Raw81 * 2) / infowork);
            double mid2TopLeftPx81 = (px_workarea - mid2Px81) / 2;
            double mid2BottomRightPx81 = mid2Px81 + mid2TopLeftPx81;
            ViewerUpdateAddLine(edgeTopLeftPx81, mid2TopLeftPx81, edgeBottomRightPx81, mid2TopLeftPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid2TopLeftPx81, edgeTopLeftPx81, mid2TopLeftPx81, edgeBottomRightPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx81, mid2BottomRightPx81, edgeBottomRightPx81, mid2BottomRightPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid2BottomRightPx81, edgeTopLeftPx81, mid2BottomRightPx81, edgeBottomRightPx81, px_topleft, px_topleft);

            double mid3Raw81 = CCmid3x81 * 10;
            double mid3Px81 = px_workarea * ((mid3Raw81 * 2) / infowork);
            double mid3TopLeftPx81 = (px_workarea - mid3Px81) / 2;
            double mid3BottomRightPx81 = mid3Px81 + mid3TopLeftPx81;
            ViewerUpdateAddLine(edgeTopLeftPx81, mid3TopLeftPx81, edgeBottomRightPx81, mid3TopLeftPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid3TopLeftPx81, edgeTopLeftPx81, mid3TopLeftPx81, edgeBottomRightPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(edgeTopLeftPx81, mid3BottomRightPx81, edgeBottomRightPx81, mid3BottomRightPx81, px_topleft, px_topleft);
            ViewerUpdateAddLine(mid3BottomRightPx81, edgeTopLeftPx81, mid3BottomRightPx81, edgeBottomRightPx81, px_topleft, px_topleft);

            // Nine positions in ascending order: edge, mid3, mid2, mid1, centre, then the mirror
            // of the same.
            ellist = new List<double>()
                    {
                        edgeTopLeftPx81,
                        mid3TopLeftPx81,
                        mid2TopLeftPx81,
                        mid1TopLeftPx81,
                        edgeCenterPx81,
                        mid1BottomRightPx81,
                        mid2BottomRightPx81,
                        mid3BottomRightPx81,
                        edgeBottomRightPx81
                    };
            elltopleft = px_topleft;
            elldiv = 9;
        } // ViewerUpdate81

        /// <summary>
        /// Clears the canvas and draws the work-area frame and the grid for the current count. Only
        /// the canvas width is used, so the drawing is square.
        /// </summary>
        private void ViewerUpdate()
        {
            // Clearing also takes any marker off the canvas; callers follow with
            // ViewerUpdateUserSelection to draw it again.
            cvView.Children.Clear();
            // A sixth of the width is left on each side and four sixths form the work area: a
            // canvas 600 wide gives an offset of 100 and a 400-pixel square.
            double px_topleft = cvView.ActualWidth/6;
            double px_workarea = px_topleft * 4;
            var rect = new Rectangle()
            {
                Stroke = Brushes.LightGray,
                Width = px_workarea,
                Height = px_workarea
            };
            Canvas.SetLeft(rect, px_topleft);
            Canvas.SetTop(rect, px_topleft);
            cvView.Children.Add(rect);

            // Any count other than 81 or 49 draws the 25-point grid, matching DoLoaded's fallback.
            if (CCcount == 81)
            {
                ViewerUpdate81(px_topleft, px_workarea);
            }
            else if(CCcount == 49)
            {
                ViewerUpdate49(px_topleft, px_workarea);
            }
            else // 25
            {
                ViewerUpdate25(px_topleft, px_workarea);
            }
        } // ViewerUpdate

        /// <summary>
        /// Sets panel visibility for the current state and rebuilds all three sample lists for
        /// CCcount, with grid offsets taken from the reference spacings. Any sample values held
        /// before are discarded; only PopulateInit refills them from Sysdata afterwards.
        /// </summary>
        private void PopulateBase()
        {
            // The sample grid and reference panels are hidden, not collapsed, while disabled, so
            // the dialog layout stays the same.
            if (CCdisabled != 0)
            {
                grSampleData.Visibility = Visibility.Hidden;
                spRefSetting.Visibility = Visibility.Hidden;
            }
            else
            {
                grSampleData.Visibility = Visibility.Visible;
                spRefSetting.Visibility = Visibility.Visible;
            }

            List<int> indexSrc;
            List<int> indexDst;
            // Only the reference editors that belong to the chosen count are visible.
            if (CCcount == 81)
            {
                dp25edge.Visibility = dp25mid0.Visibility = Visibility.Collapsed;
                dp49mid1.Visibility = dp49mid2.Visibility = dp49edge.Visibility = Visibility.Collapsed;
                dp81edge.Visibility = dp81mid1.Visibility=dp81mid2.Visibility=dp81mid3.Visibility = Visibility.Visible;
                // indexDst runs from +edge down to -edge and indexSrc from -edge up to +edge; each
                // has 9, 7 or 5 entries, so their product is CCcount.
                indexDst = new List<int>() { CCedgex81, CCmid3x81, CCmid2x81, CCmid1x81, 0, -CCmid1x81, -CCmid2x81, -CCmid3x81, -CCedgex81 };
                indexSrc = new List<int>() { -CCedgex81, -CCmid3x81, -CCmid2x81, -CCmid1x81, 0, CCmid1x81, CCmid2x81, CCmid3x81, CCedgex81 };
            }
            else if(CCcount == 49)
            {
                dp25edge.Visibility = dp25mid0.Visibility = Visibility.Collapsed;
                dp49mid1.Visibility = dp49mid2.Visibility = dp49edge.Visibility = Visibility.Visible;
                dp81edge.Visibility = dp81mid1.Visibility = dp81mid2.Visibility = dp81mid3.Visibility = Visibility.Collapsed;
                indexDst = new List<int>() { CCedgex49, CCmid2x49, CCmid1x49, 0, -CCmid1x49, -CCmid2x49, -CCedgex49 };
                indexSrc = new List<int>() { -CCedgex49, -CCmid2x49, -CCmid1x49, 0, CCmid1x49, CCmid2x49, CCedgex49 };
            }
            else
            {
                dp25edge.Visibility = dp25mid0.Visibility = Visibility.Visible;
                dp49mid1.Visibility = dp49mid2.Visibility = dp49edge.Visibility = Visibility.Collapsed;
                dp81edge.Visibility = dp81mid1.Visibility = dp81mid2.Visibility = dp81mid3.Visibility = Visibility.Collapsed;
                indexDst = new List<int>() { CCedgex25, CCmid0x25, 0, -CCmid0x25, -CCedgex25 };
                indexSrc = new List<int>() { -CCedgex25, -CCmid0x25, 0, CCmid0x25, CCedgex25 };
            }

            // The height editor is shown only when bit 0 of info_option was set.
            dpRefH.Visibility = (CCzmo == 0) ? Visibility.Collapsed: Visibility.Visible;
            // The lists are cleared and refilled rather than replaced, so the DataGrid and
            // CCSampleList keep pointing at the same list objects; callers call Items.Refresh
            // because a List<T> sends no change notices.
            CCSampleList1.Clear();
            CCSampleList2.Clear();
            CCSampleList3.Clear();
            // Sample numbers start at 1 and run to CCcount, the same across all three lists.
            int pindex = 1;
            // The outer loop walks indexDst and the inner loop walks indexSrc, so one full inner
            // sweep makes one grid row. The inner value goes in as the second constructor argument
            // and the outer value as the third.
            foreach (var xi in indexDst)
            {
                foreach (var yi in indexSrc)
                {
                    // Three separate objects are created for each point, one per list, each with
                    // both handlers attached, so a change in any list triggers recalculation and
                    // error reporting.
                    CoordinateCorrectionSample css = new CoordinateCorrectionSample(pindex, yi, xi);
                    css.SampleValueChanged += HandleSampleValueChanged;
                    css.SampleValueError += HandleSampleValueError;
                    CCSampleList1.Add(css);
                    css = new CoordinateCorrectionSample(pindex, yi, xi);
                    css.SampleValueChanged += HandleSampleValueChanged;
                    css.SampleValueError += HandleSampleValueError;
                    CCSampleList2.Add(css);
                    css = new CoordinateCorrectionSample(pindex, yi, xi);
                    css.SampleValueChanged += HandleSampleValueChanged;
                    css.SampleValueError += HandleSampleValueError;
                    CCSampleList3.Add(css);
                    pindex++;
                }
            }

        } // PopulateBase

        /// <summary>
        /// Unpacks the signed 15-bit offset from bits 0 to 14 of a packed sample word and adds the
        /// grid coordinate times 10. Together with LoadSampleListY it reverses ApplySampleData.
        /// </summary>
        private uint LoadSampleListX(int xi, int v)
        {
            uint res = (uint)(v & 0x7FFF);
            // Sign extension: when bit 14 is set, all higher bits are filled. A low field of
            // 0x7FF6 becomes 0xFFFFFFF6, which is -10, so offsets run from -16384 to 16383.
            if ((res & 0x0000_4000) != 0)
                res |= 0xFFFF_8000;
            // The sum wraps in uint arithmetic and the caller casts it back to int, which gives
            // the signed result: offset -10 with xi 80 yields 790.
            return res + (uint)(xi * 10);
        } // LoadSampleListX

        /// <summary>
        /// Same as LoadSampleListX but for bits 16 to 30; masking with 0x7FFF after the shift drops
        /// bit 31, which is the Y ok flag.
        /// </summary>
        private uint LoadSampleListY(int yi, int v)
        {
            uint res = (uint)((v >> 16) & 0x7FFF);
            if ((res & 0x0000_4000) != 0)
                res |= 0xFFFF_8000;
            return res + (uint)(yi * 10);
        } // LoadSampleListY
        /// <summary>
        /// Fills entry n of list 1 from one packed word. Bit 15 is the X ok flag and bit 31 the Y
        /// ok flag; the 15-bit offsets go through LoadSampleListX and LoadSampleListY.
        /// </summary>
        private void LoadSampleList1(int n, int v)
        {
            CCSampleList1[n].Xs = (int)LoadSampleListX(CCSampleList1[n].Xi, v);
            CCSampleList1[n].Ys = (int)LoadSampleListY(CCSampleList1[n].Yi, v);
            // DoCalc computes results only when every shown sample has both flags set, so these
            // bits decide whether a loaded grid is evaluated.
            CCSampleList1[n].Xok = ((v & 0x0000_8000) != 0);
            CCSampleList1[n].Yok = ((v & 0x8000_0000) != 0);
        } // LoadSampleList1

        /// <summary>
        /// Same unpacking as LoadSampleList1, for list 2.
        /// </summary>
        private void LoadSampleList2(int n, int v)
        {
            CCSampleList2[n].Xs = (int)LoadSampleListX(CCSampleList2[n].Xi, v);
            CCSampleList2[n].Ys = (int)LoadSampleListY(CCSampleList2[n].Yi, v);
            CCSampleList2[n].Xok = ((v & 0x0000_8000) != 0);
            CCSampleList2[n].Yok = ((v & 0x8000_0000) != 0);
        } // LoadSampleList2

        /// <summary>
        /// Same unpacking as LoadSampleList1, for list 3.
        /// </summary>
        private void LoadSampleList3(int n, int v)
        {
            CCSampleList3[n].Xs = (int)LoadSampleListX(CCSampleList3[n].Xi, v);
            CCSampleList3[n].Ys = (int)LoadSampleListY(CCSampleList3[n].Yi, v);
            CCSampleList3[n].Xok = ((v & 0x0000_8000) != 0);
            CCSampleList3[n].Yok = ((v & 0x8000_0000) != 0);
        } // LoadSampleList3


        /// <summary>
        /// Rebuilds the lists and then fills each from Sysdata; list entry n is always read from
        /// field data_2n of the matching sample set, so 25 points read fields 0 to 48 and 81 points
        /// read 0 to 160.
        /// </summary>
        private void PopulateInit(CoordinateCorrectionViewModel vm)
        {
            PopulateBase();
            LoadSampleList1(0, vm.Sysdata.altc_sample1_data_0);
            LoadSampleList1(1, vm.Sysdata.altc_sample1_data_2);
            LoadSampleList1(2, vm.Sysdata.altc_sample1_data_4);
            LoadSampleList1(3, vm.Sysdata.altc_sample1_data_6);
            LoadSampleList1(4, vm.Sysdata.altc_sample1_data_8);
            LoadSampleList1(5, vm.Sysdata.altc_sample1_data_10);
            LoadSampleList1(6, vm.Sysdata.altc_sample1_data_12);
            LoadSampleList1(7, vm.Sysdata.altc_sample1_data_14);
            LoadSampleList1(8, vm.Sysdata.altc_sample1_data_16);
            LoadSampleList1(9, vm.Sysdata.altc_sample1_data_18);
            LoadSampleList1(10, vm.Sysdata.altc_sample1_data_20);
            LoadSampleList1(11, vm.Sysdata.altc_sample1_data_22);
            LoadSampleList1(12, vm.Sysdata.altc_sample1_data_24);
            LoadSampleList1(13, vm.Sysdata.altc_sample1_data_26);
            LoadSampleList1(14, vm.Sysdata.altc_sample1_data_28);
            LoadSampleList1(15, vm.Sysdata.altc_sample1_data_30);
            LoadSampleList1(16, vm.Sysdata.altc_sample1_data_32);
            LoadSampleList1(17, vm.Sysdata.altc_sample1_data_34);
            LoadSampleList1(18, vm.Sysdata.altc_sample1_data_36);
            LoadSampleList1(19, vm.Sysdata.altc_sample1_data_38);
            LoadSampleList1(20, vm.Sysdata.altc_sample1_data_40);
            LoadSampleList1(21, vm.Sysdata.altc_sample1_data_42);
            LoadSampleList1(22, vm.Sysdata.altc_sample1_data_44);
            LoadSampleList1(23, vm.Sysdata.altc_sample1_data_46);
            LoadSampleList1(24, vm.Sysdata.altc_sample1_data_48);
            // Entries 25 to 48 are read only for 49 or 81 points, and the nested block reads
            // entries 49 to 80 only for 81, so no index past the end of a 25- or 49-entry list is
            // touched.
            if (CCcount > 25)
            {
                LoadSampleList1(25, vm.Sysdata.altc_sample1_data_50);
                LoadSampleList1(26, vm.Sysdata.altc_sample1_data_52);
                LoadSampleList1(27, vm.Sysdata.altc_sample1_data_54);
                LoadSampleList1(28, vm.Sysdata.altc_sample1_data_56);
                LoadSampleList1(29, vm.Sysdata.altc_sample1_data_58);
                LoadSampleList1(30, vm.Sysdata.altc_sample1_data_60);
                LoadSampleList1(31, vm.Sysdata.altc_sample1_data_62);
                LoadSampleList1(32, vm.Sysdata.altc_sample1_data_64);
                LoadSampleList1(33, vm.Sysdata.altc_sample1_data_66);
                LoadSampleList1(34, vm.Sysdata.altc_sample1_data_68);
                LoadSampleList1(35, vm.Sysdata.altc_sample1_data_70);
                LoadSampleList1(36, vm.Sysdata.altc_sample1_data_72);
                LoadSampleList1(37, vm.Sysdata.altc_sample1_data_74);
                LoadSampleList1(38, vm.Sysdata.altc_sample1_data_76);
                LoadSampleList1(39, vm.Sysdata.altc_sample1_data_78);
                LoadSampleList1(40, vm.Sysdata.altc_sample1_data_80);
                LoadSampleList1(41, vm.Sysdata.altc_sample1_data_82);
                LoadSampleList1(42, vm.Sysdata.altc_sample1_data_84);
                LoadSampleList1(43, vm.Sysdata.altc_sample1_data_86);
                LoadSampleList1(44, vm.Sysdata.altc_sample1_data_88);
                LoadSampleList1(45, vm.Sysdata.altc_sample1_data_90);
                LoadSampleList1(46, vm.Sysdata.altc_sample1_data_92);
                LoadSampleList1(47, vm.Sysdata.altc_sample1_data_94);
                LoadSampleList1(48, vm.Sysdata.altc_sample1_data_96);
                if (CCcount > 49)
                {
                    LoadSampleList1(49, vm.Sysdata.altc_sample1_data_98);
                    LoadSampleList1(50, vm.Sysdata.altc_sample1_data_100);
                    LoadSampleList1(51, vm.Sysdata.altc_sample1_data_102);
                    LoadSampleList1(52, vm.Sysdata.altc_sample1_data_104);
                    LoadSampleList1(53, vm.Sysdata.altc_sample1_data_106);
                    LoadSampleList1(54, vm.Sysdata.altc_sample1_data_108);
                    LoadSampleList1(55, vm.Sysdata.altc_sample1_data_110);
                    LoadSampleList1(56, vm.Sysdata.altc_sample1_data_112);
                    LoadSampleList1(57, vm.Sysdata.altc_sample1_data_114);
                    LoadSampleList1(58, vm.Sysdata.altc_sample1_data_116);
                    LoadSampleList1(59, vm.Sysdata.altc_sample1_data_118);
                    LoadSampleList1(60, vm.Sysdata.altc_sample1_data_120);
                    LoadSampleList1(61, vm.Sysdata.altc_sample1_data_122);
                    LoadSampleList1(62, vm.Sysdata.altc_sample1_data_124);
                    LoadSampleList1(63, vm.Sysdata.altc_sample1_data_126);
                    LoadSampleList1(64, vm.Sysdata.altc_sample1_data_128);
                    LoadSampleList1(65, vm.Sysdata.altc_sample1_data_130);
                    LoadSampleList1(66, vm.Sysdata.altc_sample1_data_132);
                    LoadSampleList1(67, vm.Sysdata.altc_sample1_data_134);
                    LoadSampleList1(68, vm.Sysdata.altc_sample1_data_136);
                    LoadSampleList1(69, vm.Sysdata.altc_sample1_data_138);
                    LoadSampleList1(70, vm.Sysdata.altc_sample1_data_140);
                    LoadSampleList1(71, vm.Sysdata.altc_sample1_data_142);
                    LoadSampleList1(72, vm.Sysdata.altc_sample1_data_144);
                    LoadSampleList1(73, vm.Sysdata.altc_sample1_data_146);
                    LoadSampleList1(74, vm.Sysdata.altc_sample1_data_148);
                    LoadSampleList1(75, vm.Sysdata.altc_sample1_data_150);
                    LoadSampleList1(76, vm.Sysdata.altc_sample1_data_152);
                    LoadSampleList1(77, vm.Sysdata.altc_sample1_data_154);
                    LoadSampleList1(78, vm.Sysdata.altc_sample1_data_156);
                    LoadSampleList1(79, vm.Sysdata.altc_sample1_data_158);
                    LoadSampleList1(80, vm.Sysdata.altc_sample1_data_160);
                }
            }
            // List 2 follows the same index-to-field mapping and count limits from the sample2
            // fields.
            LoadSampleList2(0, vm.Sysdata.altc_sample2_data_0);
            LoadSampleList2(1, vm.Sysdata.altc_sample2_data_2);
            LoadSampleList2(2, vm.Sysdata.altc_sample2_data_4);
            LoadSampleList2(3, vm.Sysdata.altc_sample2_data_6);
            LoadSampleList2(4, vm.Sysdata.altc_sample2_data_8);
            LoadSampleList2(5, vm.Sysdata.altc_sample2_data_10);
            LoadSampleList2(6, vm.Sysdata.altc_sample2_data_12);
            LoadSampleList2(7, vm.Sysdata.altc_sample2_data_14);
            LoadSampleList2(8, vm.Sysdata.altc_sample2_data_16);
            LoadSampleList2(9, vm.Sysdata.altc_sample2_data_18);
            LoadSampleList2(10, vm.Sysdata.altc_sample2_data_20);
            LoadSampleList2(11, vm.Sysdata.altc_sample2_data_22);
            LoadSampleList2(12, vm.Sysdata.altc_sample2_data_24);
            LoadSampleList2(13, vm.Sysdata.altc_sample2_data_26);
            LoadSampleList2(14, vm.Sysdata.altc_sample2_data_28);
            LoadSampleList2(15, vm.Sysdata.altc_sample2_data_30);
            LoadSampleList2(16, vm.Sysdata.altc_sample2_data_32);
            LoadSampleList2(17, vm.Sysdata.altc_sample2_data_34);
            LoadSampleList2(18, vm.Sysdata.altc_sample2_data_36);
            LoadSampleList2(19, vm.Sysdata.altc_sample2_data_38);
            LoadSampleList2(20, vm.Sysdata.altc_sample2_data_40);
            LoadSampleList2(21, vm.Sysdata.altc_sample2_data_42);
            LoadSampleList2(22, vm.Sysdata.altc_sample2_data_44);
            LoadSampleList2(23, vm.Sysdata.altc_sample2_data_46);
            LoadSampleList2(24, vm.Sysdata.altc_sample2_data_48);
            if (CCcount > 25)
            {
                LoadSampleList2(25, vm.Sysdata.altc_sample2_data_50);
                LoadSampleList2(26, vm.Sysdata.altc_sample2_data_52);
                LoadSampleList2(27, vm.Sysdata.altc_sample2_data_54);
                LoadSampleList2(28, vm.Sysdata.altc_sample2_data_56);
                LoadSampleList2(29, vm.Sysdata.altc_sample2_data_58);
                LoadSampleList2(30, vm.Sysdata.altc_sample2_data_60);
                LoadSampleList2(31, vm.Sysdata.altc_sample2_data_62);
                LoadSampleList2(32, vm.Sysdata.altc_sample2_data_64);
                LoadSampleList2(33, vm.Sysdata.altc_sample2_data_66);
                LoadSampleList2(34, vm.Sysdata.altc_sample2_data_68);
                LoadSampleList2(35, vm.Sysdata.altc_sample2_data_70);
                LoadSampleList2(36, vm.Sysdata.altc_sample2_data_72);
                LoadSampleList2(37, vm.Sysdata.altc_sample2_data_74);
                LoadSampleList2(38, vm.Sysdata.altc_sample2_data_76);
                LoadSampleList2(39, vm.Sysdata.altc_sample2_data_78);
                LoadSampleList2(40, vm.Sysdata.altc_sample2_data_80);
                LoadSampleList2(41, vm.Sysdata.altc_sample2_data_82);
                LoadSampleList2(42, vm.Sysdata.altc_sample2_data_84);
                LoadSampleList2(43, vm.Sysdata.altc_sample2_data_86);
                LoadSampleList2(44, vm.Sysdata.altc_sample2_data_88);
                LoadSampleList2(45, vm.Sysdata.altc_sample2_data_90);
                LoadSampleList2(46, vm.Sysdata.altc_sample2_data_92);
                LoadSampleList2(47, vm.Sysdata.altc_sample2_data_94);
                LoadSampleList2(48, vm.Sysdata.altc_sample2_data_96);
                if (CCcount > 49)
                {
                    LoadSampleList2(49, vm.Sysdata.altc_sample2_data_98);
                    LoadSampleList2(50, vm.Sysdata.altc_sample2_data_100);
                    LoadSampleList2(51, vm.Sysdata.altc_sample2_data_102);
                    LoadSampleList2(52, vm.Sysdata.altc_sample2_data_104);
                    LoadSampleList2(53, vm.Sysdata.altc_sample2_data_106);
                    LoadSampleList2(54, vm.Sysdata.altc_sample2_data_108);
                    LoadSampleList2(55, vm.Sysdata.altc_sample2_data_110);
                    LoadSampleList2(56, vm.Sysdata.altc_sample2_data_112);
                    LoadSampleList2(57, vm.Sysdata.altc_sample2_data_114);
                    LoadSampleList2(58, vm.Sysdata.altc_sample2_data_116);
                    LoadSampleList2(59, vm.Sysdata.altc_sample2_data_118);
                    LoadSampleList2(60, vm.Sysdata.altc_sample2_data_120);
                    LoadSampleList2(61, vm.Sysdata.altc_sample2_data_122);
                    LoadSampleList2(62, vm.Sysdata.altc_sample2_data_124);
                    LoadSampleList2(63, vm.Sysdata.altc_sample2_data_126);
                    LoadSampleList2(64, vm.Sysdata.altc_sample2_data_128);
                    LoadSampleList2(65, vm.Sysdata.altc_sample2_data_130);
                    LoadSampleList2(66, vm.Sysdata.altc_sample2_data_132);
                    LoadSampleList2(67, vm.Sysdata.altc_sample2_data_134);
                    LoadSampleList2(68, vm.Sysdata.altc_sample2_data_136);
                    LoadSampleList2(69, vm.Sysdata.altc_sample2_data_138);
                    LoadSampleList2(70, vm.Sysdata.altc_sample2_data_140);
                    LoadSampleList2(71, vm.Sysdata.altc_sample2_data_142);
                    LoadSampleList2(72, vm.Sysdata.altc_sample2_data_144);
                    LoadSampleList2(73, vm.Sysdata.altc_sample2_data_146);
                    LoadSampleList2(74, vm.Sysdata.altc_sample2_data_148);
                    LoadSampleList2(75, vm.Sysdata.altc_sample2_data_150);
                    LoadSampleList2(76, vm.Sysdata.altc_sample2_data_152);
                    LoadSampleList2(77, vm.Sysdata.altc_sample2_data_154);
                    LoadSampleList2(78, vm.Sysdata.altc_sample2_data_156);
                    LoadSampleList2(79, vm.Sysdata.altc_sample2_data_158);
                    LoadSampleList2(80, vm.Sysdata.altc_sample2_data_160);
                }
            }
            // List 3 follows the same pattern from the sample3 fields.
            LoadSampleList3(0, vm.Sysdata.altc_sample3_data_0);
            LoadSampleList3(1, vm.Sysdata.altc_sample3_data_2);
            LoadSampleList3(2, vm.Sysdata.altc_sample3_data_4);
            LoadSampleList3(3, vm.Sysdata.altc_sample3_data_6);
            LoadSampleList3(4, vm.Sysdata.altc_sample3_data_8);
            LoadSampleList3(5, vm.Sysdata.altc_sample3_data_10);
            LoadSampleList3(6, vm.Sysdata.altc_sample3_data_12);
            LoadSampleList3(7, vm.Sysdata.altc_sample3_data_14);
            LoadSampleList3(8, vm.Sysdata.altc_sample3_data_16);
            LoadSampleList3(9, vm.Sysdata.altc_sample3_data_18);
            LoadSampleList3(10, vm.Sysdata.altc_sample3_data_20);
            LoadSampleList3(11, vm.Sysdata.altc_sample3_data_22);
            LoadSampleList3(12, vm.Sysdata.altc_sample3_data_24);
            LoadSampleList3(13, vm.Sysdata.altc_sample3_data_26);
            LoadSampleList3(14, vm.Sysdata.altc_sample3_data_28);
            LoadSampleList3(15, vm.Sysdata.altc_sample3_data_30);
            LoadSampleList3(16, vm.Sysdata.altc_sample3_data_32);
            LoadSampleList3(17, vm.Sysdata.altc_sample3_data_34);
            LoadSampleList3(18, vm.Sysdata.altc_sample3_data_36);
            LoadSampleList3(19, vm.Sysdata.altc_sample3_data_38);
            LoadSampleList3(20, vm.Sysdata.altc_sample3_data_40);
            LoadSampleList3(21, vm.Sysdata.altc_sample3_data_42);
            LoadSampleList3(22, vm.Sysdata.altc_sample3_data_44);
            LoadSampleList3(23, vm.Sysdata.altc_sample3_data_46);
            LoadSampleList3(24, vm.Sysdata.altc_sample3_data_48);
            if (CCcount > 25)
            {
                LoadSampleList3(25, vm.Sysdata.altc_sample3_data_50);
                LoadSampleList3(26, vm.Sysdata.altc_sample3_data_52);
                LoadSampleList3(27, vm.Sysdata.altc_sample3_data_54);
                LoadSampleList3(28, vm.Sysdata.altc_sample3_data_56);
                LoadSampleList3(29, vm.Sysdata.altc_sample3_data_58);
                LoadSampleList3(30, vm.Sysdata.altc_sample3_data_60);
                LoadSampleList3(31, vm.Sysdata.altc_sample3_data_62);
                LoadSampleList3(32, vm.Sysdata.altc_sample3_data_64);
                LoadSampleList3(33, vm.Sysdata.altc_sample3_data_66);
                LoadSampleList3(34, vm.Sysdata.altc_sample3_data_68);
                LoadSampleList3(35, vm.Sysdata.altc_sample3_data_70);
                LoadSampleList3(36, vm.Sysdata.altc_sample3_data_72);
                LoadSampleList3(37, vm.Sysdata.altc_sample3_data_74);
                LoadSampleList3(38, vm.Sysdata.altc_sample3_data_76);
                LoadSampleList3(39, vm.Sysdata.altc_sample3_data_78);
                LoadSampleList3(40, vm.Sysdata.altc_sample3_data_80);
                LoadSampleList3(41, vm.Sysdata.altc_sample3_data_82);
                LoadSampleList3(42, vm.Sysdata.altc_sample3_data_84);
                LoadSampleList3(43, vm.Sysdata.altc_sample3_data_86);
                LoadSampleList3(44, vm.Sysdata.altc_sample3_data_88);
                LoadSampleList3(45, vm.Sysdata.altc_sample3_data_90);
                LoadSampleList3(46, vm.Sysdata.altc_sample3_data_92);
                LoadSampleList3(47, vm.Sysdata.altc_sample3_data_94);
                LoadSampleList3(48, vm.Sysdata.altc_sample3_data_96);
                if (CCcount > 49)
                {
                    LoadSampleList3(49, vm.Sysdata.altc_sample3_data_98);
                    LoadSampleList3(50, vm.Sysdata.altc_sample3_data_100);
                    LoadSampleList3(51, vm.Sysdata.altc_sample3_data_102);
                    LoadSampleList3(52, vm.Sysdata.altc_sample3_data_104);
                    LoadSampleList3(53, vm.Sysdata.altc_sample3_data_106);
                    LoadSampleList3(54, vm.Sysdata.altc_sample3_data_108);
                    LoadSampleList3(55, vm.Sysdata.altc_sample3_data_110);
                    LoadSampleList3(56, vm.Sysdata.altc_sample3_data_112);
                    LoadSampleList3(57, vm.Sysdata.altc_sample3_data_114);
                    LoadSampleList3(58, vm.Sysdata.altc_sample3_data_116);
                    LoadSampleList3(59, vm.Sysdata.altc_sample3_data_118);
                    LoadSampleList3(60, vm.Sysdata.altc_sample3_data_120);
                    LoadSampleList3(61, vm.Sysdata.altc_sample3_data_122);
                    LoadSampleList3(62, vm.Sysdata.altc_sample3_data_124);
                    LoadSampleList3(63, vm.Sysdata.altc_sample3_data_126);
                    LoadSampleList3(64, vm.Sysdata.altc_sample3_data_128);
                    LoadSampleList3(65, vm.Sysdata.altc_sample3_data_130);
                    LoadSampleList3(66, vm.Sysdata.altc_sample3_data_132);
                    LoadSampleList3(67, vm.Sysdata.altc_sample3_data_134);
                    LoadSampleList3(68, vm.Sysdata.altc_sample3_data_136);
                    LoadSampleList3(69, vm.Sysdata.altc_sample3_data_138);
                    LoadSampleList3(70, vm.Sysdata.altc_sample3_data_140);
                    LoadSampleList3(71, vm.Sysdata.altc_sample3_data_142);
                    LoadSampleList3(72, vm.Sysdata.altc_sample3_data_144);
                    LoadSampleList3(73, vm.Sysdata.altc_sample3_data_146);
                    LoadSampleList3(74, vm.Sysdata.altc_sample3_data_148);
                    LoadSampleList3(75, vm.Sysdata.altc_sample3_data_150);
                    LoadSampleList3(76, vm.Sysdata.altc_sample3_data_152);
                    LoadSampleList3(77, vm.Sysdata.altc_sample3_data_154);
                    LoadSampleList3(78, vm.Sysdata.altc_sample3_data_156);
                    LoadSampleList3(79, vm.Sysdata.altc_sample3_data_158);
                    LoadSampleList3(80, vm.Sysdata.altc_sample3_data_160);
                }
            }
            // The values were put into existing objects, so the grid is refreshed to show them.
            dgData.Items.Refresh();
        } // PopulateInit

        /// <summary>
        /// Used after the count or a reference spacing changes. It rebuilds the lists with new grid
        /// offsets, which drops all entered samples, marks the change as pending and redraws the
        /// canvas. It does not call DoCalc; the fresh samples have no values yet.
        /// </summary>
        private void PopulateReset()
        {
            PopulateBase();
            dgData.Items.Refresh();
            ApplyNeeded = true;
            ViewerUpdate();
            ViewerUpdateUserSelection();
        } // PopulateReset

        /// <summary>
        /// Raised by any sample in any of the three lists. It marks the change as pending and
        /// queues a recalculation of the shown list.
        /// </summary>
        public void HandleSampleValueChanged(object sender, EventArgs e)
        {
            ApplyNeeded = true;
            // BeginInvoke queues DoCalc rather than running it inside the sample's change
            // notification, so the redraw and grid refresh run after the current edit has
            // finished.
            Dispatcher.BeginInvoke((Action)(() => { DoCalc(); }));
        } // HandleSampleValueChanged

        /// <summary>
        /// Reports an out-of-range sample value. The arguments are taken as a SampleError, and its
        /// val is scaled by 1/1000 and widened by 16 on each side: a val of 5000 gives the range
        /// -11 to 21.
        /// </summary>
        public void HandleSampleValueError(object sender, EventArgs e)
        {
            var f = e as SampleError;
            float min1 = f.val / 1000.0f - 16.0f;
            float max1 = f.val / 1000.0f + 16.0f;
            // Queued with BeginInvoke so the modal dialog opens after the sample's own handling
            // returns.
            Dispatcher.BeginInvoke((Action)(() => { ErrorDialog(min1, max1); }));
        } // HandleSampleValueError

        /// <summary>
        /// Redraws the canvas and marker, and recalculates results for the shown list only when
        /// every one of its samples has both ok flags set. The selected cell is kept across the
        /// grid refresh.
        /// </summary>
        public void DoCalc()
        {
            ViewerUpdate();
            ViewerUpdateUserSelection();
            // A single incomplete sample stops the method before any results are computed, so
            // results from an earlier pass remain in place.
            foreach (var cs in CCSampleList)
            {
                if (!cs.Xok || !cs.Yok)
                    return;
            }
            // Items.Refresh resets the grid's current cell, so the row and column are saved before
            // it and set again after.
            int save_y = -1;
            int save_x = -1;
            if (dgData.SelectedCells.Count > 0)
            {
                save_y = dgData.Items.IndexOf(dgData.CurrentItem);
                save_x = dgData.SelectedCells[0].Column.DisplayIndex;
            }
            // Computes Xr, Yr, Xe, Ye and the grade flags of every shown sample.
            DoCalculateResult();
            dgData.Items.Refresh();
            if (save_y >= CCcount)
            {
                save_y = CCcount;
            }
            // The cell is set again only when a cell was selected before the refresh.
            if (save_y >= 0 && save_x >= 0)
                dgData.CurrentCell = new DataGridCellInfo(dgData.Items[save_y], dgData.Columns[save_x]);
        } // DoCalc

        /// <summary>
        /// Moves the shown samples so the centre point is at the origin, turns them so the line
        /// from the middle of the last row to the middle of the first row points along +Y, then
        /// grades each point's distance from its nominal grid position.
        /// </summary>
        public void DoCalculateResult()
        {
            // The centre, middle-of-first-row and middle-of-last-row indices for an n by n grid
            // are n*n/2, n/2 and n*(n-1)+n/2: 40, 4 and 76 for 81 points; 24, 3 and 45 for 49; 12,
            // 2 and 22 for 25.
            int indexc = (CCcount == 81) ? 40 : ((CCcount == 49) ? 24 : 12);
            int indexh = (CCcount == 81) ? 4 : ((CCcount == 49) ? 3 : 2);
            int indexv = (CCcount == 81) ? 76 : ((CCcount == 49) ? 45 : 22);
            int comx = CCSampleList[indexc].Xs;
            int comy = CCSampleList[indexc].Ys;
            // Sized for the largest grid so one allocation fits any count.
            double[] sxr = new double[81];
            double[] syr = new double[81];
            int cnt = 0;
            // Each sample is made relative to the centre sample, so the centre's own result is (0,
            // 0).
            foreach (var cs in CCSampleList)
            {
                sxr[cnt] = cs.Xs - comx;
                syr[cnt] = cs.Ys - comy;
                cnt++;
            }
            double dsxr = sxr[indexh];
            double dsyr = syr[indexh];
            double hsxr = sxr[indexv];
            double hsyr = syr[indexv];
            // Atan2 gets the X difference first, so the angle is measured from the Y axis. For a
            // vector (10, 1000), the angle is about 0.01 radians.
            double degree = Math.Atan2(dsxr - hsxr, dsyr - hsyr);
            cnt = 0;
            while (cnt < CCcount)
            {
                double xtarr = sxr[cnt];
                double ytarr = syr[cnt];
                // A rotation by that angle makes the reference vector's X part zero: with a = r
                // sin θ and b = r cos θ, x' = a cos θ - b sin θ = 0 and y' = r. The example vector
                // (10, 1000) turns into about (0, 1000.05).
                sxr[cnt] = xtarr * Math.Cos(degree) - ytarr * Math.Sin(degree);
                syr[cnt] = xtarr * Math.Sin(degree) + ytarr * Math.Cos(degree);
                cnt++;
            }
            cnt = 0;
            foreach (var cs in CCSampleList)
            {
                // Rounding to three decimals and then casting to int truncates toward zero, except
                // that values within 0.0005 of the next integer move up to it: 12.7 gives 12,
                // while 12.9996 gives 13.
                cs.Xr = (int)Math.Round(sxr[cnt], 3);
                cs.Yr = (int)Math.Round(syr[cnt], 3);
                // The deviation is the result minus the nominal position, the grid coordinate
                // times 10, in the same units as Xs.
                cs.Xe = cs.Xr - cs.Xi * 10;
                cs.Ye = cs.Yr - cs.Yi * 10;
                cs.Rok = true;
                // Grades: within 100 either way is OK, 1000 or more is NG, and values between set
                // neither flag.
                cs.XeOK = (Math.Abs(cs.Xe) <= 100);
                cs.YeOK = (Math.Abs(cs.Ye) <= 100);
                cs.XeNG = (Math.Abs(cs.Xe) >= 1000);
                cs.YeNG = (Math.Abs(cs.Ye) >= 1000);
                cnt++;
            }
        } // DoCalculateResult

        /// <summary>
        /// Shows the sample grid and reference panels when "ON" is picked and hides them otherwise,
        /// and marks a pending change. CCdisabled itself is not changed in this method.
        /// </summary>
        private void CmbEnable_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!loaded)
                return;
            // Only the first newly selected item is read, and its Content is expected to be a
            // string.
            ComboBoxItem selectedItem = (ComboBoxItem)e.AddedItems[0];
            string header = (string)selectedItem.Content;
            if (header.Equals("ON"))
            {
                grSampleData.Visibility = Visibility.Visible;
                spRefSetting.Visibility = Visibility.Visible;
            }
            else
            {
                grSampleData.Visibility = Visibility.Hidden;
                spRefSetting.Visibility = Visibility.Hidden;
            }
            ApplyNeeded = true;
        } // CmbEnable_SelectionChanged

        /// <summary>
        /// Handles a new point count: parses the item text as the count and rebuilds everything for
        /// it. All entered samples in all three lists are discarded by PopulateReset.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!loaded)
                return;
            ComboBoxItem selectedItem = (ComboBoxItem)e.AddedItems[0];
            string header = selectedItem.Content as string;
            // Int32.Parse needs the item text to be a number such as "25", "49" or "81".
            CCcount = Int32.Parse(header);
            PopulateReset();
        } // ComboBox_SelectionChanged

        /// <summary>
        /// Shows list 1 and recalculates with it. The null check covers a Checked event raised
        /// before the grid field is set, as can happen while InitializeComponent is building the
        /// controls.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (dgData != null)
            {
                // The DataGrid and CCSampleList are switched together, so DoCalc and the CSV
                // handlers always act on the list being shown.
                dgData.ItemsSource = CCSampleList = CCSampleList1;
                dgData?.Items.Refresh();
                Dispatcher.Invoke((Action) (() => {DoCalc(); }));
            }
        } // RadioButton_Checked
        /// <summary>
        /// Same as RadioButton_Checked, for list 2.
        /// </summary>
        private void RadioButton_Checked_1(object sender, RoutedEventArgs e)
        {
            if (dgData != null)
            {
                dgData.ItemsSource = CCSampleList = CCSampleList2;
                dgData?.Items.Refresh();
                Dispatcher.Invoke((Action) (() => { DoCalc(); }));
            }
        } // RadioButton_Checked_1
        /// <summary>
        /// Same as RadioButton_Checked, for list 3.
        /// </summary>
        private void RadioButton_Checked_2(object sender, RoutedEventArgs e)
        {
            if (dgData != null)
            {
                dgData.ItemsSource = CCSampleList = CCSampleList3;
                dgData?.Items.Refresh();
                Dispatcher.Invoke((Action) (() => { DoCalc(); }));
            }
        } // RadioButton_Checked_2
        /// <summary>
        /// Double-clicking a text box selects all of its text.
        /// </summary>
        private void TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox b)
            {
                b.SelectAll();
            }
        } // TextBox_MouseDoubleClick
        /// <summary>
        /// Selects all text whenever a text box gains keyboard focus, by mouse or keyboard.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (sender is TextBox b)
            {
                b.SelectAll();
            }
        } // TextBox_GotKeyboardFocus
        /// <summary>
        /// The first click on an unfocused text box is marked handled so it does not put the caret
        /// in and clear the selection; focusing it then fires GotKeyboardFocus, which selects all
        /// text.
        /// </summary>
        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox b = sender as TextBox;
            if (b != null && !b.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                b.Focus();
            }
        } // TextBox_PreviewMouseLeftButtonDown

        /// <summary>
        /// Formats a value kept in hundredths with one decimal: 16000 gives "160.0", 8044 gives
        /// "80.4". A setter can store two decimals while this shows only one.
        /// </summary>
        private string CCconvert(int v)
        {
            double value = Math.Round((double)v / 100, 1);
            return String.Format("{0:F1}",value);
        } // CCconvert

        /// <summary>
        /// Static, so while one error dialog is open in any editor, further error requests are
        /// dropped rather than stacked.
        /// </summary>
        private static bool IsErrorShowing = false;
        private void ErrorDialog(float min, float max)
        {
            if (!IsErrorShowing)
            {
                IsErrorShowing = true;
                var errdlg = new CoordCorrectionErrorDialog(){min=min,max=max, Owner = this};
                // ShowDialog blocks until the dialog closes, so the flag stays true for the whole
                // time it is shown.
                errdlg.ShowDialog();
                IsErrorShowing = false;
            }
        } // ErrorDialog

        /// <summary>
        /// Parses a float and checks it against [min, max], showing the error dialog for a parse
        /// failure or a value outside the range. float.TryParse uses the current culture's number
        /// format.
        /// </summary>
        private bool TryParseCheck(string val, out float res, float min, float max)
        {
            bool R = float.TryParse(val, out float v);
            if (R == false)
            {
                // On a parse failure the method returns false with res set to 0 and skips the
                // range checks.
                Dispatcher.Invoke((Action)(() => { ErrorDialog(min, max); }));
                res = 0.0F;
                return R;
            }
            if (v > max)
            {
                R = false;
                Dispatcher.Invoke((Action)(() => { ErrorDialog(min, max); }));
            }
            if (v < min)
            {
                R = false;
                Dispatcher.Invoke((Action)(() => { ErrorDialog(min, max); }));
            }
            // res holds the parsed value even when it is out of range; callers only use it when
            // true is returned.
            res = v;
            return R;
        } // TryParseCheck

        /// <summary>
        /// The inner spacing of the 25-point grid, shown with one decimal and stored in hundredths.
        /// </summary>
        public string CCmid0S25
        {
            get { return CCconvert(CCmid0x25); }
            // Accepted from 1.0 up to 0.1 below the edge; with CCedgex25 16000 the largest value
            // is 159.9. "80.4" is stored as 8040, and PopulateReset then rebuilds the grid and
            // drops the samples.
            set { if (TryParseCheck(value, out float v, 1.0f, (float)CCedgex25/100-0.1f)) { CCmid0x25 = (int)Math.Round(v * 100, 0); PopulateReset(); } }
        } // CCmid0S25

        /// <summary>
        /// The outer spacing of the 25-point grid; the lower bound keeps it at least 0.1 above the
        /// middle spacing.
        /// </summary>
        public string CCedgeS25
        {
            get { return CCconvert(CCedgex25); }
            // The upper bound makes the widest edge fill the drawn work area. With infowork 400000
            // the limit is 200.0001; 200.0 stores 20000, and ViewerUpdate25 then computes 20000 *
            // 10 * 2 / 400000 = 1, the full width. The extra 0.0001 lets the exact limit pass the
            // float comparison.
            set { if (TryParseCheck(value, out float v, (float)CCmid0x25/100+0.1f, (float)infowork*0.0005f+0.0001f)) { CCedgex25 = (int)Math.Round(v * 100, 0); PopulateReset(); } }
        } // CCedgeS25

        /// <summary>
        /// For 49 points the bounds chain mid1 &lt; mid2 &lt; edge, each step at least 0.1, which
        /// keeps the grid lines and ellist in ascending order.
        /// </summary>
        public string CCmid1S49
        {
            get { return CCconvert(CCmid1x49); }
            set { if (TryParseCheck(value, out float v, 1.0f, (float)CCmid2x49 / 100 - 0.1f)) { CCmid1x49 = (int)Math.Round(v * 100, 0); PopulateReset(); } }
        } // CCmid1S49

        /// <summary>
        /// Bounded by the neighbours on both sides: at least 0.1 above mid1 and 0.1 below the edge.
        /// </summary>
        public string CCmid2S49
        {
            get { return CCconvert(CCmid2x49);  }
            set { if (TryParseCheck(value, out float v, (float)CCmid1x49 / 100 + 0.1f, (float)CCedgex49 / 100 - 0.1f)) { CCmid2x49 = (int)Math.Round(v * 100, 0); PopulateReset(); } }
        } // CCmid2S49

        /// <summary>
        /// Same edge limit from infowork as CCedgeS25, and at least 0.1 above mid2.
        /// </summary>
        public string CCedgeS49
        {
            get { return CCconvert(CCedgex49); }
            set { if (TryParseCheck(value, out float v, (float)CCmid2x49 / 100 + 0.1f, (float)infowork * 0.0005f + 0.0001f)) { CCedgex49 = (int)Math.Round(v * 100, 0); PopulateReset(); } }
        } // CCedgeS49

        /// <summary>
        /// For 81 points the chain is mid1 &lt; mid2 &lt; mid3 &lt; edge; mid1 starts at 1.0.
        /// </summary>
        public string CCmid1S81
        {
            get { return CCconvert(CCmid1x81); }
            set { if (TryParseCheck(value, out float v, 1.0f, (float)CCmid2x81 / 100 - 0.1f)) { CCmid1x81 = (int)Math.Round(v * 100, 0); PopulateReset(); } }
        } // CCmid1S81

        /// <summary>
        /// Kept strictly between mid1 and mid3.
        /// </summary>
        public string CCmid2S81
        {
            get { return CCconvert(CCmid2x81); }
            set { if (TryParseCheck(value, out float v, (float)CCmid1x81 / 100 + 0.1f, (float)CCmid3x81 / 100 - 0.1f)) { CCmid2x81 = (int)Math.Round(v * 100, 0); PopulateReset(); } }
        } // CCmid2S81

        /// <summary>
        /// Kept strictly between mid2 and the edge.
        /// </summary>
        public string CCmid3S81
        {
            get { return CCconvert(CCmid3x81);  }
            set { if (TryParseCheck(value, out float v, (float)CCmid2x81 / 100 + 0.1f, (float)CCedgex81 / 100 - 0.1f)) { CCmid3x81= (int)Math.Round(v * 100, 0); PopulateReset(); } }
        } // CCmid3S81

        /// <summary>
        /// Same infowork-based limit as the other edge setters, and at least 0.1 above mid3.
        /// </summary>
        public string CCedgeS81
        {
            get { return CCconvert(CCedgex81); }
            set { if (TryParseCheck(value, out float v, (float)CCmid3x81 / 100 + 0.1f, (float)infowork * 0.0005f + 0.0001f)) { CCedgex81 = (int)Math.Round(v * 100, 0); PopulateReset(); } }
        } // CCedgeS81

        /// <summary>
        /// Formats a value in thousandths with as few decimals as needed, from one to three: 2500
        /// gives "2.5", 2550 gives "2.55", 2555 gives "2.555", and -2500 gives "-2.5".
        /// </summary>
        private string CCconvertH(int v)
        {
            double value = Math.Round((double)v / 1000, 3);
            // 0x64 is 100, so a multiple of 100 needs only one decimal; the next branch covers
            // multiples of 10.
            if (v % 0x64 == 0)
            {
                return String.Format("{0:F1}", value);
            }
            else if (v % 10 == 0)
            {
                return String.Format("{0:F2}", value);
            }
            return String.Format("{0:F3}", value);
        } // CCconvertH

        /// <summary>
        /// The height value, in thousandths. Setting it only marks a pending change; it does not
        /// rebuild the lists, so samples are kept.
        /// </summary>
        public string CCheightS
        {
            get {   return CCconvertH(CCheightx); }
            // The range of about plus or minus 25 keeps the stored value within -25000 to 25000,
            // which fits the signed 16-bit high half it is packed into; DoLoaded's arithmetic
            // shift gets the sign back.
            set { if (TryParseCheck(value, out float v, -25.0001f, +25.0001f)) { CCheightx = (int)Math.Round(v * 1000, 0); ApplyNeeded = true; } }
        } // CCheightS

        /// <summary>
        /// The count combo's index, derived from CCcount in DoLoaded; ComboBox_SelectionChanged
        /// changes CCcount but not this value.
        /// </summary>
        public int CCindex { get; set; }
        /// <summary>
        /// 0 means enabled; starts disabled until DoLoaded reads the enable bit.
        /// </summary>
        public int CCdisabled { get; set; } = 1;
        /// <summary>
        /// Grid size, 25, 49 or 81; it picks the drawing, the list size, the result indices and how
        /// many Sysdata fields are read and written.
        /// </summary>
        public int CCcount = 25;
        /// <summary>
        /// Spacings in hundredths, used until DoLoaded reads Sysdata from a configured machine:
        /// 8000 shows as "80.0". The defaults keep the order mid &lt; edge that the setters keep.
        /// </summary>
        public int CCmid0x25 = 8000;
        public int CCedgex25 = 16000;
        public int CCmid1x49 = 5000;
        public int CCmid2x49 = 10000;
        public int CCedgex49 = 15000;
        public int CCmid1x81 = 4000;
        public int CCmid2x81 = 8000;
        public int CCmid3x81 = 12000;
        public int CCedgex81 = 16000;
        /// <summary>
        /// True when the editor holds changes not yet written to Sysdata; Close_Click asks whether
        /// to apply only when it is set.
        /// </summary>
        public bool ApplyNeeded = false;
        /// <summary>
        /// Height in thousandths, packed into the high half of reference_data_8.
        /// </summary>
        public int CCheightx = 0;

        /// <summary>
        /// Clears the sampled values and all flags of the shown list only; the other two lists keep
        /// their data. The reference spacings and grid offsets are left as they are.
        /// </summary>
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (var cs in CCSampleList)
            {
                cs.Xs = 0;
                cs.Ys = 0;
                cs.Xok = false;
                cs.Yok = false;
                cs.Rok = false;
                cs.XeOK = false;
                cs.YeOK = false;
                cs.XeNG = false;
                cs.YeNG = false;
            }
            try
            {
                // A refresh failure is only logged, so the clear still counts as a pending change.
                dgData.Items.Refresh();
            }
            catch
            {
                Console.WriteLine("Failed to refresh dgdata for some reason");
            }
            ApplyNeeded = true;
            // With every ok flag now false, DoCalc only redraws; no results are computed.
            Dispatcher.Invoke((Action)(() => { DoCalc(); }));
        } // ClearButton_Click

        /// <summary>
        /// Writes the shown list to a CSV file: a header line with the format name, format number
        /// and program version, a column header line, then one line per sample from its string
        /// properties. Only the list being shown is written.
        /// </summary>
        private void CSVexport_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CoordinateCorrectionViewModel;
            if(vm.Sysdata != null)
            {
                // The save dialog comes from Windows Forms and offers "data.csv" as the default
                // name.
                var savfile = new System.Windows.Forms.SaveFileDialog()
                {
                    FileName = "data.csv",
                    Filter = "CSV files | *.csv",
                    DefaultExt = "csv"
                };
                if (savfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        StreamWriter streamWriter = new StreamWriter(savfile.FileName, false);
                        streamWriter.WriteLine("CoordCorrectionCSV,1,NAVISmartVersion,{0}", NaviVersion.CurrentAsText);
                        streamWriter.WriteLine("Xi,Yi,Xs,Ys,Xr,Yr,Xe,Ye");
                        // Columns are written in the order Xi, Yi, Xs, Ys, Xr, Yr, Xe, Ye, so the
                        // sampled values sit in columns 2 and 3, where CSVimport_Click reads them.
                        foreach (var cs in CCSampleList)
                        {
                            streamWriter.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7}", cs.XiS, cs.YiS, cs.XsS, cs.YsS, cs.XrS, cs.YrS, cs.XeS, cs.YeS);
                        }
                        streamWriter.Close();
                    }
                    catch
                    {
                        // Any error while opening or writing the file is reported with the
                        // dialog's file-already-open warning.
                        var errdlg = new CoordCorrectionErrorDialog(){warn_file_already_open=true, Owner = this};
                        errdlg?.ShowDialog();
                    }
                }
            }
        } // CSVexport_Click

        /// <summary>
        /// Reads sampled values from a CSV file into the shown list, by position in file order,
        /// then refreshes and recalculates once.
        /// </summary>
        private void CSVimport_Click(object sender, RoutedEventArgs e)
        {
            var loadfile = new System.Windows.Forms.OpenFileDialog()
            {
                Filter = "CSV files | *.csv",
                DefaultExt = "csv",
            };
            if (loadfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                int n = 0;
                // FileShare.ReadWrite lets the file be read even while another program has it open
                // for writing.
                FileStream fileStream = new FileStream(loadfile.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                using (StreamReader streamReader = new StreamReader(fileStream))
                {
                    // Skips everything up to and including the line whose first field is "Xi"; if
                    // no such line exists this loop reads the whole file and nothing is imported.
                    while (!streamReader.EndOfStream)
                    {
                        string line = streamReader.ReadLine();
                        string[] values = line.Split(',');
                        if (values[0].Equals("Xi"))
                        { break; }
                    }
                    // Set around the loop so the many property writes fall under the static flag;
                    // one DoCalc follows the loop instead.
                    CoordinateCorrectionSample.SuppressValueChanged = true;
                    while (!streamReader.EndOfStream)
                    {
                        string line = streamReader.ReadLine();
                        string[] values = line.Split(',');
                        // Only the third and fourth fields are used; lines with fewer than four
                        // fields, and lines beyond the list's length, are skipped.
                        if (n < CCSampleList.Count && values.Length >= 4)
                        {
                            CCSampleList[n].XsS = values[2];
                            CCSampleList[n].YsS = values[3];
                        }
                        // The position advances for skipped short lines too, so a short line
                        // leaves its sample unchanged rather than shifting the rest.
                        n++;
                    }
                    CoordinateCorrectionSample.SuppressValueChanged = false;
                }
                try
                {
                    dgData.Items.Refresh();
                }
                catch
                {
                    Console.WriteLine("Failed to refresh dgdata for some reason");
                }
                ApplyNeeded = true;
                // Refreshes and recalculates once for the whole import.
                Dispatcher.Invoke((Action)(() => { DoCalc(); }));
            }
        } // CSVImport_Click
        /// <summary>
        /// Packs one sample into the 32-bit word that LoadSampleListX and LoadSampleListY read: the
        /// deviation from the nominal position in bits 0 to 14 and 16 to 30, the X ok flag in bit
        /// 15 and the Y ok flag in bit 31.
        /// </summary>
        private int ApplySampleData(CoordinateCorrectionSample cs)
        {
            int xe = cs.Xs - cs.Xi * 10;
            int ye = cs.Ys - cs.Yi * 10;
            // Each offset keeps only 15 bits, so only offsets from -16384 to 16383 survive a round
            // trip. Example: Xi 80 and Xs 790 give -10, which becomes 0x7FF6, or 0xFFF6 with the X
            // ok flag set.
            uint res = (uint)((xe & 0x7FFF) | ((ye & 0x7FFF) << 16));
            if (cs.Xok)
                res |= 0x0000_8000;
            if (cs.Yok)
                res |= 0x8000_0000;
            return (int)res;
        } // ApplySampleData
        /// <summary>
        /// Writes the enable flag, count, reference words and all three sample lists into the view
        /// model's Sysdata. It only writes the fields; sending them is left to the view model's
        /// ApplyCommand.
        /// </summary>
        private void ApplySampleDataAll()
        {
            var vm = DataContext as CoordinateCorrectionViewModel;
            if (vm.Sysdata != null)
            {
                // Inverse of DoLoaded's read: CCdisabled 0 writes 1.
                vm.Sysdata.altc_config_enable = (CCdisabled == 0) ? 1 : 0;
                vm.Sysdata.altc_config_count = CCcount;
                // & binds tighter than |, so each word is (low value & 0xFFFF) | (high value <<
                // 16), the same halves DoLoaded reads back.
                vm.Sysdata.altc_reference_data_0 = CCedgex25 & 0xFFFF | (CCmid0x25 << 16);
                vm.Sysdata.altc_reference_data_2 = CCedgex49 & 0xFFFF | (CCmid2x49 << 16);
                vm.Sysdata.altc_reference_data_4 = CCmid1x49 & 0xFFFF | (CCedgex81 << 16);
                vm.Sysdata.altc_reference_data_6 = CCmid3x81 & 0xFFFF | (CCmid2x81 << 16);
                // The height goes into the high half unmasked, so a negative height fills the top
                // bits as DoLoaded's arithmetic shift expects.
                vm.Sysdata.altc_reference_data_8 = CCmid1x81 & 0xFFFF | (CCheightx << 16);
                // List entry n goes to field data_2n, as in PopulateInit; fields beyond CCcount
                // samples are left as they were.
                vm.Sysdata.altc_sample1_data_0 = ApplySampleData(CCSampleList1[0]);
                vm.Sysdata.altc_sample1_data_2 = ApplySampleData(CCSampleList1[1]);
                vm.Sysdata.altc_sample1_data_4 = ApplySampleData(CCSampleList1[2]);
                vm.Sysdata.altc_sample1_data_6 = ApplySampleData(CCSampleList1[3]);
                vm.Sysdata.altc_sample1_data_8 = ApplySampleData(CCSampleList1[4]);
                vm.Sysdata.altc_sample1_data_10 = ApplySampleData(CCSampleList1[5]);
                vm.Sysdata.altc_sample1_data_12 = ApplySampleData(CCSampleList1[6]);
                vm.Sysdata.altc_sample1_data_14 = ApplySampleData(CCSampleList1[7]);
                vm.Sysdata.altc_sample1_data_16 = ApplySampleData(CCSampleList1[8]);
                vm.Sysdata.altc_sample1_data_18 = ApplySampleData(CCSampleList1[9]);
                vm.Sysdata.altc_sample1_data_20 = ApplySampleData(CCSampleList1[10]);
                vm.Sysdata.altc_sample1_data_22 = ApplySampleData(CCSampleList1[11]);
                vm.Sysdata.altc_sample1_data_24 = ApplySampleData(CCSampleList1[12]);
                vm.Sysdata.altc_sample1_data_26 = ApplySampleData(CCSampleList1[13]);
                vm.Sysdata.altc_sample1_data_28 = ApplySampleData(CCSampleList1[14]);
                vm.Sysdata.altc_sample1_data_30 = ApplySampleData(CCSampleList1[15]);
                vm.Sysdata.altc_sample1_data_32 = ApplySampleData(CCSampleList1[16]);
                vm.Sysdata.altc_sample1_data_34 = ApplySampleData(CCSampleList1[17]);
                vm.Sysdata.altc_sample1_data_36 = ApplySampleData(CCSampleList1[18]);
                vm.Sysdata.altc_sample1_data_38 = ApplySampleData(CCSampleList1[19]);
                vm.Sysdata.altc_sample1_data_40 = ApplySampleData(CCSampleList1[20]);
                vm.Sysdata.altc_sample1_data_42 = ApplySampleData(CCSampleList1[21]);
                vm.Sysdata.altc_sample1_data_44 = ApplySampleData(CCSampleList1[22]);
                vm.Sysdata.altc_sample1_data_46 = ApplySampleData(CCSampleList1[23]);
                vm.Sysdata.altc_sample1_data_48 = ApplySampleData(CCSampleList1[24]);
                if (CCcount > 25)
                {
                    vm.Sysdata.altc_sample1_data_50 = ApplySampleData(CCSampleList1[25]);
                    vm.Sysdata.altc_sample1_data_52 = ApplySampleData(CCSampleList1[26]);
                    vm.Sysdata.altc_sample1_data_54 = ApplySampleData(CCSampleList1[27]);
                    vm.Sysdata.altc_sample1_data_56 = ApplySampleData(CCSampleList1[28]);
                    vm.Sysdata.altc_sample1_data_58 = ApplySampleData(CCSampleList1[29]);
                    vm.Sysdata.altc_sample1_data_60 = ApplySampleData(CCSampleList1[30]);
                    vm.Sysdata.altc_sample1_data_62 = ApplySampleData(CCSampleList1[31]);
                    vm.Sysdata.altc_sample1_data_64 = ApplySampleData(CCSampleList1[32]);
                    vm.Sysdata.altc_sample1_data_66 = ApplySampleData(CCSampleList1[33]);
                    vm.Sysdata.altc_sample1_data_68 = ApplySampleData(CCSampleList1[34]);
                    vm.Sysdata.altc_sample1_data_70 = ApplySampleData(CCSampleList1[35]);
                    vm.Sysdata.altc_sample1_data_72 = ApplySampleData(CCSampleList1[36]);
                    vm.Sysdata.altc_sample1_data_74 = ApplySampleData(CCSampleList1[37]);
                    vm.Sysdata.altc_sample1_data_76 = ApplySampleData(CCSampleList1[38]);
                    vm.Sysdata.altc_sample1_data_78 = ApplySampleData(CCSampleList1[39]);
                    vm.Sysdata.altc_sample1_data_80 = ApplySampleData(CCSampleList1[40]);
                    vm.Sysdata.altc_sample1_data_82 = ApplySampleData(CCSampleList1[41]);
                    vm.Sysdata.altc_sample1_data_84 = ApplySampleData(CCSampleList1[42]);
                    vm.Sysdata.altc_sample1_data_86 = ApplySampleData(CCSampleList1[43]);
                    vm.Sysdata.altc_sample1_data_88 = ApplySampleData(CCSampleList1[44]);
                    vm.Sysdata.altc_sample1_data_90 = ApplySampleData(CCSampleList1[45]);
                    vm.Sysdata.altc_sample1_data_92 = ApplySampleData(CCSampleList1[46]);
                    vm.Sysdata.altc_sample1_data_94 = ApplySampleData(CCSampleList1[47]);
                    vm.Sysdata.altc_sample1_data_96 = ApplySampleData(CCSampleList1[48]);
                    if (CCcount > 49)
                    {
                        vm.Sysdata.altc_sample1_data_98 = ApplySampleData(CCSampleList1[49]);
                        vm.Sysdata.altc_sample1_data_100 = ApplySampleData(CCSampleList1[50]);
                        vm.Sysdata.altc_sample1_data_102 = ApplySampleData(CCSampleList1[51]);
                        vm.Sysdata.altc_sample1_data_104 = ApplySampleData(CCSampleList1[52]);
                        vm.Sysdata.altc_sample1_data_106 = ApplySampleData(CCSampleList1[53]);
                        vm.Sysdata.altc_sample1_data_108 = ApplySampleData(CCSampleList1[54]);
                        vm.Sysdata.altc_sample1_data_110 = ApplySampleData(CCSampleList1[55]);
                        vm.Sysdata.altc_sample1_data_112 = ApplySampleData(CCSampleList1[56]);
                        vm.Sysdata.altc_sample1_data_114 = ApplySampleData(CCSampleList1[57]);
                        vm.Sysdata.altc_sample1_data_116 = ApplySampleData(CCSampleList1[58]);
                        vm.Sysdata.altc_sample1_data_118 = ApplySampleData(CCSampleList1[59]);
                        vm.Sysdata.altc_sample1_data_120 = ApplySampleData(CCSampleList1[60]);
                        vm.Sysdata.altc_sample1_data_122 = ApplySampleData(CCSampleList1[61]);
                        vm.Sysdata.altc_sample1_data_124 = ApplySampleData(CCSampleList1[62]);
                        vm.Sysdata.altc_sample1_data_126 = ApplySampleData(CCSampleList1[63]);
                        vm.Sysdata.altc_sample1_data_128 = ApplySampleData(CCSampleList1[64]);
                        vm.Sysdata.altc_sample1_data_130 = ApplySampleData(CCSampleList1[65]);
                        vm.Sysdata.altc_sample1_data_132 = ApplySampleData(CCSampleList1[66]);
                        vm.Sysdata.altc_sample1_data_134 = ApplySampleData(CCSampleList1[67]);
                        vm.Sysdata.altc_sample1_data_136 = ApplySampleData(CCSampleList1[68]);
                        vm.Sysdata.altc_sample1_data_138 = ApplySampleData(CCSampleList1[69]);
                        vm.Sysdata.altc_sample1_data_140 = ApplySampleData(CCSampleList1[70]);
                        vm.Sysdata.altc_sample1_data_142 = ApplySampleData(CCSampleList1[71]);
                        vm.Sysdata.altc_sample1_data_144 = ApplySampleData(CCSampleList1[72]);
                        vm.Sysdata.altc_sample1_data_146 = ApplySampleData(CCSampleList1[73]);
                        vm.Sysdata.altc_sample1_data_148 = ApplySampleData(CCSampleList1[74]);
                        vm.Sysdata.altc_sample1_data_150 = ApplySampleData(CCSampleList1[75]);
                        vm.Sysdata.altc_sample1_data_152 = ApplySampleData(CCSampleList1[76]);
                        vm.Sysdata.altc_sample1_data_154 = ApplySampleData(CCSampleList1[77]);
                        vm.Sysdata.altc_sample1_data_156 = ApplySampleData(CCSampleList1[78]);
                        vm.Sysdata.altc_sample1_data_158 = ApplySampleData(CCSampleList1[79]);
                        vm.Sysdata.altc_sample1_data_160 = ApplySampleData(CCSampleList1[80]);
                    }
                }
                // List 2 is written to the sample2 fields with the same mapping and count limits.
                vm.Sysdata.altc_sample2_data_0 = ApplySampleData(CCSampleList2[0]);
                vm.Sysdata.altc_sample2_data_2 = ApplySampleData(CCSampleList2[1]);
                vm.Sysdata.altc_sample2_data_4 = ApplySampleData(CCSampleList2[2]);
                vm.Sysdata.altc_sample2_data_6 = ApplySampleData(CCSampleList2[3]);
                vm.Sysdata.altc_sample2_data_8 = ApplySampleData(CCSampleList2[4]);
                vm.Sysdata.altc_sample2_data_10 = ApplySampleData(CCSampleList2[5]);
                vm.Sysdata.altc_sample2_data_12 = ApplySampleData(CCSampleList2[6]);
                vm.Sysdata.altc_sample2_data_14 = ApplySampleData(CCSampleList2[7]);
                vm.Sysdata.altc_sample2_data_16 = ApplySampleData(CCSampleList2[8]);
                vm.Sysdata.altc_sample2_data_18 = ApplySampleData(CCSampleList2[9]);
                vm.Sysdata.altc_sample2_data_20 = ApplySampleData(CCSampleList2[10]);
                vm.Sysdata.altc_sample2_data_22 = ApplySampleData(CCSampleList2[11]);
                vm.Sysdata.altc_sample2_data_24 = ApplySampleData(CCSampleList2[12]);
                vm.Sysdata.altc_sample2_data_26 = ApplySampleData(CCSampleList2[13]);
                vm.Sysdata.altc_sample2_data_28 = ApplySampleData(CCSampleList2[14]);
                vm.Sysdata.altc_sample2_data_30 = ApplySampleData(CCSampleList2[15]);
                vm.Sysdata.altc_sample2_data_32 = ApplySampleData(CCSampleList2[16]);
                vm.Sysdata.altc_sample2_data_34 = ApplySampleData(CCSampleList2[17]);
                vm.Sysdata.altc_sample2_data_36 = ApplySampleData(CCSampleList2[18]);
                vm.Sysdata.altc_sample2_data_38 = ApplySampleData(CCSampleList2[19]);
                vm.Sysdata.altc_sample2_data_40 = ApplySampleData(CCSampleList2[20]);
                vm.Sysdata.altc_sample2_data_42 = ApplySampleData(CCSampleList2[21]);
                vm.Sysdata.altc_sample2_data_44 = ApplySampleData(CCSampleList2[22]);
                vm.Sysdata.altc_sample2_data_46 = ApplySampleData(CCSampleList2[23]);
                vm.Sysdata.altc_sample2_data_48 = ApplySampleData(CCSampleList2[24]);
                if (CCcount > 25)
                {
                    vm.Sysdata.altc_sample2_data_50 = ApplySampleData(CCSampleList2[25]);
                    vm.Sysdata.altc_sample2_data_52 = ApplySampleData(CCSampleList2[26]);
                    vm.Sysdata.altc_sample2_data_54 = ApplySampleData(CCSampleList2[27]);
                    vm.Sysdata.altc_sample2_data_56 = ApplySampleData(CCSampleList2[28]);
                    vm.Sysdata.altc_sample2_data_58 = ApplySampleData(CCSampleList2[29]);
                    vm.Sysdata.altc_sample2_data_60 = ApplySampleData(CCSampleList2[30]);
                    vm.Sysdata.altc_sample2_data_62 = ApplySampleData(CCSampleList2[31]);
                    vm.Sysdata.altc_sample2_data_64 = ApplySampleData(CCSampleList2[32]);
                    vm.Sysdata.altc_sample2_data_66 = ApplySampleData(CCSampleList2[33]);
                    vm.Sysdata.altc_sample2_data_68 = ApplySampleData(CCSampleList2[34]);
                    vm.Sysdata.altc_sample2_data_70 = ApplySampleData(CCSampleList2[35]);
                    vm.Sysdata.altc_sample2_data_72 = ApplySampleData(CCSampleList2[36]);
                    vm.Sysdata.altc_sample2_data_74 = ApplySampleData(CCSampleList2[37]);
                    vm.Sysdata.altc_sample2_data_76 = ApplySampleData(CCSampleList2[38]);
                    vm.Sysdata.altc_sample2_data_78 = ApplySampleData(CCSampleList2[39]);
                    vm.Sysdata.altc_sample2_data_80 = ApplySampleData(CCSampleList2[40]);
                    vm.Sysdata.altc_sample2_data_82 = ApplySampleData(CCSampleList2[41]);
                    vm.Sysdata.altc_sample2_data_84 = ApplySampleData(CCSampleList2[42]);
                    vm.Sysdata.altc_sample2_data_86 = ApplySampleData(CCSampleList2[43]);
                    vm.Sysdata.altc_sample2_data_88 = ApplySampleData(CCSampleList2[44]);
                    vm.Sysdata.altc_sample2_data_90 = ApplySampleData(CCSampleList2[45]);
                    vm.Sysdata.altc_sample2_data_92 = ApplySampleData(CCSampleList2[46]);
                    vm.Sysdata.altc_sample2_data_94 = ApplySampleData(CCSampleList2[47]);
                    vm.Sysdata.altc_sample2_data_96 = ApplySampleData(CCSampleList2[48]);
                    if (CCcount > 49)
                    {
                        vm.Sysdata.altc_sample2_data_98 = ApplySampleData(CCSampleList2[49]);
                        vm.Sysdata.altc_sample2_data_100 = ApplySampleData(CCSampleList2[50]);
                        vm.Sysdata.altc_sample2_data_102 = ApplySampleData(CCSampleList2[51]);
                        vm.Sysdata.altc_sample2_data_104 = ApplySampleData(CCSampleList2[52]);
                        vm.Sysdata.altc_sample2_data_106 = ApplySampleData(CCSampleList2[53]);
                        vm.Sysdata.altc_sample2_data_108 = ApplySampleData(CCSampleList2[54]);
                        vm.Sysdata.altc_sample2_data_110 = ApplySampleData(CCSampleList2[55]);
                        vm.Sysdata.altc_sample2_data_112 = ApplySampleData(CCSampleList2[56]);
                        vm.Sysdata.altc_sample2_data_114 = ApplySampleData(CCSampleList2[57]);
                        vm.Sysdata.altc_sample2_data_116 = ApplySampleData(CCSampleList2[58]);
                        vm.Sysdata.altc_sample2_data_118 = ApplySampleData(CCSampleList2[59]);
                        vm.Sysdata.altc_sample2_data_120 = ApplySampleData(CCSampleList2[60]);
                        vm.Sysdata.altc_sample2_data_122 = ApplySampleData(CCSampleList2[61]);
                        vm.Sysdata.altc_sample2_data_124 = ApplySampleData(CCSampleList2[62]);
                        vm.Sysdata.altc_sample2_data_126 = ApplySampleData(CCSampleList2[63]);
                        vm.Sysdata.altc_sample2_data_128 = ApplySampleData(CCSampleList2[64]);
                        vm.Sysdata.altc_sample2_data_130 = ApplySampleData(CCSampleList2[65]);
                        vm.Sysdata.altc_sample2_data_132 = ApplySampleData(CCSampleList2[66]);
                        vm.Sysdata.altc_sample2_data_134 = ApplySampleData(CCSampleList2[67]);
                        vm.Sysdata.altc_sample2_data_136 = ApplySampleData(CCSampleList2[68]);
                        vm.Sysdata.altc_sample2_data_138 = ApplySampleData(CCSampleList2[69]);
                        vm.Sysdata.altc_sample2_data_140 = ApplySampleData(CCSampleList2[70]);
                        vm.Sysdata.altc_sample2_data_142 = ApplySampleData(CCSampleList2[71]);
                        vm.Sysdata.altc_sample2_data_144 = ApplySampleData(CCSampleList2[72]);
                        vm.Sysdata.altc_sample2_data_146 = ApplySampleData(CCSampleList2[73]);
                        vm.Sysdata.altc_sample2_data_148 = ApplySampleData(CCSampleList2[74]);
                        vm.Sysdata.altc_sample2_data_150 = ApplySampleData(CCSampleList2[75]);
                        vm.Sysdata.altc_sample2_data_152 = ApplySampleData(CCSampleList2[76]);
                        vm.Sysdata.altc_sample2_data_154 = ApplySampleData(CCSampleList2[77]);
                        vm.Sysdata.altc_sample2_data_156 = ApplySampleData(CCSampleList2[78]);
                        vm.Sysdata.altc_sample2_data_158 = ApplySampleData(CCSampleList2[79]);
                        vm.Sysdata.altc_sample2_data_160 = ApplySampleData(CCSampleList2[80]);
                    }
                }
                // List 3 is written to the sample3 fields in the same way.
                vm.Sysdata.altc_sample3_data_0 = ApplySampleData(CCSampleList3[0]);
                vm.Sysdata.altc_sample3_data_2 = ApplySampleData(CCSampleList3[1]);
                vm.Sysdata.altc_sample3_data_4 = ApplySampleData(CCSampleList3[2]);
                vm.Sysdata.altc_sample3_data_6 = ApplySampleData(CCSampleList3[3]);
                vm.Sysdata.altc_sample3_data_8 = ApplySampleData(CCSampleList3[4]);
                vm.Sysdata.altc_sample3_data_10 = ApplySampleData(CCSampleList3[5]);
                vm.Sysdata.altc_sample3_data_12 = ApplySampleData(CCSampleList3[6]);
                vm.Sysdata.altc_sample3_data_14 = ApplySampleData(CCSampleList3[7]);
                vm.Sysdata.altc_sample3_data_16 = ApplySampleData(CCSampleList3[8]);
                vm.Sysdata.altc_sample3_data_18 = ApplySampleData(CCSampleList3[9]);
                vm.Sysdata.altc_sample3_data_20 = ApplySampleData(CCSampleList3[10]);
                vm.Sysdata.altc_sample3_data_22 = ApplySampleData(CCSampleList3[11]);
                vm.Sysdata.altc_sample3_data_24 = ApplySampleData(CCSampleList3[12]);
                vm.Sysdata.altc_sample3_data_26 = ApplySampleData(CCSampleList3[13]);
                vm.Sysdata.altc_sample3_data_28 = ApplySampleData(CCSampleList3[14]);
                vm.Sysdata.altc_sample3_data_30 = ApplySampleData(CCSampleList3[15]);
                vm.Sysdata.altc_sample3_data_32 = ApplySampleData(CCSampleList3[16]);
                vm.Sysdata.altc_sample3_data_34 = ApplySampleData(CCSampleList3[17]);
                vm.Sysdata.altc_sample3_data_36 = ApplySampleData(CCSampleList3[18]);
                vm.Sysdata.altc_sample3_data_38 = ApplySampleData(CCSampleList3[19]);
                vm.Sysdata.altc_sample3_data_40 = ApplySampleData(CCSampleList3[20]);
                vm.Sysdata.altc_sample3_data_42 = ApplySampleData(CCSampleList3[21]);
                vm.Sysdata.altc_sample3_data_44 = ApplySampleData(CCSampleList3[22]);
                vm.Sysdata.altc_sample3_data_46 = ApplySampleData(CCSampleList3[23]);
                vm.Sysdata.altc_sample3_data_48 = ApplySampleData(CCSampleList3[24]);
                if (CCcount > 25)
                {
                    vm.Sysdata.altc_sample3_data_50 = ApplySampleData(CCSampleList3[25]);
                    vm.Sysdata.altc_sample3_data_52 = ApplySampleData(CCSampleList3[26]);
                    vm.Sysdata.altc_sample3_data_54 = ApplySampleData(CCSampleList3[27]);
                    vm.Sysdata.altc_sample3_data_56 = ApplySampleData(CCSampleList3[28]);
                    vm.Sysdata.altc_sample3_data_58 = ApplySampleData(CCSampleList3[29]);
                    vm.Sysdata.altc_sample3_data_60 = ApplySampleData(CCSampleList3[30]);
                    vm.Sysdata.altc_sample3_data_62 = ApplySampleData(CCSampleList3[31]);
                    vm.Sysdata.altc_sample3_data_64 = ApplySampleData(CCSampleList3[32]);
                    vm.Sysdata.altc_sample3_data_66 = ApplySampleData(CCSampleList3[33]);
                    vm.Sysdata.altc_sample3_data_68 = ApplySampleData(CCSampleList3[34]);
                    vm.Sysdata.altc_sample3_data_70 = ApplySampleData(CCSampleList3[35]);
                    vm.Sysdata.altc_sample3_data_72 = ApplySampleData(CCSampleList3[36]);
                    vm.Sysdata.altc_sample3_data_74 = ApplySampleData(CCSampleList3[37]);
                    vm.Sysdata.altc_sample3_data_76 = ApplySampleData(CCSampleList3[38]);
                    vm.Sysdata.altc_sample3_data_78 = ApplySampleData(CCSampleList3[39]);
                    vm.Sysdata.altc_sample3_data_80 = ApplySampleData(CCSampleList3[40]);
                    vm.Sysdata.altc_sample3_data_82 = ApplySampleData(CCSampleList3[41]);
                    vm.Sysdata.altc_sample3_data_84 = ApplySampleData(CCSampleList3[42]);
                    vm.Sysdata.altc_sample3_data_86 = ApplySampleData(CCSampleList3[43]);
                    vm.Sysdata.altc_sample3_data_88 = ApplySampleData(CCSampleList3[44]);
                    vm.Sysdata.altc_sample3_data_90 = ApplySampleData(CCSampleList3[45]);
                    vm.Sysdata.altc_sample3_data_92 = ApplySampleData(CCSampleList3[46]);
                    vm.Sysdata.altc_sample3_data_94 = ApplySampleData(CCSampleList3[47]);
                    vm.Sysdata.altc_sample3_data_96 = ApplySampleData(CCSampleList3[48]);
                    if (CCcount > 49)
                    {
                        vm.Sysdata.altc_sample3_data_98 = ApplySampleData(CCSampleList3[49]);
                        vm.Sysdata.altc_sample3_data_100 = ApplySampleData(CCSampleList3[50]);
                        vm.Sysdata.altc_sample3_data_102 = ApplySampleData(CCSampleList3[51]);
                        vm.Sysdata.altc_sample3_data_104 = ApplySampleData(CCSampleList3[52]);
                        vm.Sysdata.altc_sample3_data_106 = ApplySampleData(CCSampleList3[53]);
                        vm.Sysdata.altc_sample3_data_108 = ApplySampleData(CCSampleList3[54]);
                        vm.Sysdata.altc_sample3_data_110 = ApplySampleData(CCSampleList3[55]);
                        vm.Sysdata.altc_sample3_data_112 = ApplySampleData(CCSampleList3[56]);
                        vm.Sysdata.altc_sample3_data_114 = ApplySampleData(CCSampleList3[57]);
                        vm.Sysdata.altc_sample3_data_116 = ApplySampleData(CCSampleList3[58]);
                        vm.Sysdata.altc_sample3_data_118 = ApplySampleData(CCSampleList3[59]);
                        vm.Sysdata.altc_sample3_data_120 = ApplySampleData(CCSampleList3[60]);
                        vm.Sysdata.altc_sample3_data_122 = ApplySampleData(CCSampleList3[61]);
                        vm.Sysdata.altc_sample3_data_124 = ApplySampleData(CCSampleList3[62]);
                        vm.Sysdata.altc_sample3_data_126 = ApplySampleData(CCSampleList3[63]);
                        vm.Sysdata.altc_sample3_data_128 = ApplySampleData(CCSampleList3[64]);
                        vm.Sysdata.altc_sample3_data_130 = ApplySampleData(CCSampleList3[65]);
                        vm.Sysdata.altc_sample3_data_132 = ApplySampleData(CCSampleList3[66]);
                        vm.Sysdata.altc_sample3_data_134 = ApplySampleData(CCSampleList3[67]);
                        vm.Sysdata.altc_sample3_data_136 = ApplySampleData(CCSampleList3[68]);
                        vm.Sysdata.altc_sample3_data_138 = ApplySampleData(CCSampleList3[69]);
                        vm.Sysdata.altc_sample3_data_140 = ApplySampleData(CCSampleList3[70]);
                        vm.Sysdata.altc_sample3_data_142 = ApplySampleData(CCSampleList3[71]);
                        vm.Sysdata.altc_sample3_data_144 = ApplySampleData(CCSampleList3[72]);
                        vm.Sysdata.altc_sample3_data_146 = ApplySampleData(CCSampleList3[73]);
                        vm.Sysdata.altc_sample3_data_148 = ApplySampleData(CCSampleList3[74]);
                        vm.Sysdata.altc_sample3_data_150 = ApplySampleData(CCSampleList3[75]);
                        vm.Sysdata.altc_sample3_data_152 = ApplySampleData(CCSampleList3[76]);
                        vm.Sysdata.altc_sample3_data_154 = ApplySampleData(CCSampleList3[77]);
                        vm.Sysdata.altc_sample3_data_156 = ApplySampleData(CCSampleList3[78]);
                        vm.Sysdata.altc_sample3_data_158 = ApplySampleData(CCSampleList3[79]);
                        vm.Sysdata.altc_sample3_data_160 = ApplySampleData(CCSampleList3[80]);
                    }
                }
            }
        }  // ApplySampleDataAll

        /// <summary>
        /// Writes the editor's state into Sysdata. It stops with an incomplete-data warning only
        /// when list 1 has a sample lacking an ok flag while list 2 is complete; list 3 is not
        /// checked.
        /// </summary>
        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            bool R1 = true;
            bool R2 = true;
            foreach (var cs in CCSampleList1)
            {
                if (!cs.Xok || !cs.Yok)
                    R1 = false;
            }
            foreach (var cs in CCSampleList2)
            {
                if (!cs.Xok || !cs.Yok)
                    R2 = false;
            }
            if (!R1)
            {
                if (R2)
                {
                    var dlg = new CoordCorrectionErrorDialog(){warn_imcomplete_data = true, Owner = this};
                    dlg?.ShowDialog();
                    return;
                }
            }
            // Only writes into Sysdata; unlike Close_Click it does not run the view model's
            // ApplyCommand.
            ApplySampleDataAll();
            // Cleared once written, so Close does not ask again.
            ApplyNeeded = false;
        } // Apply_Click

        /// <summary>
        /// Closes the editor. When online it first does the same list 1 and list 2 check as
        /// Apply_Click, and if changes are pending it asks whether to apply them. Offline, or with
        /// nothing pending, it closes at once.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as CoordinateCorrectionViewModel;
            // The completeness check and the apply prompt are both skipped when the view model is
            // not online.
            if (vm.IsOnline)
            {
                bool R1 = true;
                bool R2 = true;
                foreach (var cs in CCSampleList1)
                {
                    if (!cs.Xok || !cs.Yok)
                        R1 = false;
                }
                foreach (var cs in CCSampleList2)
                {
                    if (!cs.Xok || !cs.Yok)
                        R2 = false;
                }
                if (!R1)
                {
                    if (R2)
                    {
                        var dlg = new CoordCorrectionErrorDialog(){warn_imcomplete_data = true, Owner = this};
                        dlg?.ShowDialog();
                        return;
                    }
                }
            }
            // The apply dialog decides three outcomes: apply and close, close without applying,
            // or, if not confirmed, stay open.
            if (vm.IsOnline && ApplyNeeded)
            {
                var dlg = new CoordCorrectionApplyDialog() { Owner = this };
                if (dlg.ShowDialog() == true)
                {
                    if (dlg.DialogResult == true)
                    {
                        if (dlg.doApply)
                        {
                            // The fields are packed into Sysdata before ApplyCommand runs, so the
                            // command sees the edited values.
                            ApplySampleDataAll();
                            vm.ApplyCommand.Execute(null);
                        }
                        vm.CloseCommand.Execute(null);
                    }
                }
            }
            else
            {
                // Closes without writing anything; pending changes are discarded.
                vm.CloseCommand.Execute(null);
            }
        } // Close_Click

        /// <summary>
        /// Moves the marker whenever the grid's row selection changes.
        /// </summary>
        private void DgData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewerUpdateUserSelection();
        } // DgData_SelectionChanged

        /// <summary>
        /// Also moves the marker when only the selected cells change, for example within the same
        /// row.
        /// </summary>
        private void DgData_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            ViewerUpdateUserSelection();
        } // DgData_SelectedCellsChanged

    } // CoordinateCorrectionEditor
} // ZenlaLix.WPF.Dialogs
