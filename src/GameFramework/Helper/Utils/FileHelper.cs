namespace GameFramework.Helper.Utils
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Whole-file text reads and writes, and CSV reading.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// Reads a whole text file (UTF-8).
        /// </summary>
        public static string ReadSmallFile(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// Writes a whole text file (UTF-8), creating its folders.
        /// </summary>
        public static void WriteSmallFile(string path, string content)
        {
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, content, new UTF8Encoding(false));
        }

        /// <summary>
        /// Reads CSV rows as lists of cells. A quoted cell may hold commas, line breaks and doubled
        /// quotes; blank lines are skipped.
        /// </summary>
        public static IEnumerable<IList<string>> LoadCsvFromReader(TextReader reader)
        {
            var row = new List<string>();
            var cell = new StringBuilder();
            var quoted = false;
            int c;
            while ((c = reader.Read()) >= 0)
            {
                if (quoted)
                {
                    if (c == '"' && reader.Peek() == '"')
                    {
                        cell.Append((char)reader.Read());
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        cell.Append((char)c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                }
                else if (c == '\n')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                    if (row.Count > 1 || row[0].Length > 0)
                    {
                        yield return row;
                    }
                    row = new List<string>();
                }
                else if (c != '\r')
                {
                    cell.Append((char)c);
                }
            }
            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                yield return row;
            }
        }
    }
}
