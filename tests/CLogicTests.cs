// The app's logic classes through their public calls, inside the running app.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The constructor runs before every test here, so each test starts after a tenth of a second of
/// app time.
/// </summary>
public class CLogicTests : CAppTest
{
    /// <summary>
    /// A bare component that starts the base class's protected slow-update coroutine on demand and
    /// counts every vSlowUpdate call, so the last test can read how often the base class fired it.
    /// </summary>
    public class CProbe : CBaseComponent
    {
        public int m_nSlowUpdates;

        public void vStartSlowUpdate(float p_rFrequency)
        {
            StartCoroutine(coUpdate(p_rFrequency));
        }

        protected override void vSlowUpdate()
        {
            m_nSlowUpdates++;
        }
    }

    /// <summary>
    /// An empty instance-object type used as a loot-table entry, so a test can tell whether the
    /// table hands back this very object or a new one of the same type.
    /// </summary>
    public class CItem : CLTInstanceObject
    {
    }

    public CLogicTests()
    {
        vRun("wait 0.1");
    }

    /// <summary>
    /// Puts back the static state that tests here change, the stored previous scene and the pause
    /// flag, before the base teardown, so a later test does not start paused or with another test's
    /// scene name.
    /// </summary>
    public override void Dispose()
    {
        CTools.PrevScene = string.Empty;
        CTools.vSetPaused(false);
        base.Dispose();
    }

    [Fact]
    public void RandomNamesAndPlacesComeFromTheNameLists()
    {
        // The name is expected as exactly two parts joined by one space, and the place as two
        // parts joined by a comma and a space; each part must come from its own list.
        string[] t_astrName = CGlobals.Instance.strRandomName().Split(' ');
        Assert.Contains(t_astrName[0], CGlobals.FirstNames);
        Assert.Contains(t_astrName[1], CGlobals.LastNames);
        string[] t_astrPlace = CGlobals.Instance.strRandomLocation().Split(", ");
        Assert.Contains(t_astrPlace[0], CGlobals.CityNames);
        Assert.Contains(t_astrPlace[1], CGlobals.StateNames);
    }

    [Fact]
    public void SceneConfigurationMovesScenesBetweenCategoriesAndReorders()
    {
        SMSceneConfiguration t_Config = ScriptableObject.CreateInstance<SMSceneConfiguration>();
        t_Config.levels = new string[] { "a", "b", "c" };
        t_Config.screens = new string[] { "menu", "end" };
        t_Config.firstScreen = "menu";
        t_Config.firstScreenAfterLevel = "end";

        // Moving "menu" into levels appends it after "c" and clears firstScreen, which named it,
        // while firstScreenAfterLevel keeps "end" because "end" is still a screen.
        t_Config.ChangeCategory("menu", SMSceneConfiguration.SMSceneCategory.Level);
        Assert.Equal(new string[] { "a", "b", "c", "menu" }, t_Config.levels);
        Assert.Equal(new string[] { "end" }, t_Config.screens);
        Assert.Null(t_Config.firstScreen);
        Assert.Equal("end", t_Config.firstScreenAfterLevel);

        // Sending "a" to screens removes it from levels, and ignoring "end" drops it from screens
        // and clears firstScreenAfterLevel, which pointed at it.
        t_Config.ChangeCategory("a", SMSceneConfiguration.SMSceneCategory.Screen);
        t_Config.ChangeCategory("end", SMSceneConfiguration.SMSceneCategory.Ignore);
        Assert.Equal(new string[] { "b", "c", "menu" }, t_Config.levels);
        Assert.Equal(new string[] { "a" }, t_Config.screens);
        Assert.Null(t_Config.firstScreenAfterLevel);

        // MoveTo(0, 2) on {b, c, menu} takes "b" out and inserts it at index 2, giving {c, menu,
        // b}; MoveTo(2, 0) undoes that, and index 3 is past the three levels, so it throws.
        t_Config.MoveTo(0, 2);
        Assert.Equal(new string[] { "c", "menu", "b" }, t_Config.levels);
        t_Config.MoveTo(2, 0);
        Assert.Equal(new string[] { "b", "c", "menu" }, t_Config.levels);
        Assert.Throws<ArgumentOutOfRangeException>(delegate { t_Config.MoveTo(3, 0); });
    }

