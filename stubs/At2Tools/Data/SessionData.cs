// Stand-in for At2Tools.Data.SessionData of the maker's At2Tools library (not available anywhere).
namespace At2Tools.Data
{
    /// <summary>
    /// Base of the data that a Session saves: its public properties.
    /// </summary>
    public class SessionData
    {
    }
}
