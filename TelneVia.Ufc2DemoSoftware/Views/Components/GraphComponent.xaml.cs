/*
 * A WPF user control that lets the user pick up to four data logger series through combo boxes and
 * shows them on one ScottPlot chart held by the view model. Loading caches the four combo boxes
 * and sets up the plot. Choosing an item in a box hides the series it replaces, removes the new
 * series from the other boxes, colours it by the box's tag and shows it. Ticking a checkbox only
 * toggles visibility. Each visibility change moves the grid onto a visible right axis, and showing
 * a series raises NewGraphVisible. Disabling the control clears all selections and plottables.
 */
using TelneVia.Ufc2DemoSoftware.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

namespace TelneVia.Ufc2DemoSoftware.Views.Components
{
    /// <summary>
    /// Interaktionslogik für GraphComponent.xaml
    /// </summary>
    public partial class GraphComponent : UserControl
    {
        /// <summary>
        /// Cast again on every access, so the handlers assume DataContext is a GraphComponentData
        /// whose PlotControl is set.
        /// </summary>
        private GraphComponentData ViewModel => (GraphComponentData)DataContext;
        /// <summary>
        /// Stays null until Loaded fills it, which is why Reset reaches it with a null-conditional
        /// call.
        /// </summary>
        private List<ComboBox> cbos;
        public event EventHandler NewGraphVisible;

        /// <summary>
        /// The trailing numbers are the combo box tag values that GetColorById maps to each colour.
        /// </summary>
        private ScottPlot.Color yellow = ScottPlot.Color.FromColor(System.Drawing.Color.FromArgb(204, 204, 20)); // 1, 5
        private ScottPlot.Color red = ScottPlot.Color.FromColor(System.Drawing.Color.FromArgb(204, 20, 20)); // 2, 6
        private ScottPlot.Color green = ScottPlot.Color.FromColor(System.Drawing.Color.FromArgb(20, 204, 87)); // 3, 7
        private ScottPlot.Color blue = ScottPlot.Color.FromColor(System.Drawing.Color.FromArgb(22, 154, 204)); // 4, 8
        private ScottPlot.Color secondary900 = ScottPlot.Color.FromColor(System.Drawing.Color.FromArgb(39, 66, 56));

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphComponent"/> class.
        /// </summary>
        public GraphComponent()
        {
            InitializeComponent();
        }

        #region EventHandler
        /// <summary>
        /// Event trigger if UserControl is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The list has to exist before any selection handler or GetLeftMostRightAxis loops
            // over it.
            cbos = new List<ComboBox>() { cboPlot1_1, cboPlot1_2, cboPlot1_3, cboPlot1_4 };
            InitPlot(ViewModel.PlotControl);
        }