    [Fact]
    public void LoaderReturnsTheActiveConfigurationOrNull()
    {
        SMSceneConfiguration t_Idle = ScriptableObject.CreateInstance<SMSceneConfiguration>();
        SMSceneConfiguration t_Active = ScriptableObject.CreateInstance<SMSceneConfiguration>();
        t_Active.activeConfiguration = true;
        // The loader looks only at resources under the folder it is given and returns the one with
        // activeConfiguration set; "Other" holds only the idle one, so the result is null and a
        // message is logged.
        Engine.RegisterResource("Configs/Idle", delegate { return t_Idle; });
        Engine.RegisterResource("Configs/Active", delegate { return t_Active; });
        Engine.RegisterResource("Other/Idle", delegate { return t_Idle; });

        Assert.Same(t_Active, SMSceneConfigurationLoader.LoadActiveConfiguration("Configs"));
        Assert.Null(SMSceneConfigurationLoader.LoadActiveConfiguration("Other"));
        Assert.True(fLogged("No active scene configuration found at Other"));
    }

    [Fact]
    public void LevelProgressKeepsKeysPerPrefixAndSnapshotIsReadOnly()
    {
        // Without a prefix a level's key is "LS.<level>"; with "save1" it becomes
        // "save1_LS.<level>", and the last level is kept under "save1_LastLevel". Statuses are
        // stored as ints, Visited as 1 and Done as 2, and an unset level reads New.
        SMLevelProgress t_Plain = new SMLevelProgress();
        SMLevelProgress t_Save = new SMLevelProgress("save1");
        Assert.False(t_Save.HasPlayed);
        Assert.Equal(SMLevelStatus.New, t_Save["one"]);

        t_Save["one"] = SMLevelStatus.Done;
        t_Save.LastLevelId = "one";
        t_Plain["one"] = SMLevelStatus.Visited;
        Assert.Equal(2, PlayerPrefs.GetInt("save1_LS.one"));
        Assert.Equal(1, PlayerPrefs.GetInt("LS.one"));
        Assert.Equal("one", PlayerPrefs.GetString("save1_LastLevel"));
        // HasPlayed follows whether a last level is stored, which is why the prefixed progress
        // reports it and the plain one, with a status set but no last level, does not.
        Assert.True(t_Save.HasPlayed);
        Assert.False(t_Plain.HasPlayed);

        SMSceneConfiguration t_Config = ScriptableObject.CreateInstance<SMSceneConfiguration>();
        t_Config.levels = new string[] { "one", "two" };
        // The copy takes its values when built and only for the config's levels "one" and "two",
        // so later changes to the source don't reach it and "three" reads New; every setter and
        // ResetLastLevel on it throws NotSupportedException.
        SMUnmodifiableLevelProgress t_Copy = new SMUnmodifiableLevelProgress(t_Save, t_Config);
        t_Save["one"] = SMLevelStatus.Visited;
        t_Save["three"] = SMLevelStatus.Done;
        t_Save.ResetLastLevel();
        Assert.False(t_Save.HasPlayed);
        Assert.Equal(SMLevelStatus.Done, t_Copy["one"]);
        Assert.Equal(SMLevelStatus.New, t_Copy["three"]);
        Assert.True(t_Copy.HasPlayed);
        Assert.Equal("one", t_Copy.LastLevelId);
        Assert.Throws<NotSupportedException>(delegate { t_Copy["one"] = SMLevelStatus.New; });
        Assert.Throws<NotSupportedException>(delegate { t_Copy.LastLevelId = "two"; });
        Assert.Throws<NotSupportedException>(delegate { t_Copy.ResetLastLevel(); });
    }

    [Fact]
    public void ToolsFindAndParseEnumsWithDefaults()
    {
        // FindEnum maps an integer to the member with that value: 2 is Challenge, 1 is Tournament.
        // An undefined 7 or -1 gives the default passed in, and the Try form also returns false.
        Assert.Equal(EQuizType.Challenge, CTools.FindEnum<EQuizType>(2));
        Assert.Equal(EQuizType.Tournament, CTools.FindEnum(7, EQuizType.Tournament));
        EQuizType t_eFound;
        Assert.True(CTools.TryFindEnum(1, out t_eFound));
        Assert.Equal(EQuizType.Tournament, t_eFound);
        Assert.False(CTools.TryFindEnum(-1, out t_eFound, EQuizType.Challenge));
        Assert.Equal(EQuizType.Challenge, t_eFound);

        // "Do ne" still parses as Done, so the space inside it does not stop the match. Unknown or
        // empty text gives the default argument, and TryParseEnum without one falls back to New.
        Assert.Equal(SMLevelStatus.Done, CTools.ParseEnum<SMLevelStatus>("Do ne"));
        Assert.Equal(SMLevelStatus.Visited, CTools.ParseEnum("Unknown", SMLevelStatus.Visited));
        Assert.Equal(SMLevelStatus.Visited, CTools.ParseEnum("", SMLevelStatus.Visited));
        SMLevelStatus t_eParsed;
        Assert.True(CTools.TryParseEnum("Visited", out t_eParsed));
        Assert.Equal(SMLevelStatus.Visited, t_eParsed);
        Assert.False(CTools.TryParseEnum(null, out t_eParsed, SMLevelStatus.Done));
        Assert.Equal(SMLevelStatus.Done, t_eParsed);
        Assert.False(CTools.TryParseEnum("Nope", out t_eParsed));
        Assert.Equal(SMLevelStatus.New, t_eParsed);
    }

