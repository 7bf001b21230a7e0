/*
 * Holds two graph components whose series loggers come from the data cache service. The ForAll
 * helpers apply view settings such as legend, auto-fit, x-axis sync, view mode and zoom across
 * every plot. When the cache reports changed buffers, each plot is cleared and its loggers are
 * re-added. While the device service reports measuring, a 200 ms timer refreshes each plot whose
 * loggers have new data. Dispose unsubscribes from the cache event and disposes the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScottPlot.Plottables;
using ScottPlot.WPF;
using TelneVia.Common.Commands;
using TelneVia.Common.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.Localization;
using TelneVia.Ufc2DemoSoftware.Models;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

namespace TelneVia.Ufc2DemoSoftware.ViewModels
{
    public class GraphsWindowViewModel : DeviceInterfaceViewModelBase, IGraphsWindowViewModel
    {
        /// <summary>
        /// showLegend starts true so that the constructor's ShowLegend = false counts as a change
        /// and actually hides the legends.
        /// </summary>
        protected bool showLegend = true;
        protected bool autoFit = true;
        protected bool showTemperatureGraphs = true;

        public IList<GraphComponentData> GraphComponents { get; }
        public bool ShowLegend
        {
            get => showLegend;
            set
            {
                // SetProperty returns true only on a real change, so plots are touched only then.
                // Plot may be null, which is why ?. is used.
                if (SetProperty(ref showLegend, value))
                {
                    if (value)
                        ForAllPlots((p) => { p.Plot?.ShowLegend(); p.Refresh(); });
                    else
                        ForAllPlots((p) => { p.Plot?.HideLegend(); p.Refresh(); });
                }
            }
        }
        public bool AutoFit
        {
            get => autoFit;
            set
            {
                if (SetProperty(ref autoFit, value))
                {
                    // Only visible data loggers get the new ManageAxisLimits value, and hidden
                    // ones keep their old setting. Turning auto-fit on also autoscales every plot
                    // once, while turning it off only stops the loggers from managing limits.
                    ForAllPlotDataLoggers((dl) => { dl.ManageAxisLimits = value; }, onlyVisible: true);

                    if (value)
                        ForAllPlots((p) => { p.Plot?.Axes.AutoScale(); });
                }
            }
        }
        public bool ShowTemperatureGraphs
        {
            get => showTemperatureGraphs;
            set
            {
                if (SetProperty(ref showTemperatureGraphs, value))
                {
					// The temperature component is taken to be at index 1, which matches the order
					// it is built in the constructor. VisibleGraphComponents is computed, so its
					// change is raised by hand.
					if (GraphComponents?.Count > 1)
                    {
                        var temperatureGraphs = GraphComponents[1];
                        if (temperatureGraphs != null)
                            temperatureGraphs.IsVisible = value;
                    }

                    OnPropertyChanged(nameof(VisibleGraphComponents));
                }
            }
        }
        public int VisibleGraphComponents
        {
            // The count is recomputed on every read and gives 0 if GraphComponents is null.
            // Anything that changes IsVisible must raise its notification.
            get => GraphComponents?.Where(c => c.IsVisible).Count() ?? 0;
        }
        public bool SyncX
        {
            get => syncX;
            set
            {
                if (SetProperty(ref syncX, value))
                {
                    // Each plot links its x axis, but not its y axis, to every other plot. With
                    // two plots, each one links to the other, and then each is autoscaled and
                    // refreshed. Turning sync off removes all axis links.
                    if (value)
                        ForAllPlots(p => { ForAllPlots( q => { if(!p.Equals(q)) p.Plot.Axes.Link(q.Plot, x: true, y: false); }); p.Plot.Axes.AutoScale(); p.Refresh(); } );
                    else
                        ForAllPlots(p => { p.Plot.Axes.UnlinkAll(); p.Refresh(); });
                }
            }
        }
        protected bool syncX;

        /// <summary>
        /// Each command is created on first access and cached in its backing field.
        /// </summary>
        public DelegateCommand<PlotViewMode> ChangePlotViewModeCommand => changePlotViewModeCommand ??= new DelegateCommand<PlotViewMode>(ExecuteChangePlotViewModeCommand);
        protected DelegateCommand<PlotViewMode> changePlotViewModeCommand;
        public DelegateCommand ClearHistoryCommand => clearHistoryCommand ??= new DelegateCommand(ExecuteClearHistoryCommand);
        protected DelegateCommand clearHistoryCommand;
        public DelegateCommand ZoomFitAllCommand => zoomFitAllCommand ??= new DelegateCommand(ExecuteZoomFitAllCommand);
        protected DelegateCommand zoomFitAllCommand;
        public DelegateCommand ZoomFitXCommand => zoomFitXCommand ??= new DelegateCommand(ExecuteZoomFitXCommand);
        protected DelegateCommand zoomFitXCommand;
        public DelegateCommand ZoomFitYCommand => zoomFitYCommand ??= new DelegateCommand(ExecuteZoomFitYCommand);
        protected DelegateCommand zoomFitYCommand;

        public IDataCacheService DataCacheService { get; }

        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread. The timer is not started here;
        /// UpdateMeasureState starts and stops it.
        /// </summary>
        private readonly System.Timers.Timer UpdatePlotsTimer = new System.Timers.Timer() { Interval = 200 };

        public GraphsWindowViewModel(IDeviceService deviceService, IAssemblyInfoService assemblyInfoService, IHelpService helpService, IDataCacheService dataCacheService) : base(deviceService, assemblyInfoService, helpService)
        {
            DataCacheService = dataCacheService;
            DataCacheService.DataBuffersChanged += OnDataBuffersChanged;
            // Order matters: index 0 holds Tof data and index 1 holds temperature data, which
            // ShowTemperatureGraphs relies on. The logger getters are passed as delegates, not
            // called here.
            GraphComponents = new List<GraphComponentData>(2)
            {
                new GraphComponentData(Strings.GraphsWindowBufferTypeTof, DataCacheService.GetTofDataCacheLoggers),
                new GraphComponentData(Strings.GraphsWindowBufferTypeTemperature, DataCacheService.GetTemperatureDataCacheLoggers)
            };

            // Without a device interface, logger setup and the timer state wait for later buffer
            // and measurement-state events.
            if (DeviceInterface != null)
            {
                UpdatePlotDataLoggers();
                UpdateMeasureState();
            }

            // The handler is attached after the possible Start in UpdateMeasureState, but no tick
            // can be missed, since the first Elapsed comes only after one 200 ms interval.
            UpdatePlotsTimer.Elapsed += UpdatePlotsTimerTick;

            // Because the field defaults to true, this runs the setter and hides any existing
            // legends.
            ShowLegend = false;
        }

        public override void Dispose()
        {
            // Detaching the handler stops the cache service from calling into this disposed view
            // model.
            DataCacheService.DataBuffersChanged -= OnDataBuffersChanged;
            UpdatePlotsTimer.Dispose();
            base.Dispose();
        }

        protected override void OnDeviceChanged(object sender, EventArgs e)
        {
            base.OnDeviceChanged(sender, e);
        }

        /// <summary>
        /// Notifies both the component list and the visible count, then rebuilds every plot's
        /// plottables from its series loggers.
        /// </summary>
        protected void OnDataBuffersChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(GraphComponents));
            OnPropertyChanged(nameof(VisibleGraphComponents));
            UpdatePlotDataLoggers();
        }

        protected override void OnMeasurementStateChanged(object sender, EventArgs e)
        {
            base.OnMeasurementStateChanged(sender, e);

            UpdateMeasureState();
        }

        /// <summary>
        /// Null components are skipped. The helpers below narrow this further, to components with a
        /// plot control, to the DataLoggers on those plots, or to each series logger.
        /// </summary>
        protected void ForAllGraphComponents(Action<GraphComponentData> action)
        {
            foreach (var component in GraphComponents)
            {
                if (component != null)
                    action.Invoke(component);
            }
        }

        protected void ForAllPlots(Action<WpfPlot> action)
        {
            ForAllGraphComponents((c) =>
            {
                if(c.PlotControl != null)
                    action.Invoke(c.PlotControl);
            });
        }

        protected void ForAllPlotDataLoggers(Action<DataLogger> action, bool onlyVisible = false)
        {
            ForAllPlots((p) => 
            {
                foreach (var dl in p.Plot.GetPlottables<DataLogger>())
                {
                    if (dl != null)
                    {
                        // With onlyVisible set, DataLoggers whose IsVisible is false are passed
                        // over.
                        if (onlyVisible && !dl.IsVisible)
                            continue;

                        action.Invoke(dl);
                    }
                }
            });
        }

        protected void ForAllSeriesLoggers(Action<SeriesLogger> action)
        {
            ForAllGraphComponents((c) =>
            {
                foreach (var logger in c.SeriesLoggers)
                {
                    if (logger != null)
                        action.Invoke(logger);
                }
            });
        }

        protected void UpdateMeasureState()
        {
            // The timer runs only while the device service reports measuring. With no device
            // interface, the timer's current state is left unchanged.
            if (DeviceInterface != null)
            {
                if (DeviceService.GetIsMeasuring())
                    UpdatePlotsTimer.Start();
                else
                    UpdatePlotsTimer.Stop();
            }
        }

        protected void UpdatePlotDataLoggers()
        {
            ForAllGraphComponents((c) =>
            {
                // All plottables are removed first, so each rebuild starts from an empty plot.
                // Then every non-null series logger adds itself to the plot control.
                c.PlotControl?.Plot?.Clear();
                foreach (var sl in c.SeriesLoggers)
                {
                    if (sl != null)
                        sl.AddToPlot(c.PlotControl);
                }
            });
        }

        public void StopAll()
        {
            DataCacheService.StopCapturingAll();
        }

        protected virtual void UpdatePlotsTimerTick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The return leaves only the lambda for the current component, so every component is
            // still checked. Example: with loggers A (no new data), B (new data) and C, the plot
            // refreshes once at B and C is never examined.
            ForAllGraphComponents((c) =>
            {
                foreach (var logger in c.SeriesLoggers)
                {
                    if (logger?.Data?.HasNewData == true)
                    {
                        c.PlotControl.Refresh();
                        return;     // refresh only once for a graph
                    }
                }
            });
        }

        protected virtual void ExecuteClearHistoryCommand()
        {
            // Every series logger's data is cleared. If AutoFit is already true, setting it does
            // nothing, so no autoscale happens then.
            ForAllSeriesLoggers((sl) =>
            {
                sl.Data?.Clear();
            });

            AutoFit = true;
        }

        protected virtual void ExecuteChangePlotViewModeCommand(PlotViewMode mode)
        {
            // Only visible data loggers switch mode. A mode not listed in the switch leaves them
            // unchanged, but every plot is still refreshed afterwards.
            ForAllPlotDataLoggers((dl) =>
            {
                switch (mode)
                {
                    case PlotViewMode.Full:
                        dl.ViewFull();
                        break;
                    case PlotViewMode.Jump:
                        dl.ViewJump(100, 0.5);
                        break;
                    case PlotViewMode.Slide:
                        dl.ViewSlide(100);
                        break;
                }
            }, onlyVisible: true);

            ForAllPlots((p) => { p.Refresh(); });
        }

        protected virtual void ExecuteZoomFitAllCommand()
        {
            ForAllPlots((p) => 
            {
                // Both axes are fitted to the data. The X and Y commands below fit just one axis
                // and leave the other's limits as they were.
                p.Plot.Axes.AutoScale();
                p.Refresh();
            }); 
        }

        protected virtual void ExecuteZoomFitXCommand()
        {
            ForAllPlots((p) =>
            {
                p.Plot.Axes.AutoScaleX();
                p.Refresh();
            });
        }

        protected virtual void ExecuteZoomFitYCommand()
        {
            ForAllPlots((p) =>
            {
                p.Plot.Axes.AutoScaleY();
                p.Refresh();
            });
        }
    }
}
