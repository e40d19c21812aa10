/*
 * Runs the main menu screen. Awake sends six requests through CNetworkManager: completed quizzes,
 * products, challenges, tournament, leaderboards and team. Each callback builds or refreshes NGUI
 * listings from the data CNetworkManager then holds. Start publishes the static Instance, resets
 * the category to All and starts the base-class update coroutine, and vSlowUpdate copies
 * tournament and user values into labels. Moves between main, categories, quiz list, team,
 * leaderboards and challenges all go through vChangeMenu, which slides the leaving panel out and
 * the entering one in and records the open menu for vBack. Choosing a quiz, challenge or
 * tournament stores a registry in CGlobals.InterimData and loads the quiz scene.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class CMenuScreen : CBaseComponent {
  /// <summary>
  /// Each value from New to Legacy is an index into m_aCounts, and All holds the total product
  /// count. Max (8) sizes that array, so All (7) is its last slot, and Nil (-1) lies outside it.
  /// </summary>
  public enum ECategory {
    New,
    Software,
    Hardware,
    Peripherals,
    DigitalService,
    Entertainment,
    Legacy,
    All,
    Max,
    Nil = -1,
  }

  /// <summary>
  /// The panel currently shown, kept in m_eMenuOpen. vChangeMenu chooses its tweens from the pair
  /// of current and target values.
  /// </summary>
  private enum EMenu {
    Main,
    Categories,
    Quizzes,
    Team,
    Leaderboards,
    Challenges
  }

  /// <summary>
  /// Assigned in Start, not Awake, so code that reads it before this screen's Start runs sees
  /// whatever value was last assigned.
  /// </summary>
  public static CMenuScreen Instance { get; private set; }
  /// <summary>
  /// Set by vOpenCategory. vBack and vCloseListings read it to decide whether closing the quiz list
  /// goes to Main (All or New) or to Categories.
  /// </summary>
  public static ECategory CurrentCategory { get; private set; }

  public TweenPosition DrawerTween;
  public UIWidget DrawerTouchBlocker;
  public UILabel PointsLabel;
  public UILabel UserNameLabel;
  public UILabel StoreNameLabel;
  public UILabel StoreNumberLabel;
  public UILabel MembershipLengthLabel;
  public UILabel QuizzesTakenLabel;
  public UILabel LifetimePointsLabel;
  public UIWidget TournamentButton;
  public UIToggle AnonymousToggle;

  public UIPanel MainPanel;
  public UIScrollView MainScrollView;
  public UIWidget TournamentWidget;
  public UILabel TournamentNameLabel;
  public UITexture TournamentImage;
  public UILabel TournamentPrizeLabel;
  public UILabel TournamentTimeLabel;
  public UILabel NewQuizCountLabel;
  public UILabel CategoryCountLabel;
  public CChallengeQuizListing ChallengePrefab;
  public UIGrid OpenChallengesGrid;

  public UIPanel ListingPanel;
  public TweenPosition ListingPanelTween;
  public UIWidget QuizListRoot;
  public UIWidget CategoryListRoot;
  public TweenPosition QuizListTween;
  public TweenPosition CategoryListTween;
  public UILabel PS4CountLabel;
  public UILabel PS3CountLabel;
  public UILabel PSVitaCountLabel;
  public UILabel DigitalSvcCountLabel;
  public UILabel DigitalGamesCountLabel;
  public UILabel BundlesCountLabel;
  public UILabel ListingHeaderLabel;
  public UILabel ListingCountLabel;
  public CActiveQuizListing ListingPrefab;
  public UITable ListingTable;
  /// <summary>
  /// Maps each spawned quiz listing to its GameObject so vRefreshQuizzes can destroy every old row
  /// before rebuilding, and so vOpenCategory can walk the listings to re-evaluate which are
  /// enabled.
  /// </summary>
  private Dictionary<CActiveQuizListing, GameObject> m_dictProductButtons = new Dictionary<CActiveQuizListing, GameObject>();
  /// <summary>
  /// An incoming, uncompleted challenge gets one row in the main-panel grid, tracked here, and a
  /// second row in the full challenges table, tracked in the next dictionary.
  /// </summary>
  private Dictionary<CChallengeQuizListing, GameObject> m_dictOpenChallengeButtons = new Dictionary<CChallengeQuizListing, GameObject>();
  private Dictionary<CChallengeQuizListing, GameObject> m_dictAllChallengeButtons = new Dictionary<CChallengeQuizListing, GameObject>();
  private Dictionary<CTeammateListing, GameObject> m_dictTeammateButtons = new Dictionary<CTeammateListing, GameObject>();
  /// <summary>
  /// Filled once in the leaderboard callback. The vShow*Leaderboard filters switch entries active
  /// or inactive instead of rebuilding them.
  /// </summary>
  private Dictionary<CLeaderboardListing, GameObject> m_dictLeaderboardButtons = new Dictionary<CLeaderboardListing, GameObject>();
  // new software hardware peripherals service entertainment legacy all
  private int[] m_aCounts = new int[(int)ECategory.Max];

  public UIPanel TeamPanel;
  public TweenPosition TeamPanelTween;
  public CTeammateListing TeammateEntryPrefab;
  public UITable TeammateTable;

  public UIPanel LeaderboardPanel;
  public TweenPosition LeaderboardPanelTween;
  public CLeaderboardListing LeaderboardEntryPrefab;
  public UITable LeaderboardTable;

  public UIPanel ChallengesPanel;
  public TweenPosition ChallengesPanelTween;
  public CChallengeQuizListing OpenChallengePrefab;
  public CChallengeQuizListing YourChallengePrefab;
  public CChallengeQuizListing OldChallengePrefab;
  public UITable ChallengesTable;

  /// <summary>
  /// Set to true just before a scene load so that a second vSelectQuiz or vSelectChallenge cannot
  /// start another load. Nothing in this class sets it back to false.
  /// </summary>
  bool m_fTransitioning = false;
  /// <summary>
  /// Set to Main in Start. vChangeMenu writes it last, after both of its switches have read the old
  /// value.
  /// </summary>
  private EMenu m_eMenuOpen;


  /// <summary>
  /// The completed-quizzes and products callbacks both rebuild the quiz rows, so whichever finishes
  /// later leaves rows built from the newer data. Only the products callback recomputes the
  /// category counts. The leaderboard and team callbacks append to their dictionaries without
  /// clearing them, so each is expected to run once per screen.
  /// </summary>
  void Awake() {
    CNetworkManager.vGetCompleted(delegate {
      vRefreshQuizzes();
    }, null);

    CNetworkManager.vGetProducts(delegate {
      vRefreshQuizzes();
      vSetQuizLabels();
    }, null);

    CNetworkManager.vGetChallenges(delegate {
      vRefreshChallenges();
    }, null);

    CNetworkManager.vGetTournament(delegate {
      // When no tournament is available, the widget's height is set to 0 and the widget and its
      // button are hidden, so the main layout closes the gap.
      if (CNetworkManager.Tournament != null && CNetworkManager.Tournament.fAvailable) {
        TournamentNameLabel.text = CNetworkManager.Tournament.strName;
        TournamentImage.mainTexture = CNetworkManager.Tournament.IconImage;
        TournamentPrizeLabel.text = CNetworkManager.Tournament.strPrize;
        TournamentTimeLabel.text = CNetworkManager.Tournament.strRemainingTime;
      }
      else {
        TournamentWidget.height = 0;
        TournamentWidget.gameObject.SetActive(false);
        TournamentButton.gameObject.SetActive(false);
      }
    }, null);

    CNetworkManager.vGetLeaderboards(delegate {
      // Each entry's row is created under LeaderboardTable and recorded so the scope filters can
      // toggle it later.
      for (int i = 0; i < CNetworkManager.Leaderboards.Count; i++) {
        CLeaderboardListing newlist = AddLeaderboardListing(CNetworkManager.Leaderboards[i]);
        m_dictLeaderboardButtons.Add(newlist, newlist._gameobject);
      }
      // Applies the store filter as the first view. Its guard returns early only when a toggle is
      // current and switched off.
      vShowStoreLeaderboard();
    }, null);

    CNetworkManager.vGetTeam(delegate {
      // The signed-in user's own row is added before the teammates' rows.
      CTeammateListing player = AddTeammateListing(CNetworkManager.UserInfo);
      m_dictTeammateButtons.Add(player, player._gameobject);
      for (int i = 0; i < CNetworkManager.Team.Count; i++) {
        CTeammateListing newlist = AddTeammateListing(CNetworkManager.Team[i]);
        m_dictTeammateButtons.Add(newlist, newlist._gameobject);
      }
    }, null);
  }

  void Start () {
    Instance = this;
    CurrentCategory = ECategory.All;
    m_eMenuOpen = EMenu.Main;
    // Clears the shared interim data so that a registry chosen on this screen starts from an empty
    // state.
    CGlobals.InterimData.vClear();

    StartCoroutine(coUpdate(1f));
	}

  /// <summary>
  /// Called on the base component's slow tick. It refreshes the tournament time and icon, and it
  /// copies user values into labels only once UserInfo exists, so the labels keep their previous
  /// text until login data arrives.
  /// </summary>
  protected override void vSlowUpdate() {
    if (CNetworkManager.Tournament != null && CNetworkManager.Tournament.fAvailable) {
      TournamentTimeLabel.text = CNetworkManager.Tournament.strRemainingTime;
      TournamentImage.mainTexture = CNetworkManager.Tournament.IconImage;
    }
    else if (CNetworkManager.Tournament != null && TournamentWidget.gameObject.activeSelf) {
      TournamentWidget.height = 0;
      TournamentWidget.gameObject.SetActive(false);
      TournamentButton.gameObject.SetActive(false);
      // update scrollview
      MainScrollView.ResetPosition();
      MainScrollView.UpdatePosition();
    }

    if (CNetworkManager.UserInfo == null) {
      return;
    }
    
    PointsLabel.text = CNetworkManager.UserInfo.unCurrentPoints.ToString();
    UserNameLabel.text = CNetworkManager.UserInfo.strUsername;
    StoreNameLabel.text = CNetworkManager.UserInfo.strStoreName;
    StoreNumberLabel.text = CNetworkManager.UserInfo.strStoreNumber;
    MembershipLengthLabel.text = CNetworkManager.UserInfo.strMembershipLength;
    QuizzesTakenLabel.text = CNetworkManager.UserInfo.unQuizCount.ToString();
    LifetimePointsLabel.text = CNetworkManager.UserInfo.unLifetimePoints.ToString();
    // Writes the toggle from UserInfo on each tick, so the toggle follows the stored anonymous
    // flag.
    AnonymousToggle.value = CNetworkManager.UserInfo.fAnonymousMode;
  }

  /// <summary>
  /// Main has nowhere to go back to. Every other menu returns to Main, except the quiz list opened
  /// for a specific category, which returns to Categories. All and New open straight from the main
  /// screen through vQuizzesPressed and vShowNew.
  /// </summary>
  public void vBack() {
    switch (m_eMenuOpen) {
      case EMenu.Main:
        break;
      case EMenu.Categories:
        vChangeMenu(EMenu.Main);
        break;
      case EMenu.Quizzes:
        if (CurrentCategory == ECategory.All || CurrentCategory == ECategory.New) {
          vChangeMenu(EMenu.Main);
        }
        else {
          vChangeMenu(EMenu.Categories);
        }
        break;
      case EMenu.Team:
        vChangeMenu(EMenu.Main);
        break;
      case EMenu.Leaderboards:
        vChangeMenu(EMenu.Main);
        break;
      case EMenu.Challenges:
        vChangeMenu(EMenu.Main);
        break;
    }
  }

  public void vToggleDrawerTouchBlocker() {
    // Flips the blocker's active state, so calls must alternate with the drawer opening and
    // closing to stay in step.
    DrawerTouchBlocker.gameObject.SetActive(!DrawerTouchBlocker.gameObject.activeSelf);
  }


  //
  // CONFIGURE INFO
  //

  public void vSelectQuiz(CActiveQuizListing p_QuizListing) {
    // Ignores taps once a scene load has begun.
    if (m_fTransitioning) {
      return;
    }

    // Releases the background of the registry already open, if any, before the selected quiz loads
    // its own.
    if (CGlobals.InterimData.OpenRegistry != null) {
      CGlobals.InterimData.OpenRegistry.vUnloadBG();
    }
    p_QuizListing.Registry.vLoadBG();
    CGlobals.InterimData.vSetRegistry(p_QuizListing.Registry);

    m_fTransitioning = true;
    CTools.vLoadScene("scn_QuizWrapper");
  }

  /// <summary>
  /// Opens a three-button popup whose callback index follows button order: 1 accepts, 2 declines, 3
  /// declines and then challenges the same person back. The decline requests pass no callbacks, and
  /// vRefreshChallenges rebuilds at once from CNetworkManager.Challenges as it stands at that
  /// moment.
  /// </summary>
  public void vSelectChallenge(CChallengeQuizListing p_ChallengeListing) {
    if (m_fTransitioning) {
      return;
    }

    CPopupThree.vOpen("YOU'VE BEEN CHALLENGED!", "Hey! [DAA520]" + p_ChallengeListing.Challenge.strChallenger + "[-] has challenged you to a quiz! Think you can get a higher score than they did?", "ACCEPT", "DECLINE", "NEW CHALLENGE", delegate(int p_nIndex) {
      switch (p_nIndex) {
        case 1:
          CGlobals.InterimData.vSetRegistry(p_ChallengeListing.Challenge);
          m_fTransitioning = true;
          CTools.vLoadScene("scn_QuizWrapper");
          break;
        case 2:
          CNetworkManager.vDeclineChallenge(p_ChallengeListing.Challenge, null, null);
          vRefreshChallenges();
          break;
        case 3:
          CNetworkManager.vDeclineChallenge(p_ChallengeListing.Challenge, null, null);
          vRefreshChallenges();
          // Starts the opponent-selection flow with the original challenger as recipient, skipping
          // the teammate list.
          vCreateChallenge(p_ChallengeListing.Challenge.strChallenger);
          break;
      }
    }, true);
  }


  //
  // INITIAL QUIZ LOADING
  //

  void vSetQuizLabels() {
    // Resets slots 0 through All and then tallies products by substring matches on strCategory, so
    // one product can count in several categories. For example, "New,Software" adds 1 to All, New
    // and Software. Slot Max is outside the loop because the array ends at All.
    for (int i = 0; i <= (int)ECategory.All; ++i) {
      m_aCounts[i] = 0;
    }
    for (int i = 0; i < CNetworkManager.Products.Count; ++i) {
      var entry = CNetworkManager.Products[i];
      string category = entry.strCategory;
      ++m_aCounts[(int)ECategory.All];
      if (category.Contains("New")) {
        ++m_aCounts[(int)ECategory.New];
      }
      if (category.Contains("Software")) {
        ++m_aCounts[(int)ECategory.Software];
      }
      if (category.Contains("Hardware")) {
        ++m_aCounts[(int)ECategory.Hardware];
      }
      if (category.Contains("Peripherals")) {
        ++m_aCounts[(int)ECategory.Peripherals];
      }
      if (category.Contains("DigitalService")) {
        ++m_aCounts[(int)ECategory.DigitalService];
      }
      if (category.Contains("Entertainment")) {
        ++m_aCounts[(int)ECategory.Entertainment];
      }
      if (category.Contains("Legacy")) {
        ++m_aCounts[(int)ECategory.Legacy];
      }
    }

    // The NGUI colour tag greys the slash and the total. With 3 new quizzes out of 20 the text is
    // "3[BBBBBB]/20", which shows 3 followed by a grey "/20".
    NewQuizCountLabel.text = m_aCounts[(int)ECategory.New] +"[BBBBBB]/"+ m_aCounts[(int)ECategory.All];
    CategoryCountLabel.text = m_aCounts[(int)ECategory.All].ToString();
    // Each count label is filled from its enum slot: Software, Hardware, Peripherals,
    // DigitalService, Entertainment and Legacy in that order.
    PS4CountLabel.text = m_aCounts[(int)ECategory.Software].ToString();
    PS3CountLabel.text = m_aCounts[(int)ECategory.Hardware].ToString();
    PSVitaCountLabel.text = m_aCounts[(int)ECategory.Peripherals].ToString();
    DigitalSvcCountLabel.text = m_aCounts[(int)ECategory.DigitalService].ToString();
    DigitalGamesCountLabel.text = m_aCounts[(int)ECategory.Entertainment].ToString();
    BundlesCountLabel.text = m_aCounts[(int)ECategory.Legacy].ToString();
    // The listing header is set to the All view because vQuizzesPressed opens that view by
    // default.
    ListingHeaderLabel.text = "Quizzes";
    ListingCountLabel.text = m_aCounts[(int)ECategory.All].ToString();
  }

  /// <summary>
  /// Destroys every existing quiz row and creates one row per entry in CNetworkManager.Products.
  /// Each new row has vUpdateEnabled called on it, and the table is repositioned and the panel
  /// refreshed so the layout matches the new rows.
  /// </summary>
  void vRefreshQuizzes() {
    // The keys are copied into a list before the loop, and the dictionary is cleared explicitly
    // afterwards.
    var keys = new List<CActiveQuizListing>(m_dictProductButtons.Keys);
    for (int i = keys.Count - 1; i >= 0; --i) {
      Destroy(m_dictProductButtons[keys[i]]);
    }
    m_dictProductButtons.Clear();

    for (int i = 0; i < CNetworkManager.Products.Count; ++i) {
      CProductEntry entry = CNetworkManager.Products[i];
      // NGUITools.AddChild instantiates the prefab as a child of the table, so the table lays out
      // the new row.
      GameObject newListing = NGUITools.AddChild(ListingTable.gameObject, ListingPrefab._gameobject);
      CActiveQuizListing listing = newListing.GetComponent<CActiveQuizListing>();
      listing.vSetEntry(entry);
      listing.vUpdateEnabled();
      m_dictProductButtons.Add(listing, newListing);
    }
    ListingTable.Reposition();
    ListingPanel.Refresh();
  }

  /// <summary>
  /// Rebuilds both challenge views. An incoming open challenge gets a grid row and an
  /// OpenChallengePrefab table row, an outgoing open challenge gets a YourChallengePrefab row, and
  /// a completed challenge gets an OldChallengePrefab row. An entry that is neither incoming,
  /// outgoing nor completed leaves newListing null and gets no row.
  /// </summary>
  void vRefreshChallenges() {
    var keys = new List<CChallengeQuizListing>(m_dictOpenChallengeButtons.Keys);
    for (int i = keys.Count - 1; i >= 0; --i) {
      Destroy(m_dictOpenChallengeButtons[keys[i]]);
    }
    m_dictOpenChallengeButtons.Clear();

    var keys2 = new List<CChallengeQuizListing>(m_dictAllChallengeButtons.Keys);
    for (int i = keys2.Count - 1; i >= 0; --i) {
      Destroy(m_dictAllChallengeButtons[keys2[i]]);
    }
    m_dictAllChallengeButtons.Clear();

    foreach (var entry in CNetworkManager.Challenges) {
      GameObject newListing = null;
      CChallengeQuizListing listing = null;
      if (entry.fIncoming && !entry.fCompleted) {
        newListing = NGUITools.AddChild(OpenChallengesGrid.gameObject, ChallengePrefab._gameobject);
        // Activates the copy whatever the prefab's own active state is.
        newListing.SetActive(true);
        listing = newListing.GetComponent<CChallengeQuizListing>();
        listing.vSetEntry(entry);
        m_dictOpenChallengeButtons.Add(listing, newListing);

        // Reuses newListing so that the shared block below fills in this second, table-side row.
        newListing = NGUITools.AddChild(ChallengesTable.gameObject, OpenChallengePrefab._gameobject);
      }
      else if (entry.fOutgoing && !entry.fCompleted) {
        newListing = NGUITools.AddChild(ChallengesTable.gameObject, YourChallengePrefab._gameobject);
      }
      else if (entry.fCompleted) {
        newListing = NGUITools.AddChild(ChallengesTable.gameObject, OldChallengePrefab._gameobject);
      }
      // Unity's bool conversion treats a null GameObject as false, which skips entries that
      // matched no branch.
      if (newListing) {
        newListing.SetActive(true);
        listing = newListing.GetComponent<CChallengeQuizListing>();
        listing.vSetEntry(entry);
        m_dictAllChallengeButtons.Add(listing, newListing);
      }
    }

    // Both containers are repositioned after all rows exist, so layout runs once per container.
    ChallengesTable.Reposition();
    OpenChallengesGrid.Reposition();
    ChallengesPanel.Refresh();
  }


  //
  // MENU MANAGEMENT
  //

  void vChangeMenu(EMenu p_eMenu) {
    // Asking for the menu already open does nothing. Otherwise the first switch picks the tween
    // that hides the current menu and the second picks the one that shows the target. Each tween
    // runs from an off-screen offset to zero, so PlayForward slides a panel in and PlayReverse
    // slides it out. From Categories to Quizzes, the category list reverses to -800 while the quiz
    // list moves from 800 to 0.
    if (m_eMenuOpen == p_eMenu) {
      return;
    }

    TweenPosition toTween = null;
    TweenPosition fromTween = null;

    // Tables are laid out and panels refreshed before any tween starts, so panels slide in with
    // their rows already in place.
    ListingTable.Reposition();
    LeaderboardTable.Reposition();
    TeammateTable.Reposition();

    ListingPanel.Refresh();
    LeaderboardPanel.Refresh();

    switch (m_eMenuOpen) {
      case EMenu.Main:
        break;
      case EMenu.Categories:
        switch (p_eMenu) {
          case EMenu.Quizzes:
            CategoryListTween.from = new Vector3(-800, 0, 0);
            CategoryListTween.to = Vector3.zero;
            fromTween = CategoryListTween;
            break;
          default:
            ListingPanelTween.from = new Vector3(800, 0, 0);
            ListingPanelTween.to = Vector3.zero;
            // The onFinished handler also fires when the reverse play ends, so the panel fades to
            // alpha 0 only after it has slid off-screen.
            EventDelegate.Set(ListingPanelTween.onFinished, delegate {
              ListingPanel.alpha = 0;
            });
            fromTween = ListingPanelTween;
            break;
        }
        break;
      case EMenu.Quizzes:
        switch (p_eMenu) {
          case EMenu.Categories:
            QuizListTween.from = new Vector3(800, 0, 0);
            QuizListTween.to = Vector3.zero;
            fromTween = QuizListTween;
            break;
          default:
            ListingPanelTween.from = new Vector3(800, 0, 0);
            ListingPanelTween.to = Vector3.zero;
            EventDelegate.Set(ListingPanelTween.onFinished, delegate {
              ListingPanel.alpha = 0;
            });
            fromTween = ListingPanelTween;
            break;
        }
        break;
      case EMenu.Team:
        TeamPanelTween.from = new Vector3(800, 0, 0);
        TeamPanelTween.to = Vector3.zero;
        EventDelegate.Set(TeamPanelTween.onFinished, delegate {
          TeamPanel.alpha = 0;
        });
        fromTween = TeamPanelTween;
        break;
      case EMenu.Leaderboards:
        LeaderboardPanelTween.from = new Vector3(800, 0, 0);
        LeaderboardPanelTween.to = Vector3.zero;
        EventDelegate.Set(LeaderboardPanelTween.onFinished, delegate {
          LeaderboardPanel.alpha = 0;
        });
        fromTween = LeaderboardPanelTween;
        break;
      case EMenu.Challenges:
        ChallengesPanelTween.from = new Vector3(800, 0, 0);
        ChallengesPanelTween.to = Vector3.zero;
        EventDelegate.Set(ChallengesPanelTween.onFinished, delegate {
          ChallengesPanel.alpha = 0;
        });
        fromTween = ChallengesPanelTween;
        break;
    }
    switch (p_eMenu) {
      case EMenu.Main:
        break;
      case EMenu.Categories:
        // The listing panel is made visible again because an earlier exit may have left its alpha
        // at 0.
        ListingPanel.alpha = 1;
        switch (m_eMenuOpen) {
          case EMenu.Quizzes:
            CategoryListTween.from = new Vector3(-800, 0, 0);
            CategoryListTween.to = Vector3.zero;
            toTween = CategoryListTween;
            break;
          default:
            // Entering the listing panel from outside snaps its inner lists into place: categories
            // at 0 and the quiz list parked at 800, so the panel arrives showing categories.
            CategoryListRoot.transform.localPosition = Vector3.zero;
            QuizListRoot.transform.localPosition = new Vector3(800, 0, 0);
            ListingPanelTween.from = new Vector3(800, 0, 0);
            ListingPanelTween.to = Vector3.zero;
            // Replaces any hide-on-finish handler left by an earlier exit, so the panel is not
            // faded out after it slides in.
            EventDelegate.Set(ListingPanelTween.onFinished, delegate {});
            toTween = ListingPanelTween;
            break;
        }
        break;
      case EMenu.Quizzes:
        ListingPanel.alpha = 1;
        switch (m_eMenuOpen) {
          case EMenu.Categories:
            QuizListTween.from = new Vector3(800, 0, 0);
            QuizListTween.to = Vector3.zero;
            toTween = QuizListTween;
            break;
          default:
            // The mirror case: the quiz list is at 0 and categories are parked at -800, so the
            // panel arrives showing quizzes.
            CategoryListRoot.transform.localPosition = new Vector3(-800, 0, 0);
            QuizListRoot.transform.localPosition = Vector3.zero;
            ListingPanelTween.from = new Vector3(800, 0, 0);
            ListingPanelTween.to = Vector3.zero;
            EventDelegate.Set(ListingPanelTween.onFinished, delegate {});
            toTween = ListingPanelTween;
            break;
        }
        break;
      case EMenu.Team:
        TeamPanel.alpha = 1;
        TeamPanelTween.from = new Vector3(800, 0, 0);
        TeamPanelTween.to = Vector3.zero;
        EventDelegate.Set(TeamPanelTween.onFinished, delegate {});
        toTween = TeamPanelTween;
        break;
      case EMenu.Leaderboards:
        LeaderboardPanel.alpha = 1;
        LeaderboardPanelTween.from = new Vector3(800, 0, 0);
        LeaderboardPanelTween.to = Vector3.zero;
        EventDelegate.Set(LeaderboardPanelTween.onFinished, delegate {});
        toTween = LeaderboardPanelTween;
        break;
      case EMenu.Challenges:
        ChallengesPanel.alpha = 1;
        ChallengesPanelTween.from = new Vector3(800, 0, 0);
        ChallengesPanelTween.to = Vector3.zero;
        EventDelegate.Set(ChallengesPanelTween.onFinished, delegate {});
        toTween = ChallengesPanelTween;
        break;
    }
    // Both tweens stay null when the move is to or from Main, because the main screen has no tween
    // of its own.
    if (toTween != null) {
      toTween.PlayForward();
    }
    if (fromTween != null) {
      fromTween.PlayReverse();
    }

    m_eMenuOpen = p_eMenu;
  }

  /// <summary>
  /// Re-evaluates every quiz row, then fills the header and count. The header is the enum name,
  /// except that All shows "Quizzes", so Legacy gives the header "Legacy" and the count
  /// m_aCounts[6]. Counts are those from the last vSetQuizLabels run and stay 0 before products
  /// arrive.
  /// </summary>
  void vOpenCategory(ECategory p_eCategory = ECategory.All) {
    CurrentCategory = p_eCategory;
    var keys = new List<CActiveQuizListing>(m_dictProductButtons.Keys);
    for (int i = 0; i < keys.Count; ++i) {
      keys[i].vUpdateEnabled();
    }

    ListingTable.Reposition();
    ListingPanel.Refresh();

    ListingHeaderLabel.text = p_eCategory == ECategory.All ? "Quizzes" : p_eCategory.ToString();
    ListingCountLabel.text = m_aCounts[(int)p_eCategory].ToString();

    vChangeMenu(EMenu.Quizzes);
  }

  /// <summary>
  /// Creates one teammate row under TeammateTable. The caller records it in m_dictTeammateButtons.
  /// </summary>
  CTeammateListing AddTeammateListing(CUserInfo p_User) {
    GameObject newListing = NGUITools.AddChild(TeammateTable.gameObject, TeammateEntryPrefab._gameobject);
    CTeammateListing listing = newListing.GetComponent<CTeammateListing>();
    listing.vSetEntry(p_User);
    return listing;
  } 

  /// <summary>
  /// Creates one leaderboard row under LeaderboardTable. The caller records it in
  /// m_dictLeaderboardButtons.
  /// </summary>
  CLeaderboardListing AddLeaderboardListing(CLeaderboardEntry p_User) {
    GameObject newListing = NGUITools.AddChild(LeaderboardTable.gameObject, LeaderboardEntryPrefab._gameobject);
    CLeaderboardListing listing = newListing.GetComponent<CLeaderboardListing>();
    listing.vSetEntry(p_User);
    return listing;
  } 


  //
  // CALLBACKS
  //

  public void vTournamentPressed() {
    // Does nothing unless a tournament is loaded and available. Otherwise it loads the tournament
    // background and passes the question count with the registry.
    if (CNetworkManager.Tournament != null && CNetworkManager.Tournament.fAvailable) {
      CNetworkManager.Tournament.vLoadBG();
      CGlobals.InterimData.vSetRegistry(CNetworkManager.Tournament, CNetworkManager.Tournament.lstAvailableQuestions.Count);
      CTools.vLoadScene("scn_QuizWrapper");
    }
  }

  public void vQuizzesPressed() {
    vOpenCategory(ECategory.All);
  }

  public void vTeamPressed() {
    TeammateTable.Reposition();
    vChangeMenu(EMenu.Team);
  }

  public void vLeaderboardsPressed() {
    vChangeMenu(EMenu.Leaderboards);
  }

  public void vChallengesPressed() {
    vChangeMenu(EMenu.Challenges);
  }
  

  public void vAccountPressed() {
    CNetworkManager.vAccount();
  }

  public void vRedeemPointsPressed() {
    CNetworkManager.vRedeem();
  }

  /// <summary>
  /// On success the login scene loads. On failure a popup shows the returned header and message,
  /// and the user stays on this screen.
  /// </summary>
  public void vLogoutPressed() {
    CNetworkManager.vLogout(delegate {
      CTools.vLoadScene("scn_Login");
    }, delegate(string p_strHeader, string p_strError) {
      CPopupOne.vOpen(p_strHeader, p_strError, string.Empty, null, false);
    });
  }

  public void vHelpPressed() {
    CNetworkManager.vHelp();
  }

  public void vShowNew() {
    vOpenCategory(ECategory.New);
  }

  public void vShowCategories() {
    vChangeMenu(EMenu.Categories);
  }

  public void vCloseCategories() {
    vChangeMenu(EMenu.Main);
  }

  public void vCloseListings() {
    // Uses the same rule as the Quizzes case in vBack.
    if (CurrentCategory == ECategory.New || CurrentCategory == ECategory.All) {
      vChangeMenu(EMenu.Main);
    }
    else {
      vChangeMenu(EMenu.Categories);
    }
  }

  public void vCloseLeaderboard() {
    vChangeMenu(EMenu.Main);
  }

  public void vCloseTeam() {
    vChangeMenu(EMenu.Main);
  }

  /// <summary>
  /// Builds the list of teammates' usernames. An empty team shows a popup and stops. A null or
  /// empty choice from the list popup is ignored.
  /// </summary>
  public void vCreateChallenge() {
    var teammates = new List<string>();
    for (int i = 0; i < CNetworkManager.Team.Count; ++i) {
      teammates.Add(CNetworkManager.Team[i].strUsername);
    }
    if (teammates.Count == 0) {
      CPopupOne.vOpen("NO TEAMMATES", "You are currently the only member of your team and cannot challenge anyone.", "Oh...", null, true);
      return;
    }
    CPopupList.vOpen("SELECT YOUR TARGET", "Select the team member which you want to challenge.", teammates, delegate(string p_strUser) {
      if (!string.IsNullOrEmpty(p_strUser)) {
        vCreateChallenge(p_strUser);
      }
    }, true);
  }

  /// <summary>
  /// Fetches the recipient's quizzes by teammate ID and keeps those the current user has also
  /// completed. The user then picks one, and a challenge entry is built from the matching product,
  /// registered with its question count, and the quiz scene is loaded. On a request error, button 2
  /// (Retry) runs the whole request again for the same recipient.
  /// </summary>
  public void vCreateChallenge(string p_strRecipient) {
    if (string.IsNullOrEmpty(p_strRecipient)) {
      return;
    }

    string RecipientID = CNetworkManager.TeammateID(p_strRecipient);
    CNetworkManager.vGetUserQuizzes(RecipientID, delegate(List<string> p_QuizList) {
      var Quizzes = new List<string>();
      foreach (var quiz in p_QuizList) {
        if (CNetworkManager.fHasCompletedQuiz(quiz)) {
          Quizzes.Add(quiz);
        }
      }
      if (Quizzes.Count == 0) {
        CPopupOne.vOpen("NO QUIZZES", "You and your teammate do not have any completed quizzes in common.", "Oh...", null, true);
        return;
      }

      CPopupList.vOpen("SELECT A QUIZ", "Select a mutually-completed quiz to challenge your opponent to.", Quizzes, delegate(string p_strQuiz) {
        if (string.IsNullOrEmpty(p_strQuiz)) {
          return;
        }

        // Looks up the product by exact name and stops at the first match.
        CProductEntry product = null;
        for (int i = 0; i < CNetworkManager.Products.Count; ++i) {
          if (CNetworkManager.Products[i].strName == p_strQuiz) {
            product = CNetworkManager.Products[i];
            break;
          }
        }
        // The current user is the challenger and the chosen teammate is the recipient. Both IDs
        // are resolved through CNetworkManager.
        CChallengeEntry entry = new CChallengeEntry();
        entry.vLoadFromProduct(product);
        entry.strChallenger = CNetworkManager.UserInfo.strUsername;
        entry.ChallengerID = CNetworkManager.UserInfo.UID;
        entry.strRecipient = p_strRecipient;
        entry.RecipientID = CNetworkManager.TeammateID(p_strRecipient);
        CGlobals.InterimData.vSetRegistry(entry, product.lstAvailableQuestions.Count);
        m_fTransitioning = true;
        CTools.vLoadScene("scn_QuizWrapper");
      }, false);
    }, delegate(string p_Header, string p_Error) {
      CPopupTwo.vOpen(p_Header, p_Error, "Okay", "Retry", delegate(int p_nIndex) {
        switch (p_nIndex) {
          case 2:
            vCreateChallenge(p_strRecipient);
            break;
        }
      });
    });
  }

  public void vShowSoftwareCat() {
    vOpenCategory(ECategory.Software);
  }

  public void vShowHardwareCat() {
    vOpenCategory(ECategory.Hardware);
  }

  public void vShowPeripheralCat() {
    vOpenCategory(ECategory.Peripherals);
  }

  public void vShowDigitalSvc() {
    vOpenCategory(ECategory.DigitalService);
  }

  public void vShowEntertainmentCat() {
    vOpenCategory(ECategory.Entertainment);
  }

  public void vShowLegacyCat() {
    vOpenCategory(ECategory.Legacy);
  }


  
  public void vSetAnonymousMode() {
    // Reads UIToggle.current, which is only set while a toggle's change event is being handled, so
    // this works only as that event's handler.
    CNetworkManager.UserInfo.fAnonymousMode = UIToggle.current.value;
  }


  /// <summary>
  /// Shows only the leaderboard rows flagged for the store scope. The guard skips the event from a
  /// toggle that is switching off, so only the newly selected scope applies its filter.
  /// </summary>
  public void vShowStoreLeaderboard() {
    if (UIToggle.current != null && !UIToggle.current.value) {
      return;
    }
    foreach (var button in m_dictLeaderboardButtons) {
      button.Value.SetActive(button.Key.Entry.fStore);
    }
    LeaderboardTable.Reposition();
    LeaderboardPanel.Refresh();
  }

  /// <summary>
  /// Works like the store filter but keys on fArea.
  /// </summary>
  public void vShowAreaLeaderboard() {
    if (UIToggle.current != null && !UIToggle.current.value) {
      return;
    }
    foreach (var button in m_dictLeaderboardButtons) {
      button.Value.SetActive(button.Key.Entry.fArea);
    }
    LeaderboardTable.Reposition();
    LeaderboardPanel.Refresh();
  }

  /// <summary>
  /// Works like the store filter but keys on fRegion.
  /// </summary>
  public void vShowRegionLeaderboard() {
    if (UIToggle.current != null && !UIToggle.current.value) {
      return;
    }
    foreach (var button in m_dictLeaderboardButtons) {
      button.Value.SetActive(button.Key.Entry.fRegion);
    }
    LeaderboardTable.Reposition();
    LeaderboardPanel.Refresh();
  }

  /// <summary>
  /// Works like the store filter but keys on fNation.
  /// </summary>
  public void vShowNationLeaderboard() {
    if (UIToggle.current != null && !UIToggle.current.value) {
      return;
    }
    foreach (var button in m_dictLeaderboardButtons) {
      button.Value.SetActive(button.Key.Entry.fNation);
    }
    LeaderboardTable.Reposition();
    LeaderboardPanel.Refresh();
  }
}
