// Stand-in for At2Tools.Data.Session<T> of the maker's At2Tools library (not available anywhere).
using System.IO;
using System.Text.Json;

namespace At2Tools.Data
{
    /// <summary>
    /// A session: its data saved to and loaded from a file (JSON).
    /// </summary>
    public class Session<T> where T : SessionData, new()
    {
        private readonly string filePath;

        public Session(string filePath)
        {
            this.filePath = filePath;
        }

        public T Data { get; protected set; } = new T();

        /// <summary>
        /// Reads the session file back into Data.
        /// </summary>
        /// <returns>true if the file held session data</returns>
        public bool Load()
        {
            if (!File.Exists(filePath))
                return false;
            var data = JsonSerializer.Deserialize<T>(File.ReadAllText(filePath));
            if (data == null)
                return false;
            Data = data;
            return true;
        }

        /// <summary>
        /// Writes Data to the session file.
        /// </summary>
        public void Save()
        {
            File.WriteAllText(filePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