    [Fact]
    public void ToolsFindKeysByValue()
    {
        Dictionary<string, string> t_dictText = new Dictionary<string, string>() { { "a", "x" }, { "b", "y" } };
        // GetKeyFromValue returns the key of the first matching value. A miss, or a null
        // dictionary, gives null for string keys and Standard for the enum-keyed dictionary;
        // double and int values are matched the same way.
        Assert.Equal("b", CTools.GetKeyFromValue(t_dictText, "y"));
        Assert.Null(CTools.GetKeyFromValue(t_dictText, "z"));
        Assert.Null(CTools.GetKeyFromValue<string, string>(null, "y"));
        Assert.Equal("b", CTools.GetKeyFromValue(new Dictionary<string, double>() { { "a", 1.5 }, { "b", 2.5 } }, 2.5));
        Assert.Null(CTools.GetKeyFromValue(new Dictionary<string, double>() { { "a", 1.5 } }, 2.0));
        Assert.Equal("a", CTools.GetKeyFromValue(new Dictionary<string, int>() { { "a", 3 }, { "b", 4 } }, 3));
        Assert.Null(CTools.GetKeyFromValue(new Dictionary<string, int>() { { "a", 3 } }, 5));
        Dictionary<EQuizType, string> t_dictEnum = new Dictionary<EQuizType, string>() { { EQuizType.Challenge, "c" } };
        Assert.Equal(EQuizType.Challenge, CTools.GetKeyFromValue(t_dictEnum, "c"));
        Assert.Equal(EQuizType.Standard, CTools.GetKeyFromValue(t_dictEnum, "d"));
    }

    [Fact]
    public void ToolsSortAndShuffleCopiesOrInPlace()
    {
        List<int> t_lstInts = new List<int>() { 5, -2, 9, 5, 0, 3, -2 };
        // lstSort returns a sorted copy and leaves its input as it was, duplicates kept; vSort
        // sorts the list itself through ref. Empty lists come back empty.
        Assert.Equal(new List<int>() { -2, -2, 0, 3, 5, 5, 9 }, CTools.lstSort(t_lstInts));
        Assert.Equal(new List<int>() { 5, -2, 9, 5, 0, 3, -2 }, t_lstInts);
        CTools.vSort(ref t_lstInts);
        Assert.Equal(new List<int>() { -2, -2, 0, 3, 5, 5, 9 }, t_lstInts);
        Assert.Equal(new List<double>() { -1.5, 0.25, 0.25, 7 }, CTools.lstSort(new List<double>() { 0.25, 7, -1.5, 0.25 }));
        Assert.Empty(CTools.lstSort(new List<int>()));
        Assert.Empty(CTools.lstSort(new List<double>()));

        // Sorting the shuffled copy gives back the source, so lstUnsort keeps every element, and
        // the source is left sorted. vUnsort with 1 on two items swaps them.
        List<int> t_lstShuffled = CTools.lstUnsort(t_lstInts);
        Assert.Equal(t_lstInts, CTools.lstSort(t_lstShuffled));
        Assert.Equal(new List<int>() { -2, -2, 0, 3, 5, 5, 9 }, t_lstInts);
        List<string> t_lstPair = new List<string>() { "a", "b" };
        CTools.vUnsort(ref t_lstPair, 1);
        Assert.Equal(new List<string>() { "b", "a" }, t_lstPair);
        Assert.Single(CTools.lstUnsort(new List<int>() { 1 }));
        // The empty-list shuffle runs on a task with a two-second limit, so a hang fails this
        // check instead of blocking the whole run.
        Assert.True(Task.Run(delegate { return CTools.lstUnsort(new List<int>()); }).Wait(2000), "shuffling an empty list hangs");
    }

