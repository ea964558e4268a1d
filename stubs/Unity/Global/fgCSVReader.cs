// Stand-in for the fgCSVReader script (CSV reader, not available here).
using System.Collections.Generic;
using System.Text;

public class fgCSVReader {
    public delegate void ReadLineDelegate(int line_index, List<string> line);

    // Splits lines and comma fields; a double-quoted field keeps its commas ("" is a quote); empty lines are skipped.
    public static void LoadFromString(string file_contents, ReadLineDelegate line_reader) {
        int index = 0;
        foreach (var raw in file_contents.Split('\n')) {
            var line = raw.TrimEnd('\r');
            if (line.Length == 0) continue;
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++) {
                char c = line[i];
                if (quoted) {
                    if (c != '"') {
                        field.Append(c);
                    } else if (i + 1 < line.Length && line[i + 1] == '"') {
                        field.Append(c);
                        i++;
                    } else {
                        quoted = false;
                    }
                } else if (c == '"') {
                    quoted = true;
                } else if (c == ',') {
                    fields.Add(field.ToString());
                    field.Length = 0;
                } else {
                    field.Append(c);
                }
            }
            fields.Add(field.ToString());
            line_reader(index++, fields);
        }
    }
}
