/*
 * Plays the learning flow through Play and Host. It opens a fact from the menu, then runs its
 * three activities: listening, saying the fact into the microphone and tracing its letters. It
 * then checks the stars, locks, badges and coloured text that result. The microphone reads a WAV
 * file made by SayWav. Tracing drags across each letter's box collider, turned into screen points
 * through the letters camera. StartLearning skips the menus by setting
 * LearningModeSelection.savedData and loading the scene itself.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LearningTests
{
    /// <summary>
    /// The process id in the name keeps test runs in separate processes from sharing the file.
    /// </summary>
    static readonly string sayWav = Path.Combine(Path.GetTempPath(), "learning-tests-" + Environment.ProcessId + ".wav");

    [Fact]
    public void LearningAFactFromTheMenuListensRecordsTracesAndStarsTheFact()
    {
        Play.Fresh();
        Play.Click("Learning");
        Play.Wait(1);
        Play.Click("Dismiss");
        Play.Wait(1);
        Play.Click("TableButton(Clone)#2");
        Play.Wait(0.5f);
        Play.Open("LearningDetailButton(Clone)#7", "Learning");

        LearnFact();

        Assert.False(Play.IsShown("BadgePopup(Clone)"));
        Play.Open("Done", "LearningModeSelection");
        Assert.True(DataManager.IsLearningComplete(2, 7));
        LearningDetailButton row = Rows()[6];
        Assert.Equal("2 x 7 = 14", row.detailText.text);
        Assert.Same(row.glowStarSprite, row.starImage.sprite);
    }

    [Fact]
    public void LearningAsksForTheMicrophoneOnceAndListsTwelveFactsWithElevenAndTwelveLockedInTheFreeVersion()
    {
        Play.Fresh();
        DataManager.CompleteLearning(5, 3);
        Play.Click("Learning");
        Play.Wait(1);
        Assert.True(Play.IsShown("PermissionsPopup(Clone)"));
        // The permissions popup stays over the menu until Dismiss, which then opens the selection.
        Assert.Equal("MainMenu", Engine.sceneName);
        Play.Open("Dismiss", "LearningModeSelection");

        Play.Click("TableButton(Clone)#3");
        Play.Wait(0.5f);
        LearningDetailButton[] rows = Rows();
        Assert.Equal(Enumerable.Range(1, 12).Select(i => "5 x " + i + " = " + 5 * i), rows.Select(r => r.detailText.text));
        // Only the row for the fact learned beforehand, 5 times 3, shows the glowing star.
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 12).Where(i => rows[i].starImage.sprite == rows[i].glowStarSprite));
        Assert.All(rows.Take(10), r => Assert.True(r.GetComponent<Button>().interactable && r.starImage.gameObject.activeSelf));
        // In the free version rows 11 and 12 cannot be tapped and hide their star.
        Assert.All(rows.Skip(10), r => Assert.False(r.GetComponent<Button>().interactable || r.starImage.gameObject.activeSelf));

        Play.Open("Back", "MainMenu");
        Play.Open("Learning", "LearningModeSelection");
        // A second visit does not ask for the microphone again.
        Assert.False(Play.IsShown("PermissionsPopup(Clone)"));
    }

    [Fact]
    public void RecordingBoosOnSilenceWithoutCountingAndCountsTheNextUtterance()
    {
        Play.Fresh();
        StartLearning(3, 4);
        Play.Click("Listen");
        Play.Wait(4);
        Play.Click("Done");
        Play.Output();

        Play.Click("Record");
        // Before an input file is given the recording hears silence, so by 7.5 s the boo has
        // played and the line stays uncoloured.
        Play.Wait(7.5f);
        Assert.Contains("[audio] Sounds/CartoonBooSound", Play.Output());
        Assert.DoesNotContain("<color", Play.Text("Recording/Question"));

        Microphone.inputFile = SayWav();
        Play.Click("Record");
        Play.Wait(3);
        // One utterance colours only the first of the three lines, and Done stays hidden until all
        // three are said.
        string[] lines = Play.Text("Recording/Question").Split('\n');
        Assert.StartsWith("<color=#", lines[0]);
        Assert.DoesNotContain("<color", lines[1] + lines[2]);
        Assert.False(Play.IsShown("Done"));
    }

    [Fact]
    public void ALetterCountsAsTracedOnlyOnceNinetyFourPercentOfItIsColoured()
    {
        Play.Fresh();
        StartLearning(3, 4);
        Play.Click("Listen");
        Play.Wait(4);
        Play.Click("Done");
        Microphone.inputFile = SayWav();
        for (int i = 0; i < 3; i++)
        {
            Play.Click("Record");
            Play.Wait(3);
        }
        Play.Click("Done");
        Play.Wait(0.6f);

        // The brush has a radius of 100 pixels: a stroke down the top 40 % of the 150 x 200 letter
        // colours about 85 % of it.
        Bounds box = Letters()[0].bounds;
        Host.Drag(ToScreen(new Vector3(box.center.x, box.max.y)), ToScreen(new Vector3(box.center.x, box.max.y - box.size.y * 0.4f)));
        Play.Wait(0.2f);
        // That stroke falls short of the 94 % a letter needs, so the question stays uncoloured; a
        // full stroke then colours it.
        Assert.DoesNotContain("<color", Play.Text("Tracing/Question"));

        TraceLetters();
        Assert.StartsWith("<color=#", Play.Text("Tracing/Question"));
    }

    [Fact]
    public void LearningTheLastFactOfTheSelectedTablesAwardsTheBadge()
    {
        Play.Fresh();
        Host.Menu("Unlock Learning Selected Tables");
        // After the menu item, 4 times 10 is still unlearned, so learning it finishes the selected
        // tables and earns LearnSelected.
        Assert.False(DataManager.IsLearningComplete(4, 10));
        StartLearning(4, 10);

        LearnFact();

        Assert.True(Play.IsShown("BadgePopup(Clone)"));
        Assert.True(DataManager.IsBadgeAcquired(BadgeType.LearnSelected));
    }

    /// <summary>
    /// Opens the Learning scene for the fact, as the selection does.
    /// </summary>
    static void StartLearning(int operand1, int operand2)
    {
        LearningModeSelection.savedData = new Operands(operand1, operand2, Color.red);
        Engine.LoadScene("Learning");
        Play.Wait(0.5f);
    }

    /// <summary>
    /// Listens, says the fact three times and traces it, checking each activity's end; leaves the
    /// tracing Done pressed.
    /// </summary>
    static void LearnFact()
    {
        Play.Click("Listen");
        Play.Wait(4);
        // Split gives one more piece than there are markers, so the result is the count of
        // coloured parts: five here.
        Assert.Equal(5, Play.Text("Listening/Question").Split("<color=#").Length - 1);
        Assert.True(Play.IsShown("Done"));
        Play.Click("Done");

        Microphone.inputFile = SayWav();
        for (int i = 0; i < 3; i++)
        {
            Assert.False(Play.IsShown("Done"));
            Play.Click("Record");
            Play.Wait(3);
        }
        Assert.All(Play.Text("Recording/Question").Split('\n'), line => Assert.StartsWith("<color=#", line));
        Assert.True(Play.IsShown("Done"));
        Play.Click("Done");

        for (int part = 0; part < 5; part++)
        {
            Play.Wait(0.6f);
            TraceLetters();
        }
        Assert.Equal(5, Play.Text("Tracing/Question").Split("<color=#").Length - 1);
        Assert.True(Play.IsShown("Done"));
        Play.Click("Done");
    }

    /// <summary>
    /// One vertical stroke down the middle of each letter on screen.
    /// </summary>
    static void TraceLetters()
    {
        foreach (BoxCollider2D letter in Letters())
        {
            Bounds box = letter.bounds;
            // The stroke runs from top centre to bottom centre of the collider's bounds, in world
            // units, converted to screen points for the drag.
            Host.Drag(ToScreen(new Vector3(box.center.x, box.max.y)), ToScreen(new Vector3(box.center.x, box.min.y)));
        }
        Play.Wait(0.2f);
    }

    static BoxCollider2D[] Letters()
    {
        return Play.Find<TracingController>().GetComponentsInChildren<BoxCollider2D>();
    }

    static Vector3 ToScreen(Vector3 world)
    {
        return Host.WorldToScreen(Play.Find<TracingController>().lettersCamera, world);
    }

    static LearningDetailButton[] Rows()
    {
        return Play.Find<LearningModeSelection>().tableDetailsParent.GetComponentsInChildren<LearningDetailButton>();
    }

    /// <summary>
    /// 16-bit PCM mono at 44100 Hz: half a second of a 440 Hz tone, then 1.5 s of silence.
    /// </summary>
    static string SayWav()
    {
        const int rate = 44100;
        using (BinaryWriter wav = new BinaryWriter(File.Create(sayWav)))
        {
            // Two seconds of 2-byte samples: 44100 times 2 times 2 gives 176400 bytes of data.
            int bytes = rate * 2 * 2;
            wav.Write("RIFF".ToCharArray());
            // The RIFF size counts everything after its own 8 bytes: the 36 header bytes that
            // follow plus the data.
            wav.Write(36 + bytes);
            wav.Write("WAVEfmt ".ToCharArray());
            // The fmt chunk is 16 bytes long: format 1 (PCM), 1 channel, the rate, 88200 bytes a
            // second, 2-byte blocks and 16 bits a sample.
            wav.Write(16);
            wav.Write((short)1);
            wav.Write((short)1);
            wav.Write(rate);
            wav.Write(rate * 2);
            wav.Write((short)2);
            wav.Write((short)16);
            wav.Write("data".ToCharArray());
            wav.Write(bytes);
            for (int i = 0; i < rate * 2; i++)
            {
                // The first 22050 samples, half a second, are a 440 Hz sine at amplitude 16000,
                // within the 16-bit range; the rest are 0.
                wav.Write((short)(i < rate / 2 ? 16000 * Math.Sin(2 * Math.PI * 440 * i / rate) : 0));
            }
        }
        return sayWav;
    }
}
