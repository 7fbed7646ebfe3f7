// Stand-in for I2 Localization (I2.Loc): English terms read from Data/Localization.json next to the program; a missing term returns the term.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        public static string GetTranslation(string term)
        {
            if (terms == null)
            {
                string path = Path.Combine(AppContext.BaseDirectory, "Data", "Localization.json");
                terms = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            }
            return terms.TryGetValue(term, out string text) ? text : term;
        }
    }
}
