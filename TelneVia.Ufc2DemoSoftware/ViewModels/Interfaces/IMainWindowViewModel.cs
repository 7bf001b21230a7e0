/*
 * The main window model holds the active navigation context, the ToF detail and simple flow
 * calculation switches, and the transducer distance. It lists preset and recent configuration
 * files with their current selections. It offers read-only FDBItem result sequences for ToF,
 * amplitude, raw and temperature data, plus commands to load or save configurations and choose the
 * data storage file.
 */
using TelneVia.Common.Commands;
using TelneVia.Ufc2DemoSoftware.Models;
using System.Collections.Generic;
using static TelneVia.Devices.Ufc2.Ufc2;

namespace TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

public interface IMainWindowViewModel
{
    NavigationContext ActiveContext { get; set; }

    bool ShowTofDetails { get; set; }

    bool SimplyFlowCalculationEnable { get; set; }

    uint TransducerDistance { get; set; }

    string SelectedPresetConfigurationFile { get; set; }

    string SelectedRecentConfigurationFile { get; set; }

    IList<string> PresetConfigurationFiles { get; }

    IList<string> RecentConfigurationFiles { get; }

    IEnumerable<FDBItem> TofResultItems { get; }

    IEnumerable<FDBItem> AmplitudeResultItems { get; }

    IEnumerable<FDBItem> HscRawResultItems { get; }

    IEnumerable<FDBItem> ZcdLVLRawResultItems { get; }

    IEnumerable<FDBItem> TemperatureTask1RawResultItems { get; }

    IEnumerable<FDBItem> TemperatureTask2RawResultItems { get; }

    DelegateCommand ClearRecentConfigsCommand { get; }

    /// <summary>
    /// The load, save and store-file commands take an optional path string, and their parameter
    /// type allows null.
    /// </summary>
    DelegateCommand<string?> LoadConfigCommand { get; }

    DelegateCommand<string?> SaveConfigCommand { get; }

    DelegateCommand<string?> ChangeStoreDataFileCommand { get; }

    DelegateCommand SetDefaultStoreDataFileCommand { get; }
}