    [Fact]
    public void ProductIsAvailableFromItsReleaseDateThroughItsWindow()
    {
        // The release date is set relative to today with a window of 7 days: 3 days ago and today
        // count as available, 9 days ago is past the window and 3 days ahead is not yet released.
        foreach (int t_nDays in new int[] { -9, -3, 0, 3 })
        {
            DateTime t_dtRelease = DateTime.Now.AddDays(t_nDays);
            CProductEntry t_Product = new CProductEntry("{\"RDY\":" + t_dtRelease.Year + ",\"RDM\":" + t_dtRelease.Month + ",\"RDD\":" + t_dtRelease.Day + ",\"RW\":7}");
            Assert.Equal(t_nDays == -3 || t_nDays == 0, t_Product.fAvailable);
        }
    }

    [Fact]
    public void ToolsListsToAndFromTextPauseNumberingAndPrevScene()
    {
        // strListContents puts each item on its own line and writes dictionary entries as "key ->
        // value". lstFromString splits at every separator in this text, and neither "x" nor an
        // empty entry for the trailing newline is kept.
        Assert.Equal("a\n1\nbc", CTools.strListContents(new List<object>() { "a", 1, "bc" }));
        Assert.Equal("a -> 1\nb -> 2", CTools.strListContents(new Dictionary<string, int>() { { "a", 1 }, { "b", 2 } }));
        Assert.Equal(new List<string>() { "one", "two", "three", "four" }, CTools.lstFromString("one\ntwo;x;three||four\n"));

        CTools.vSetPaused(true);
        Assert.True(CTools.fIsPaused);
        CTools.vSetPaused(false);
        Assert.False(CTools.fIsPaused);

        // Each read of EOLNumber moves it on by one, so two reads in a row differ by 1.
        int t_nFirst = CTools.EOLNumber;
        Assert.Equal(t_nFirst + 1, CTools.EOLNumber);

        // The test expects "ActSelection" before anything is set, and Dispose stores an empty
        // string again afterwards.
        Assert.Equal("ActSelection", CTools.PrevScene);
        CTools.PrevScene = "scn_Menu";
        Assert.Equal("scn_Menu", CTools.PrevScene);
    }

    [Fact]
    public void LootTableDrawsGuaranteedWeightedAndUniqueEntries()
    {
        // "always" comes out once through its fourth argument despite weight 0. Of the other three
        // draws of Count 4, "never" has weight 0 and "off" is turned off by its fifth argument
        // despite weight 5, so all three go to "weighted". The guaranteed entry comes first.
        CLTValue<string> t_Always = new CLTValue<string>("always", 0, false, true);
        CLTValue<string> t_Weighted = new CLTValue<string>("weighted", 1);
        CLTValue<string> t_Never = new CLTValue<string>("never", 0);
        CLTValue<string> t_Off = new CLTValue<string>("off", 5, false, false, false);
        CLTTable t_Table = new CLTTable(new List<ILTObject>() { t_Never, t_Always, t_Weighted, t_Off }, 4);
        List<ILTObject> t_lstResults = t_Table.Results;
        Assert.Equal(new ILTObject[] { t_Always, t_Weighted, t_Weighted, t_Weighted }, t_lstResults);

        CLTTable t_Unique = new CLTTable();
        // All three entries are unique and 3 is also guaranteed, so even with Count 5 each value
        // is drawn at most once, giving exactly 1, 2 and 3; they are sorted because their order
        // isn't fixed.
        t_Unique.vAddEntry(new CLTValue<int>(1), 1, true);
        t_Unique.vAddEntry(new CLTValue<int>(2), 1, true);
        t_Unique.vAddEntry(new CLTValue<int>(3), 1, true, true);
        t_Unique.Count = 5;
        List<int> t_lstValues = new List<int>();
        foreach (ILTObject t_Result in t_Unique.Results)
        {
            t_lstValues.Add(((CLTValue<int>)t_Result).Value);
        }
        t_lstValues.Sort();
        Assert.Equal(new List<int>() { 1, 2, 3 }, t_lstValues);
    }

