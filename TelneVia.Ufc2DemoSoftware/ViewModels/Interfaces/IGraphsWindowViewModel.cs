/*
 * The graphs window model exposes the data cache behind the plots and the list of graph
 * components, with a count of the visible ones. It offers display toggles for the legend,
 * auto-fit, temperature graphs and a shared X axis. Its commands clear history, switch the plot
 * view mode and zoom to fit, and StopAll is a separate plain method.
 */
using TelneVia.Common.Commands;
using TelneVia.Ufc2DemoSoftware.Models;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;
using System.Collections.Generic;

namespace TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

public interface IGraphsWindowViewModel
{
    IDataCacheService DataCacheService { get; }

    IList<GraphComponentData> GraphComponents { get; }

    bool ShowLegend { get; set; }

    bool AutoFit { get; set; }

    bool ShowTemperatureGraphs { get; set; }

    bool SyncX { get; set; }

    int VisibleGraphComponents { get; }

    DelegateCommand ClearHistoryCommand { get; }

    DelegateCommand<PlotViewMode> ChangePlotViewModeCommand { get; }

    DelegateCommand ZoomFitAllCommand { get; }

    DelegateCommand ZoomFitXCommand { get; }

    DelegateCommand ZoomFitYCommand { get; }

    void StopAll();
}
