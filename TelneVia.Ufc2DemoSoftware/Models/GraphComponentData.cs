/*
 * Bindable state for one plot panel: a title fixed at construction, a visibility flag the view can
 * toggle, a ScottPlot WPF plot control created once per instance, and the series loggers to draw.
 */
using System;
using System.Collections.Generic;

using At2Tools.Data;

using ScottPlot.WPF;

namespace TelneVia.Ufc2DemoSoftware.Models
{
    public class GraphComponentData : BindableBase
    {
        private Func<ICollection<SeriesLogger>> GetSeriesLoggers;

        public string Title
        {
            get => title;
            private set => SetProperty(ref title, value);
        }
        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }
        public ICollection<SeriesLogger> SeriesLoggers
        {
            // Nothing is stored here; each read calls the provider passed to the constructor, so
            // callers get whatever collection the provider returns at that moment.
            get => GetSeriesLoggers.Invoke();
        }
        public WpfPlot PlotControl { get; } = new();

        private string title = "";
        private bool isVisible = true;

        public GraphComponentData(string title, Func<ICollection<SeriesLogger>> seriesLoggerProvider)
        {
            Title = title;
            GetSeriesLoggers = seriesLoggerProvider;
        }
    }
}
