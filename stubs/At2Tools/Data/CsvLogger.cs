// Stand-in for At2Tools.Data.CsvLogger of the maker's At2Tools library (not available anywhere).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace At2Tools.Data
{
    /// <summary>
    /// Writes a CSV file: the head when the file is new, then one row (Row()) per Update() while started.
    /// The rows are buffered and written to the file at the latest every flushTime milliseconds.
    /// </summary>
    public abstract class CsvLogger : BindableBase
    {
        protected string uuid;
        protected string newline;

        private readonly int flushTime;
        private readonly string delimiter;
        private readonly string textQualifier;
        private readonly StringBuilder rows = new StringBuilder();
        private readonly object fileLock = new object();
        private StreamWriter writer;
        private Timer flushTimer;
        private string folderPath;
        private CultureInfo culture = CultureInfo.InvariantCulture;
        private CultureInfo locale = CultureInfo.InvariantCulture;
        private bool useCommaAsDecimalSeparator;

        protected CsvLogger(int flushTime, string delimiter, string textQualifier, string newline)
        {
            this.flushTime = flushTime;
            this.delimiter = delimiter;
            this.textQualifier = textQualifier;
            this.newline = newline;
        }

        public string Name { get; set; }

        /// <summary>
        /// The folder of the log files (each start of a new logger writes &lt;Name&gt;_&lt;uuid&gt;.csv there),
        /// or the path of the one .csv file to write.
        /// </summary>
        public string FolderPath
        {
            get { return folderPath; }
            set { SetProperty(ref folderPath, value); }
        }

        /// <summary>
        /// The culture that the rows format their values with; with UseCommaAsDecimalSeparator its decimal separator is a comma.
        /// </summary>
        public CultureInfo Locale
        {
            get { return locale; }
            set
            {
                culture = value;
                UpdateLocale();
            }
        }

        public bool UseCommaAsDecimalSeparator
        {
            get { return useCommaAsDecimalSeparator; }
            set
            {
                useCommaAsDecimalSeparator = value;
                UpdateLocale();
            }
        }

        protected virtual string GenUuid()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The head written at the top of a new file; the base logger writes none.
        /// </summary>
        protected virtual string GenHead()
        {
            return string.Empty;
        }

        /// <summary>
        /// The fields of the row written by Update().
        /// </summary>
        public abstract string[] Row();

        /// <summary>
        /// Appends the fields, each in the text qualifier, joined by the delimiter and ended by the newline.
        /// </summary>
        protected void Format(string[] fields, StringBuilder sb)
        {
            sb.Append(string.Join(delimiter, fields.Select(field => textQualifier + field + textQualifier))).Append(newline);
        }

        /// <summary>
        /// Opens the log file (creating its folder) and writes the head if the file is new or empty.
        /// </summary>
        public void Start()
        {
            lock (fileLock)
            {
                if (writer != null)
                    return;
                var path = Path.GetFullPath(FolderPath.EndsWith(".csv", StringComparison.OrdinalIgnoreCase)
                    ? FolderPath : Path.Combine(FolderPath, $"{Name}_{uuid}.csv"));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                writer = new StreamWriter(path, true);
                if (writer.BaseStream.Length == 0)
                    rows.Append(GenHead());
                flushTimer = new Timer(_ => Flush(), null, flushTime, flushTime);
            }
        }

        /// <summary>
        /// Adds one row while the logger is started.
        /// </summary>
        public void Update()
        {
            lock (fileLock)
            {
                if (writer != null)
                    Format(Row(), rows);
            }
        }

        /// <summary>
        /// Writes the rows still buffered and closes the log file.
        /// </summary>
        public void Stop()
        {
            lock (fileLock)
            {
                if (writer == null)
                    return;
                flushTimer.Dispose();
                Flush();
                writer.Dispose();
                writer = null;
            }
        }

        private void Flush()
        {
            lock (fileLock)
            {
                if (writer == null)
                    return;
                writer.Write(rows);
                writer.Flush();
                rows.Clear();
            }
        }

        private void UpdateLocale()
        {
            locale = culture;
            if (useCommaAsDecimalSeparator)
            {
                locale = (CultureInfo)culture.Clone();
                locale.NumberFormat.NumberDecimalSeparator = ",";
            }
            OnPropertyChanged(nameof(Locale));
        }
    }
}
