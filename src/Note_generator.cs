/*
 * Reads a chart file, fills its properties from "#TAG:value;" fields with regexes, then creates
 * one judge object for each non-'0' character in the notes of the selected difficulty. Start calls
 * Parse first, because the timing loop needs Offset, the BPM lists and Notes. Parse appends to the
 * lists, so a second call would duplicate their entries. Each comma block of notes is one measure
 * of four beats, shared evenly among its rows. Each row's time in seconds comes from walking the
 * BPM segments up to that beat.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class Note_generator : MonoBehaviour
{
    /// <summary>
    /// Defaults to the same path that DankagContentDownloader writes its download to.
    /// </summary>
    [SerializeField]
    private string filePath = @"C:\DankagLike\DankagPLlike\temp\danmaku.dl";

    /// <summary>
    /// Inserted into the notes regex as-is, so it must match the label in the NOTES field exactly.
    /// </summary>
    public string selectedDifficulty = "EASY"; // 選択された難易度

    // Basic properties
    public string Version { get; private set; }
    public string Title { get; private set; }
    public string Subtitle { get; private set; }
    public string Artist { get; private set; }
    public List<string> Description { get; private set; } = new List<string>();
    public string Credit { get; private set; }
    public string Music { get; private set; }
    public string Banner { get; private set; }
    public string Background { get; private set; }
    public string Illust { get; private set; }
    public List<string> Difficulties { get; private set; } = new List<string>();

    // Timing properties
    public string SampleStart { get; private set; }
    public string SampleLength { get; private set; }
    public List<float> BpmsTime { get; private set; } = new List<float>();
    public List<float> BpmsBpm { get; private set; } = new List<float>();
    public string Offset { get; private set; }
    public string BaseBpm { get; private set; }
    public List<float> SpeedsTime { get; private set; } = new List<float>();
    public List<float> SpeedsValue { get; private set; } = new List<float>();
    public List<float> ScrollsTime { get; private set; } = new List<float>();
    public List<float> ScrollsValue { get; private set; } = new List<float>();

    // Extra properties
    public List<string> BgChanges { get; private set; } = new List<string>();
    public string LastSecondHint { get; private set; }
    public string Comd { get; private set; }
    public string Lua { get; private set; }

    // Notes
    public List<string> Notes { get; private set; } = new List<string>();

    // Start is called before the first frame update
    void Start()
    {
        if (File.Exists(filePath))
        {
            Parse(filePath, selectedDifficulty); // ここで選択された難易度を渡す

            // 1小節4拍、行で均等に分け、行のi文字目が'0'以外ならレーンiのノーツ
            var lanes = new[] { KeyCode.S, KeyCode.D, KeyCode.F, KeyCode.J, KeyCode.K, KeyCode.L, KeyCode.KeypadEnter };
            var parent = GameObject.Find("Notes").transform;
            // A negated offset: with OFFSET 0.1, every note is placed 0.1 s earlier.
            float offset = -float.Parse(Offset ?? "0");
            for (int m = 0; m < Notes.Count; m++)
            {
                // Blank lines are removed so the row count reflects only real rows.
                var rows = Notes[m].Split('\n').Select(r => r.Trim()).Where(r => r != "").ToList();
                for (int r = 0; r < rows.Count; r++)
                {
                    // Example: measure 2 with 8 rows, row 3, gives 2*4 + 4*3/8 = 9.5 beats.
                    float beat = m * 4 + 4f * r / rows.Count;
                    float seconds = offset;
                    // With BPMS "0=120,8=240" and beat 9.5, the first segment adds 8*60/120 = 4 s
                    // and the second adds 1.5*60/240 = 0.375 s, for 4.375 s plus the offset. Beats
                    // before the first BPM time add no time, and the walk assumes ascending times.
                    for (int b = 0; b < BpmsTime.Count && BpmsTime[b] < beat; b++)
                    {
                        float end = b + 1 < BpmsTime.Count ? Math.Min(beat, BpmsTime[b + 1]) : beat;
                        seconds += (end - BpmsTime[b]) * 60 / BpmsBpm[b];
                    }
                    for (int lane = 0; lane < rows[r].Length; lane++)
                    {
                        // '0' marks an empty lane in this row.
                        if (rows[r][lane] == '0') continue;
                        var note = new GameObject("judge");
                        note.transform.parent = parent;
                        // The time is rounded to whole milliseconds, which judge compares with the
                        // Note_ms counter.
                        note.AddComponent<judge>().Initialize((int)Math.Round(seconds * 1000), lanes[lane]);
                    }
                }
            }
        }
        else
        {
            Debug.LogError("File not found: " + filePath);
        }
    }

    /// <summary>
    /// Parse the DL file and extract all properties and notes.
    /// </summary>
    public void Parse(string filePath, string difficult)
    {
        // Throws rather than returning, unlike Start, which checks first and logs.
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException("File not found.", filePath);
        }

        string content = File.ReadAllText(filePath);

        // Parse single values
        Version = ExtractSingle(content, @"#VERSION:(.+?);\s");
        // Each pattern takes the text up to the first ';' that is followed by whitespace, so a
        // field at the very end of the file with nothing after its ';' is not matched.
        Title = ExtractSingle(content, @"#TITLE:(.+?);\s");
        Subtitle = ExtractSingle(content, @"#SUBTITLE:(.+?);\s");
        Artist = ExtractSingle(content, @"#ARTIST:(.+?);\s");
        // Collects every DESCRIPTION field; the single-value fields keep only the first match.
        Description.AddRange(ExtractMultiple(content, @"#DESCRIPTION:(.+?);\s"));
        Credit = ExtractSingle(content, @"#CREDIT:(.+?);\s");
        Music = ExtractSingle(content, @"#MUSIC:(.+?);\s");
        Banner = ExtractSingle(content, @"#BANNER:(.+?);\s");
        Background = ExtractSingle(content, @"#BACKGROUND:(.+?);\s");
        Illust = ExtractSingle(content, @"#ILLUST:(.+?);\s");

        // Parse multiple values
        Difficulties.AddRange(ExtractSingle(content, @"#DIFFICULTIES:(.+?);\s")?.Split(',') ?? new string[0]);
        SampleStart = ExtractSingle(content, @"#SAMPLESTART:(.+?);\s");
        SampleLength = ExtractSingle(content, @"#SAMPLELENGTH:(.+?);\s");
        // Kept as text and parsed in Start with float.Parse, which follows the current culture.
        Offset = ExtractSingle(content, @"#OFFSET:(.+?);\s");

        // BPMs, SPEEDs, SCROLLs
        ParseKeyValues(content, @"#BPMS:(.+?);\s", BpmsTime, BpmsBpm);
        BaseBpm = ExtractSingle(content, @"#BASEBPM:(.+?);\s");
        ParseKeyValues(content, @"#SPEEDS:(.+?);\s", SpeedsTime, SpeedsValue);
        ParseKeyValues(content, @"#SCROLLS:(.+?);\s", ScrollsTime, ScrollsValue);

        // Extra fields
        BgChanges.AddRange(ExtractMultiple(content, @"#BGCHANGES:(.+?);\s"));
        LastSecondHint = ExtractSingle(content, @"#LASTSECONDHINT:(.+?);\s");
        Comd = ExtractSingle(content, @"#COMD:(.+?);\s");
        Lua = ExtractSingle(content, @"#LUA:(.+?);\s");

        // Parse notes
        Notes.AddRange(ExtractNotes(content, difficult));
    }

    /// <summary>
    /// Extract a single value using a regex pattern.
    /// </summary>
    private string ExtractSingle(string content, string pattern)
    {
        // Returns null when the tag is absent; Start treats a null Offset as "0".
        var match = Regex.Match(content, pattern);
        return match.Success ? match.Groups[1].Value.Trim() : null;
    }

    /// <summary>
    /// Extract multiple values using a regex pattern.
    /// </summary>
    private List<string> ExtractMultiple(string content, string pattern)
    {
        // Returns an empty list when the tag never appears.
        var matches = Regex.Matches(content, pattern);
        var results = new List<string>();
        foreach (Match match in matches)
        {
            results.Add(match.Groups[1].Value.Trim());
        }
        return results;
    }

    /// <summary>
    /// Parse key-value pairs (e.g., BPMS, SPEEDS, SCROLLS).
    /// </summary>
    private void ParseKeyValues(string content, string pattern, List<float> times, List<float> values)
    {
        var match = Regex.Match(content, pattern);
        if (match.Success)
        {
            // "0=120,8=240" gives times [0, 8] and values [120, 240]. Pairs without exactly one
            // '=' are skipped, and non-numeric parts make float.Parse throw.
            var pairs = match.Groups[1].Value.Split(',');
            foreach (var pair in pairs)
            {
                var parts = pair.Split('=');
                if (parts.Length == 2)
                {
                    times.Add(float.Parse(parts[0]));
                    values.Add(float.Parse(parts[1]));
                }
            }
        }
    }

    /// <summary>
    /// Extract notes for a specific difficulty.
    /// </summary>
    private List<string> ExtractNotes(string content, string difficulty)
    {
        // The difficulty is inserted into the pattern unescaped. Singleline lets '.' span
        // newlines, so everything after "EASY:" up to the first ';' is captured.
        string pattern = "#NOTES:\\s+dankaglike:\\s+" + difficulty + ":(.+?);";
        var match = Regex.Match(content, pattern, RegexOptions.Singleline);
        if (!match.Success)
        {
            return new List<string>();
        }

        // Gives one string per measure. An empty block after a trailing comma still counts as a
        // measure in Start, but it yields no rows.
        return new List<string>(match.Groups[1].Value.Split(','));
    }
}
