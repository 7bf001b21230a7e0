// Stand-in for At2Tools.Data.SeriesBuffer<T> of the maker's At2Tools library (not available anywhere).
using System.Collections.ObjectModel;

namespace At2Tools.Data
{
    /// <summary>
    /// A buffer of the values of a data series.
    /// </summary>
    public class SeriesBuffer<T> : Collection<T>
    {
    }
}
