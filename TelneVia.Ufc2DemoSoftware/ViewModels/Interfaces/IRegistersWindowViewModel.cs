/*
 * The registers window model holds one settable config register pair. It has three commands, each
 * taking an optional pair, to read and transfer, reload, or write all to RAM.
 */
using TelneVia.Common.Commands;
using TelneVia.Ufc2DemoSoftware.Models;

namespace TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;

public interface IRegistersWindowViewModel
{
    UiRamRegisterPair ConfigRegisterPair { get; set; }

    DelegateCommand<UiRamRegisterPair?> ReadAndTransferCommand { get; }

    DelegateCommand<UiRamRegisterPair?> ReloadRamRegistersCommand { get; }

    DelegateCommand<UiRamRegisterPair?> WriteAllToRamCommand { get; }
}
