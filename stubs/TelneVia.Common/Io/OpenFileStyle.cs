// Stand-in for TelneVia.Common.Io.OpenFileStyle of the maker's TelneVia.Common library (not available anywhere).
namespace TelneVia.Common.Io
{
    /// <summary>
    /// What an open dialog picks.
    /// </summary>
    public enum OpenFileStyle
    {
        File,
        Folder
    }
}