    [Fact]
    public void LootTableNestsTablesCopiesInstancesSkipsNullsAndRaisesEvents()
    {
        CLTValue<string> t_Inner = new CLTValue<string>("inner");
        // The nested table draws its one value twice, and the outer table's Count of 3 ends up as
        // those two plus a new copy of the guaranteed item. The null entry raises its hit but adds
        // nothing to the results.
        CLTTable t_Nested = new CLTTable(new List<ILTObject>() { t_Inner }, 2, 1, false, true);
        CItem t_Item = new CItem();
        t_Item.Guaranteed = true;
        CLTNull t_Null = new CLTNull(1, false, true);
        CLTValue<string> t_Unused = new CLTValue<string>("unused", 0);
        CLTTable t_Table = new CLTTable(new List<ILTObject>() { t_Nested, t_Item, t_Null, t_Unused }, 3);

        List<string> t_lstEvents = new List<string>();
        t_Unused.PreResultEval += delegate { t_lstEvents.Add("pre"); };
        t_Item.Hit += delegate { t_lstEvents.Add("hit item"); };
        t_Null.Hit += delegate { t_lstEvents.Add("hit null"); };
        // Inner's PostResultEval fires once for each place it holds in a finished result list:
        // twice with the nested list of 2 and twice with the outer list of 3. The item and null
        // hits fall between those, and "unused" gets its PreResultEval first even with weight 0.
        t_Inner.PostResultEval += delegate(object p_Sender, ResultEventArgs p_Args) { t_lstEvents.Add("post " + p_Args.Result.Count); };

        List<ILTObject> t_lstResults = t_Table.Results;
        Assert.Equal(3, t_lstResults.Count);
        Assert.Same(t_Inner, t_lstResults[0]);
        Assert.Same(t_Inner, t_lstResults[1]);
        Assert.IsType<CItem>(t_lstResults[2]);
        Assert.NotSame(t_Item, t_lstResults[2]);
        Assert.Equal(new List<string>() { "pre", "post 2", "post 2", "hit item", "hit null", "post 3", "post 3" }, t_lstEvents);
    }

    [Fact]
    public void BaseComponentCachesComponentsAndSearchesParents()
    {
        // Root and middle each carry a Camera; the probe sits below the middle object and has
        // none.
        GameObject t_Root = Engine.Build("ProbeRoot", null, typeof(Camera));
        GameObject t_Middle = Engine.Build("ProbeMiddle", t_Root.transform, typeof(Camera));
        CProbe t_Probe = Engine.Build("Probe", t_Middle.transform, typeof(CProbe)).GetComponent<CProbe>();

        // _camera is null on an object without a Camera, but a probe added to the middle object
        // sees its camera. _audio adds an AudioSource the first time and returns that same one
        // later, so only one exists.
        Assert.Same(t_Probe.transform, t_Probe._transform);
        Assert.Null(t_Probe._camera);
        Assert.Same(t_Middle.GetComponent<Camera>(), t_Middle.AddComponent<CProbe>()._camera);
        Assert.Null(t_Probe.GetComponent<AudioSource>());
        AudioSource t_Audio = t_Probe._audio;
        Assert.Same(t_Probe.GetComponent<AudioSource>(), t_Audio);
        Assert.Same(t_Audio, t_Probe._audio);
        Assert.Single(t_Probe.GetComponents<AudioSource>());

        // The parent searches skip the probe itself and list the nearest parent first, middle then
        // root; with no Light anywhere they give null and an empty array.
        Assert.Same(t_Middle.GetComponent<Camera>(), t_Probe.GetComponentInParents<Camera>());
        Assert.Equal(new Camera[] { t_Middle.GetComponent<Camera>(), t_Root.GetComponent<Camera>() }, t_Probe.GetComponentsInParents<Camera>());
        Assert.Null(t_Probe.GetComponentInParents<Light>());
        Assert.Empty(t_Probe.GetComponentsInParents<Light>());

        // InLayerMask checks the bit for the object's layer: layer 5 against 1 << 5 | 1 << 2, that
        // is 36, is set, 1 << 4 is not, and layer 31 matches on the int's top bit.
        t_Probe.gameObject.layer = 5;
        Assert.True(t_Probe.InLayerMask(1 << 5 | 1 << 2));
        Assert.False(t_Probe.InLayerMask(1 << 4));
        t_Probe.gameObject.layer = 31;
        Assert.True(t_Probe.InLayerMask(1 << 31));
    }

    [Fact]
    public void BaseComponentSlowUpdateRunsAtItsFrequency()
    {
        CProbe t_Fast = Engine.Build("Fast", null, typeof(CProbe)).GetComponent<CProbe>();
        CProbe t_Slow = Engine.Build("Slow", null, typeof(CProbe)).GetComponent<CProbe>();
        // After 1.01 seconds the fast probe (frequency 2) has counted 3 calls and the slow one
        // (frequency 0) only 1; the extra hundredth lets a call due at exactly one second be
        // counted.
        t_Fast.vStartSlowUpdate(2f);
        t_Slow.vStartSlowUpdate(0f);
        vRun("wait 1.01");
        Assert.Equal(3, t_Fast.m_nSlowUpdates);
        Assert.Equal(1, t_Slow.m_nSlowUpdates);
    }
}
