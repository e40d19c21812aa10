/*
 * Logs in through the shared helpers, waits for the network lists to fill, and checks the menu
 * scene by reading label texts, panel alphas and the active rows of its tables. strListed turns a
 * table's active rows into one comma-joined string of their name labels, so a whole listing is
 * checked in one assertion; rAlpha reads a panel's alpha, 1 when shown and 0 once it has closed.
 * The tests cover profile and quiz counts, browsing all, new and each category, attempts left per
 * quiz, the team and leaderboard lists with their filters, the place flags of a leaderboard entry
 * and the anonymous toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CMenuTests : CAppTest
{
    // The names on the active listings of a table, in order.
    static string strListed(string p_strTable)
    {
        List<string> t_lstNames = new List<string>();
        Transform t_Table = Find(p_strTable).transform;
        // Rows are read in child order, and inactive ones are skipped, so rows hidden by a filter
        // or category do not appear.
        for (int i = 0; i < t_Table.childCount; i++)
        {
            GameObject t_Listing = t_Table.GetChild(i).gameObject;
            if (t_Listing.activeInHierarchy)
            {
                // CHost.strPath gives the row's full path, so the NameLabel read is the one inside
                // this row.
                t_lstNames.Add(strText(CHost.strPath(t_Listing) + "/NameLabel"));
            }
        }
        return string.Join(", ", t_lstNames);
    }

    // The menu with its quiz listings too (vToMenu waits for the other lists).
    void vToMenuWithListings(string p_strUser = "mara.quill", string p_strPassword = "quill-417")
    {
        vToMenu(p_strUser, p_strPassword);
        // Products can still be arriving when vToMenu returns, so this waits until at least one is
        // listed.
        vWaitUntil(delegate { return CNetworkManager.Products.Count > 0; });
    }

    static float rAlpha(string p_strPanel)
    {
        return Find(p_strPanel).GetComponent<UIPanel>().alpha;
    }

    [Fact]
    public void MenuFetchesItsListsAndShowsProfileAndQuizCounts()
    {
        vToMenuWithListings();
        // The wait lets the labels fill in from the lists that have just arrived.
        vRun("wait 1.1");
        Assert.Equal(new int[] { 6, 3, 4, 6, 1 }, new int[] { CNetworkManager.Products.Count, CNetworkManager.Challenges.Count, CNetworkManager.QuizResults.Count, CNetworkManager.Leaderboards.Count, CNetworkManager.Team.Count });
        Assert.Equal("Winter Know-It-All Cup", CNetworkManager.Tournament.strName);
        Assert.Equal("420 mara.quill Northgate Electronics 0417 5 1380", string.Join(" ", strText("PointsLabel"), strText("UserNameLabel"), strText("StoreNameLabel"), strText("StoreNumberLabel"), strText("QuizzesTakenLabel"), strText("LifetimePointsLabel")));
        Assert.EndsWith("Months", strText("MembershipLengthLabel"));
        // 3 of the 6 products are new; the bracketed part is markup kept in the label's text.
        Assert.Equal("3[BBBBBB]/6", strText("NewQuizCountLabel"));
        // Six products in all and one in each of the six category counts.
        Assert.Equal("6 1 1 1 1 1 1", string.Join(" ", strText("CategoryCountLabel"), strText("PS4CountLabel"), strText("PS3CountLabel"), strText("PSVitaCountLabel"), strText("DigitalSvcCountLabel"), strText("DigitalGamesCountLabel"), strText("BundlesCountLabel")));
    }

    [Fact]
    public void BrowsingShowsAllNewAndEachCategoryAndClosesBackToWhereItCameFrom()
    {
        vToMenuWithListings();
        vRun("call Menu vQuizzesPressed");
        Assert.Equal("Quizzes 6", strText("ListingHeaderLabel") + " " + strText("ListingCountLabel"));
        Assert.Equal("Classic Desk Phone, Cloudlocker Backup Plan, Echo Wave Headset, Nebula Office Suite, Starfall Saga, Trailblazer Laptop X2", strListed("ListingTable"));
        // All was opened from the main menu: closing it goes back there and hides the listing panel.
        vRun("call Menu vCloseListings", "wait 1.5");
        Assert.Equal(0f, rAlpha("ListingPanel"));

        vRun("call Menu vShowNew");
        Assert.Equal(1f, rAlpha("ListingPanel"));
        Assert.Equal("New 3", strText("ListingHeaderLabel") + " " + strText("ListingCountLabel"));
        Assert.Equal("Echo Wave Headset, Nebula Office Suite, Starfall Saga", strListed("ListingTable"));
        vRun("call Menu vBack", "wait 1.5");
        Assert.Equal(0f, rAlpha("ListingPanel"));

        // Each row holds the menu handler, the header it shows and the one product in that
        // category.
        string[,] t_astrCategories = { { "vShowSoftwareCat", "Software", "Nebula Office Suite" }, { "vShowHardwareCat", "Hardware", "Trailblazer Laptop X2" },
            { "vShowPeripheralCat", "Peripherals", "Echo Wave Headset" }, { "vShowDigitalSvc", "DigitalService", "Cloudlocker Backup Plan" },
            { "vShowEntertainmentCat", "Entertainment", "Starfall Saga" }, { "vShowLegacyCat", "Legacy", "Classic Desk Phone" } };
        vRun("call Menu vShowCategories");
        for (int i = 0; i < t_astrCategories.GetLength(0); i++)
        {
            vRun("call Menu " + t_astrCategories[i, 0]);
            Assert.Equal(t_astrCategories[i, 1] + " 1", strText("ListingHeaderLabel") + " " + strText("ListingCountLabel"));
            Assert.Equal(t_astrCategories[i, 2], strListed("ListingTable"));
            // A category goes back to the category list, which keeps the listing panel shown.
            vRun(i % 2 == 0 ? "call Menu vBack" : "call Menu vCloseListings", "wait 1.5");
            Assert.Equal(1f, rAlpha("ListingPanel"));
        }
        // Only closing the category list itself hides the listing panel.
        vRun("call Menu vCloseCategories", "wait 1.5");
        Assert.Equal(0f, rAlpha("ListingPanel"));
    }

    [Fact]
    public void ListingsShowAttemptsLeftAgainstEachQuizsOwnLimit()
    {
        vToMenuWithListings();
        vWaitUntil(delegate { return CNetworkManager.QuizResults.Count > 0; });
        // Nebula: 1 of 3 used; Classic Desk Phone: 2 of its 2 used; Cloudlocker never played.
        Assert.Equal("2", strText("UIRoot/Menu/ListingTable/Nebula Off/PlayedCount"));
        // With every attempt used, the count shows a marked X instead of 0, while a quiz with 1 of
        // 3 used shows 3 − 1 = 2. Row objects are named by the first 10 characters of the product
        // name.
        Assert.Equal("[FF0000]X[-]", strText("UIRoot/Menu/ListingTable/Classic De/PlayedCount"));
        // A quiz that was never played shows the unplayed button, and the played button is off.
        Assert.True(Find("UIRoot/Menu/ListingTable/Cloudlocke/UnplayedButton").activeSelf);
        Assert.False(Find("UIRoot/Menu/ListingTable/Cloudlocke/PlayedButton").activeSelf);
    }

    [Fact]
    public void TeamListShowsThePlayerAndTheTeammatesOfTheStore()
    {
        vToMenuWithListings();
        vRun("call Menu vTeamPressed");
        Assert.Equal(1f, rAlpha("TeamPanel"));
        Assert.Equal("mara.quill, theo.brandt", strListed("TeammateTable"));
        // The teammate's row object is named with a number, an underscore and the username, and
        // its labels hold score 990 and 3 quizzes.
        Assert.Equal("990 3", strText("UIRoot/Menu/TeammateTable/4294966305_theo.brandt/ScoreLabel") + " " + strText("UIRoot/Menu/TeammateTable/4294966305_theo.brandt/QuizzesLabel"));
        vRun("call Menu vCloseTeam", "wait 1.5");
        Assert.Equal(0f, rAlpha("TeamPanel"));
    }

    [Fact]
    public void LeaderboardFiltersFollowTheToggleThatIsTurnedOn()
    {
        vToMenuWithListings();
        vRun("call Menu vLeaderboardsPressed");
        Assert.Equal(1f, rAlpha("LeaderboardPanel"));
        // The leaderboard opens on the store filter, the same two names as the store toggle gives
        // at the end. Each call widens the list: area 3 names, region 5, nation 6.
        Assert.Equal("mara.quill, theo.brandt", strListed("LeaderboardTable"));
        string[,] t_astrFilters = { { "vShowRegionLeaderboard RegionToggle", "ivy.okafor, mara.quill, theo.brandt, lena.marsh, sam.reyes" }, { "vShowAreaLeaderboard AreaToggle", "mara.quill, theo.brandt, lena.marsh" },
            { "vShowNationLeaderboard NationToggle", "ivy.okafor, mara.quill, theo.brandt, lena.marsh, omar.haddad, sam.reyes" }, { "vShowStoreLeaderboard StoreToggle", "mara.quill, theo.brandt" } };
        for (int i = 0; i < t_astrFilters.GetLength(0); i++)
        {
            vRun("call Menu " + t_astrFilters[i, 0]);
            Assert.Equal(t_astrFilters[i, 1], strListed("LeaderboardTable"));
        }
        // The toggle that is turned off changes nothing.
        vRun("call Menu vShowNationLeaderboard NationToggle");
        Assert.Equal("mara.quill, theo.brandt", strListed("LeaderboardTable"));
        vRun("call Menu vCloseLeaderboard", "wait 1.5");
        Assert.Equal(0f, rAlpha("LeaderboardPanel"));
    }

    [Fact]
    public void LeaderboardPlacesWidenFromStoreToAreaRegionAndNation()
    {
        vToMenuWithListings();
        // store, area, region, nation for places around mara.quill (Northgate Electronics 0417, Riverton, OR, US).
        string[,] t_astrCases = {
            { "\"PN\":\"Northgate Electronics\",\"SN\":\"0417\",\"CI\":\"Elsewhere\",\"CS\":\"WA\",\"CC\":\"CA\"", "TTTT" },
            { "\"PN\":\"Northgate Electronics\",\"SN\":\"0999\",\"CI\":\"Riverton\",\"CS\":\"OR\",\"CC\":\"US\"", "FTTT" },
            { "\"PN\":\"Other\",\"SN\":\"0417\",\"CI\":\"Millbrook\",\"CS\":\"OR\",\"CC\":\"US\"", "FFTT" },
            { "\"PN\":\"Other\",\"SN\":\"0417\",\"CI\":\"Riverton\",\"CS\":\"WA\",\"CC\":\"US\"", "FFFT" },
            { "\"PN\":\"Other\",\"SN\":\"0417\",\"CI\":\"Riverton\",\"CS\":\"OR\",\"CC\":\"CA\"", "FFFF" } };
        for (int i = 0; i < t_astrCases.GetLength(0); i++)
        {
            // A match on both store name and store number sets all four flags whatever the
            // location. Otherwise area needs city, state and country to match the user's, region
            // needs state and country, and nation needs the country alone.
            CLeaderboardEntry t_Entry = new CLeaderboardEntry("{\"UID\":\"x\",\"UN\":\"x\"," + t_astrCases[i, 0] + "}");
            string t_strPlaces = (t_Entry.fStore ? "T" : "F") + (t_Entry.fArea ? "T" : "F") + (t_Entry.fRegion ? "T" : "F") + (t_Entry.fNation ? "T" : "F");
            Assert.Equal(t_astrCases[i, 1], t_strPlaces);
        }
    }

    [Fact]
    public void AnonymousToggleShowsAndSetsTheUsersFlag()
    {
        // This user's account starts with anonymous mode on, so the toggle reads true after the
        // wait.
        vToMenuWithListings("sam.reyes", "reyes-921");
        vRun("wait 1.1");
        Assert.True(Find("AnonymousToggle").GetComponent<UIToggle>().value);
        // Each call flips the user's flag along with the toggle; the waits around the second call
        // let the toggle settle before it is read.
        vRun("call Menu vSetAnonymousMode AnonymousToggle");
        Assert.False(CNetworkManager.UserInfo.fAnonymousMode);
        vRun("wait 1.1", "call Menu vSetAnonymousMode AnonymousToggle", "wait 1.1");
        Assert.True(CNetworkManager.UserInfo.fAnonymousMode);
        Assert.True(Find("AnonymousToggle").GetComponent<UIToggle>().value);
    }
}
