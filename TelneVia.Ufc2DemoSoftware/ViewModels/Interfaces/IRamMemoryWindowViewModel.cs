/*
 * The RAM memory window model has read and write commands, with a separate hex or decimal format
 * for address, read and write values.
 */
using TelneVia.Common.Commands;
using TelneVia.Ufc2DemoSoftware.Models;

namespace TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

public interface IRamMemoryWindowViewModel
{
    DelegateCommand ReadRamCommand { get; }

    DelegateCommand WriteRamCommand { get; }

    NumericInputFormat AddressFormat { get; set; }

    NumericInputFormat ReadFormat { get; set; }

    NumericInputFormat WriteFormat { get; set; }
}