        /// <summary>
        /// Event trigger if item in combobox is checked/unchecked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Plot_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // get values
            var cb = sender as CheckBox;
            if (cb != null)
            {
                // get logger
                SeriesLogger item = cb.Tag as SeriesLogger;
                if (item != null && item.Data != null)
                {
                    // An indeterminate (null) check state counts as unchecked and hides the
                    // series.
                    SetLoggerVisibility(item.Data, cb.IsChecked.GetValueOrDefault());
                    ViewModel.PlotControl.Refresh();
                }
            }
        }
        /// <summary>
        /// Event trigger if item in combobox is selected/deselected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Plot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // get combobox
            var cb = sender as ComboBox;
            if (cb != null)
            {
                // get graph index
                var tag = cb.Tag as String;
                int id;
                // The tag is the channel number as text: "3" gives green, and a tag that does not
                // parse makes the handler do nothing.
                if (tag != null && int.TryParse(tag, out id))
                {
                    // check if values removed
                    if (e.RemovedItems.Count == 1)
                    {
                        // get logger
                        SeriesLogger item = e.RemovedItems[0] as SeriesLogger;
                        if (item != null && item.Data != null)
                        {
                            SetLoggerVisibility(item.Data, false);
                            ViewModel.PlotControl.Refresh();
                        }

                    }
                    // check if values added
                    if (e.AddedItems.Count == 1)
                    {
                        // get logger
                        SeriesLogger item = e.AddedItems[0] as SeriesLogger;
                        if (item != null && item.Data != null)
                        {
                            // clear all other combobox of selected value
                            foreach (var box in cbos)
                            {
                                if (box != cb)
                                {
                                    if (box?.SelectedItem?.Equals(item) == true)
                                    {
                                        box.SelectedItem = null;
                                    }
                                }
                            }
                            // For tag "2", both the line and its axis turn red. The series' Y axis
                            // must be a RightAxis, or the cast below yields null.
                            item.Data.Color = GetColorById(id);
                            (item.Data.Axes.YAxis as ScottPlot.AxisPanels.RightAxis).Color(GetColorById(id));
                            SetLoggerVisibility(item.Data, true);
                            ViewModel.PlotControl.Refresh();
                        }
                    }
                }
            }
        }
        #endregion EventHandler

        #region Helper
        /// <summary>
        /// Prepares the PlotControl.
        /// </summary>
        /// <param name="plot"></param>
        private void InitPlot(ScottPlot.WPF.WpfPlot plot)
        {
            if (plot != null)
            {
                // Setting the menu to null removes the plot's built-in context menu.
                plot.Menu = null;
                // Grid lines follow the right axes, and the left axis gets no ticks, so every
                // scale is read on the right.
                plot.Plot.Grid.YAxis = plot.Plot.Axes.Right;
                plot.Plot.Axes.Left.TickGenerator = new ScottPlot.TickGenerators.EmptyTickGenerator();
                // Sets the starting X range to 0–200.
                plot.Plot.Axes.SetLimitsX(0, 200);
                plot.Refresh();
            }
        }

        /// <summary>
        /// Set visibility of given logger.
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="visibility"></param>
        private void SetLoggerVisibility(ScottPlot.Plottables.DataLogger logger, Boolean visibility)
        {
            if (logger != null)
            {
                // The chained assignment gives all three the same value. Turning off
                // ManageAxisLimits keeps a hidden series from affecting autoscaling.
                logger.IsVisible = logger.Axes.YAxis.IsVisible = logger.ManageAxisLimits  = visibility;
                var plot = ViewModel.PlotControl;
                if (plot != null)
                {
                    // If no selected series is visible, the grid keeps whatever axis it had.
                    var axis = GetLeftMostRightAxis();
                    if (axis != null)
                    {
                        plot.Plot.Grid.YAxis = axis;
                    }
                }
                // Raised only when a series is shown, never when one is hidden.
                if (visibility)
                {
                    NewGraphVisible?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Get color for yaxes by channel
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private ScottPlot.Color GetColorById(int id) => id switch
        {
            1 or 5 => yellow,
            2 or 6 => red,
            3 or 7=> green,
            _ => blue,
        };

        /// <summary>
        /// Get leftmost rightAxis, always visible.
        /// </summary>
        /// <returns></returns>
        private ScottPlot.IYAxis? GetLeftMostRightAxis()
        {
            // Axes are checked in the order GetYAxes returns them. The first visible axis that
            // belongs to a visible, selected series wins, so visible axes with no selected series,
            // such as the left one, are skipped.
            foreach (var axis in ViewModel.PlotControl.Plot.Axes.GetYAxes())
            {
                if (axis.IsVisible)
                {
                    foreach (var box in cbos)
                    {
                        SeriesLogger? item = box?.SelectedItem as SeriesLogger;
                        if (item != null)
                        {
                            var plot = item.Data;
                            if (plot != null && plot.IsVisible && plot.Axes.YAxis.Equals(axis))
                            {
                                return plot.Axes.YAxis;
                            }
                        }
                    }
                }
            }
            // Reached when nothing is selected or no selected series is visible.
            return null;
        }

        /// <summary>
        /// Only disabling triggers a reset. Re-enabling leaves the cleared state as it is.
        /// </summary>
        private void UserControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // reset graph
            if(!IsEnabled)
            {
                Reset();
            }
        }

        /// <summary>
        /// Resets the Graph.
        /// </summary>
        private void Reset()
        {
            // clear comboboxes
            cbos?.ForEach(c => c.SelectedItem = null);
            // clear plottables
            ViewModel?.PlotControl?.Plot.Clear();

            ViewModel?.PlotControl?.Refresh();
        }
        #endregion
    }
}
