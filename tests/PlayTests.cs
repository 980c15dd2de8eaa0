/*
 * Tests the play scene by driving the game through Run's scripted commands (load, wait, type,
 * click, press, release, touch) and checking judges, ratings, lane lights and the note clock.
 * Chart and Play write a chart to Scenes.ChartPath and load SampleScene, so every test except the
 * search and Parse ones starts from a chart it built itself. Shown reports which of the given
 * names are active.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : Game
{
    // Writes a chart at 6000 BPM, 4 rows a measure, so that row i is at i × 10 ms, with notes as
    // (ms, lane); then opens the play scene and lets its first frame pass.
    static void Chart(params (int ms, int lane)[] notes)
    {
        // Rows run to the end of the measure holding the latest note: a latest note at 2000 ms
        // gives (2000/40 + 1) × 4 = 204 rows, ending at 2030 ms. Dividing ms by 10 truncates, so a
        // time that is not a multiple of 10 lands on the earlier row.
        var rows = Enumerable.Repeat("0000000", (notes.Max(n => n.ms) / 40 + 1) * 4).ToArray();
        // Replaces the character at the lane's index with 1, so lane must be 0–6 within the
        // seven-character row.
        foreach (var (ms, lane) in notes) rows[ms / 10] = rows[ms / 10].Remove(lane, 1).Insert(lane, "1");
        var measures = Enumerable.Range(0, rows.Length / 4).Select(m => string.Join("\n", rows.Skip(m * 4).Take(4)));
        Play("#DIFFICULTIES:EASY;\n#OFFSET:0;\n#BPMS:0=6000;\n#NOTES:\ndankaglike:\nEASY:\n" + string.Join("\n,\n", measures) + "\n;\n");
    }

    static void Play(string chart)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Scenes.ChartPath));
        File.WriteAllText(Scenes.ChartPath, chart);
        Run("load SampleScene", "wait 1");
    }

    /// <summary>
    /// Output follows ActiveObjects order, not the order of names, and is empty when none of them
    /// is active.
    /// </summary>
    static string Shown(params string[] names) => string.Join(" ", Engine.ActiveObjects.Select(o => o.name).Where(names.Contains));

    [Fact]
    public void SearchOpensThePlaySceneWithAJudgePerNote()
    {
        // Goes through the menu with the server's chart instead of Play, so the judges come from
        // danmaku.dl's notes.
        Run("wait 1", $"type \"InputField (TMP)\" {Server}/danmaku.dl", "click Menu startGame", "wait 1", "click search onClick", "wait 1");
        var judges = Judges();
        Assert.Equal(new[] { (500, KeyCode.J), (1500, KeyCode.S), (2000, KeyCode.KeypadEnter), (3000, KeyCode.D), (3000, KeyCode.L) },
            judges.Select(j => (j.judge_ms, j.judgekey)));
        Assert.All(judges, j => Assert.Equal("Notes", j.transform.parent.gameObject.name));
        Assert.Equal("(0.00, 2.40, 0.00)", judges[0].transform.position.ToString());
    }

    [Fact]
    public void NoteTimesFollowBpmChangesAndTheOffset()
    {
        // The blank line does not count as a row. The third row of measure one is beat 2, and 2 ×
        // 500 ms minus the 500 ms offset gives 500. Measure two's rows 0 and 2 are beats 4 and 6,
        // giving 2000 − 500 = 1500 and 2000 + 2 × 1000 − 500 = 3500 once the tempo drops to 60
        // BPM.
        Play("#DIFFICULTIES:EASY;\n#OFFSET:0.5;\n#BPMS:0=120,4=60;\n#NOTES:\ndankaglike:\nEASY:\n0000000\n\n0000000\n1000000\n0000000\n,\n0100000\n0000000\n0010000\n0000000\n;\n");
        Assert.Equal(new[] { 500, 1500, 3500 }, Judges().Select(j => j.judge_ms));
    }

    [Fact]
    public void ParseReadsTagsBpmsAndEachDifficultysNotes()
    {
        var chart = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "server", "danmaku.dl");
        var easy = new GameObject("easy").AddComponent<Note_generator>();
        easy.Parse(chart, "EASY");
        var hard = new GameObject("hard").AddComponent<Note_generator>();
        hard.Parse(chart, "HARD");
        Assert.Equal(("Sample", "DalvaVex", "0"), (hard.Title, hard.Artist, hard.Offset));
        Assert.Equal(new[] { "EASY", "HARD" }, hard.Difficulties);
        Assert.Equal(new[] { 0f }, hard.BpmsTime);
        Assert.Equal(new[] { 120f }, hard.BpmsBpm);
        Assert.Equal("\n0000000\n0001000\n0000000\n1000000\n", easy.Notes[0]);
        Assert.Equal("\n0000100\n0000010\n0000001\n1000001\n", hard.Notes[1]);
        // A missing file surfaces as FileNotFoundException, not as an empty result.
        Assert.Throws<FileNotFoundException>(() => hard.Parse("/none.dl", "EASY"));
    }

    [Fact]
    public void NotesScrollDownWithTheirJudgesAndTheClockCountsSeconds()
    {
        Chart((2000, 3));
        // Counting Chart's frame, 51 frames have passed and Note_ms reads 1020, so each frame
        // advances the clock by 20 ms.
        var log = Run("wait 50");
        Assert.Equal("(0.00, -5.10, 0.00)", GameObject.Find("Notes").transform.position.ToString());
        Assert.Equal("(0.00, 4.90, 0.00)", GameObject.Find("judge").transform.position.ToString());
        Assert.Equal(1020, GameObject.Find("Notes").GetComponent<Note_ms>().ms);
        Assert.Equal("1秒", log.Trim());
    }

    [Fact]
    public void KeysNearANoteRateItAndOverdueNotesMiss()
    {
        // The keys are down in frame 50, judged at 1000 ms: each lane's note but the last lies at a
        // window's edge from it (J's 120 ms late, K's 120 ms early), and the last is 160 ms early.
        Chart((1030, 0), (1060, 1), (1100, 2), (880, 3), (1120, 4), (1150, 5), (1160, 6));
        Assert.Equal(new[] { 0f, -3, -2, -1, 1, 2, 3 }, Judges().Select(j => j.transform.position.x));
        // Chart's frame plus these 48 puts the presses in frame 50.
        Run("wait 48");
        // There are seven keys but only six ratings: the note 160 ms early gets none and stays as
        // the only judge.
        var log = Run("press S", "press D", "press F", "press J", "press K", "press L", "press KeypadEnter", "wait 1");
        Assert.Equal(new[] { "1秒", "Slow", "Perfect!!!", "Brilliant!!", "Great!", "Fast", "Bad" }, log.Trim().Split('\n'));
        Assert.Equal(KeyCode.KeypadEnter, Judges().Single().judgekey);
        log = Run("release S", "release D", "release F", "release J", "release K", "release L", "release KeypadEnter", "wait 1");
        Assert.Equal("Bad", Shown("Bad"));
        // Frame 72 is at 1440 ms, 280 ms past the 1160 ms note, and no Miss has been logged yet;
        // frame 73, at 1460 ms, logs it.
        log += Run("wait 21");
        Assert.DoesNotContain("Miss", log);
        Assert.Equal("Miss", Run("wait 1").Trim());
        Run("wait 1");
        // Miss replaces the Bad that was still shown.
        Assert.Equal("Miss", Shown("Bad", "Miss"));
        Assert.Empty(Judges());
    }

    [Fact]
    public void JudgeShowShowsTheRatingThatJudgeNameNames()
    {
        Chart((5000, 0));
        var ratings = new[] { "Perfect", "Brilliant", "Great", "Fast", "Slow", "Bad", "Miss" };
        var show = GameObject.Find("judge_show").GetComponent<show_judge>();
        Assert.Equal("", Shown(ratings));
        for (int code = 1; code <= 7; code++)
        {
            show.judge_name = code;
            Run("wait 1");
            // Code 1 shows both Perfect and Brilliant; codes 2–7 each show the rating at index
            // code − 1.
            Assert.Equal(code == 1 ? "Perfect Brilliant" : ratings[code - 1], Shown(ratings));
        }
        // Zero shows Miss, the same as code 7.
        show.judge_name = 0;
        Run("wait 1");
        Assert.Equal("Miss", Shown(ratings));
    }

    [Fact]
    public void LanesLightWhileTheirKeyIsHeldAndFadeAfter()
    {
        Chart((5000, 0));
        var lights = "SDFJKL".Select(key => GameObject.Find("Light_" + key).GetComponent<SpriteRenderer>()).ToList();
        Assert.All(lights, light => Assert.True(light.color.a <= 0));
        Run("press S", "press D", "press F", "press J", "press K", "press L", "wait 2");
        Assert.All(lights, light => Assert.Equal(1, light.color.a));
        Run("release S", "release D", "release F", "release J", "release K", "release L", "wait 1");
        // One frame after release, the alpha has dropped from 1 to 0.88.
        Assert.All(lights, light => Assert.Equal(0.88, light.color.a, 3));
    }

    [Fact]
    public void FOnATouchedBadNoteDestroysIt()
    {
        Chart((5000, 0));
        // Touching alone logs nothing; "bad" is logged and the object destroyed only after F is
        // pressed.
        Assert.Equal("", Run("touch bad judge", "wait 1"));
        Assert.Equal("bad", Run("press F", "wait 2").Trim());
        Assert.Null(GameObject.Find("bad"));
    }

    [Fact]
    public void MissLineDeactivatesWhatHitsIt()
    {
        Chart((5000, 0));
        Assert.Single(Judges());
        // Contact with the miss line removes the judge from Judges without any key being pressed.
        Run("touch miss judge", "wait 1");
        Assert.Empty(Judges());
    }
}
